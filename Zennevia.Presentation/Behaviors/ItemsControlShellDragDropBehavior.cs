using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zennevia.IO;

namespace Zennevia.Wpf.Behaviors
{
    /// <summary>
    /// Lets files dragged from the shell be dropped on an items control. Each dropped path is made
    /// into a shell file, then into the item type of the control's ItemsSource, through the type
    /// converter registered for <see cref="IShellFile"/>; the items go to DragOverCommand while
    /// dragging and to DropCommand on the drop.
    /// </summary>
    public class ItemsControlShellDragDropBehavior : System.Windows.Interactivity.Behavior<ItemsControl>
    {
        /// <summary>
        /// Parameter of DragOverCommand and DropCommand.
        /// </summary>
        public class DragParam
        {
            /// <summary>
            /// Gets or sets the dragged items, converted to the item type.
            /// </summary>
            public List<object> Items { get; set; }

            /// <summary>
            /// Gets or sets the drag event arguments.
            /// </summary>
            public DragEventArgs DragEventArgs { get; set; }

            /// <summary>
            /// Gets or sets the element the event was raised on.
            /// </summary>
            public object Sender { get; set; }
        }

        /// <summary>
        /// Identifies the DragOverCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty DragOverCommandProperty = DependencyProperty.Register("DragOverCommand", typeof(ICommand), typeof(ItemsControlShellDragDropBehavior), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the DropCommand dependency property.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty = DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(ItemsControlShellDragDropBehavior), new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the command run while files are dragged over the control.
        /// </summary>
        public ICommand DragOverCommand
        {
            get { return (ICommand)GetValue(DragOverCommandProperty); }
            set { SetValue(DragOverCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the command run when files are dropped on the control.
        /// </summary>
        public ICommand DropCommand
        {
            get { return (ICommand)GetValue(DropCommandProperty); }
            set { SetValue(DropCommandProperty, value); }
        }

        /// <summary>
        /// Called when attached.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.AllowDrop = true;
            AssociatedObject.DragOver += AssociatedObject_DragOver;
            AssociatedObject.Drop += AssociatedObject_Drop;
        }

        /// <summary>
        /// Called when detaching.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.DragOver -= AssociatedObject_DragOver;
            AssociatedObject.Drop -= AssociatedObject_Drop;
            base.OnDetaching();
        }

        private void AssociatedObject_DragOver(object sender, DragEventArgs e)
        {
            DragParam param = CreateParam(sender, e);
            e.Effects = param.Items.Count > 0 ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
            Run(DragOverCommand, param);
        }

        private void AssociatedObject_Drop(object sender, DragEventArgs e)
        {
            DragParam param = CreateParam(sender, e);
            e.Handled = true;
            Run(DropCommand, param);
        }

        private static void Run(ICommand command, DragParam param)
        {
            if (command != null && param.Items.Count > 0 && command.CanExecute(param))
            {
                command.Execute(param);
            }
        }

        private DragParam CreateParam(object sender, DragEventArgs e)
        {
            List<object> items = new List<object>();

            string[] paths = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (paths != null)
            {
                Type itemType = GetItemType();
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(IShellFile));
                foreach (string path in paths)
                {
                    object file = converter.ConvertFrom(path);
                    if (file == null)
                    {
                        continue;
                    }

                    object item = itemType.IsInstanceOfType(file) ? file : converter.ConvertTo(file, itemType);
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }

            return new DragParam { Items = items, DragEventArgs = e, Sender = sender };
        }

        /// <summary>
        /// The element type of the ItemsSource, read from the IEnumerable&lt;T&gt; it implements;
        /// object when it has none.
        /// </summary>
        private Type GetItemType()
        {
            IEnumerable source = AssociatedObject.ItemsSource;
            if (source != null)
            {
                Type enumerable = source.GetType().GetInterfaces()
                    .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                if (enumerable != null)
                {
                    return enumerable.GetGenericArguments()[0];
                }
            }
            return typeof(object);
        }
    }
}
