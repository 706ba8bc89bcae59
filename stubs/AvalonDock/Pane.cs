// Stand-in for AvalonDock 1.x (AvalonDock.Pane): a TabControl of ManagedContents whose selected
// content is the active one; GetManager finds the DockingManager above. Works itself.
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AvalonDock
{
    public abstract class Pane : TabControl
    {
        /// <summary>
        /// The nearest DockingManager among the logical, else visual, parents; null when there is
        /// none.
        /// </summary>
        public DockingManager GetManager()
        {
            DependencyObject node = this;
            while (node != null)
            {
                DockingManager manager = node as DockingManager;
                if (manager != null)
                {
                    return manager;
                }
                node = LogicalTreeHelper.GetParent(node) ?? (node is Visual ? VisualTreeHelper.GetParent(node) : null);
            }
            return null;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            ManagedContent content = SelectedItem as ManagedContent;
            if (content != null)
            {
                content.SetAsActive();
            }
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// Removed contents stop being active before the TabControl selects a neighbour, so that
        /// activation raises no event on a content outside the pane.
        /// </summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                DockingManager manager = GetManager();
                foreach (object item in e.OldItems)
                {
                    ManagedContent content = item as ManagedContent;
                    if (content != null && !Items.Contains(content))
                    {
                        content.Deactivate(manager);
                    }
                }
            }
            base.OnItemsChanged(e);
        }
    }
}
