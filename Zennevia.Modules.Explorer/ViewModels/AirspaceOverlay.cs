/*
 * Places a separate borderless, transparent window over a decorator's area so that overlay content
 * can draw above the host window. The window is built in the constructor. It gets its content,
 * together with the data context of the decorator's parent, through OverlayChild, and it is owned
 * by the host and shown on first render. GetParentWindow and UpdateWindow find the host window and
 * work out the screen rectangle that lines the overlay up with the decorator's layout slot.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Zennevia.Modules.Explorer.ViewModels
{
    public class AirspaceOverlay : Decorator
    {
        Window transparentInputWindow;
        double windowTopMargin;
        double windowLeftMargin;

        /// <summary>
        /// A transparent background, no border and no taskbar entry let the window blend with the
        /// host, and Focusable false keeps it from taking focus.
        /// </summary>
        public AirspaceOverlay()
        {
            transparentInputWindow = new Window();
            transparentInputWindow.Background = Brushes.Transparent;
            transparentInputWindow.AllowsTransparency = true;
            transparentInputWindow.WindowStyle = WindowStyle.None;
            transparentInputWindow.ShowInTaskbar = false;
            transparentInputWindow.Focusable = false;

            transparentInputWindow.PreviewMouseDown += transparentInputWindow_PreviewMouseDown;

        }

        private void transparentInputWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
           
        }

        public object OverlayChild
        {
            get
            {
                if (transparentInputWindow != null)
                {
                    return transparentInputWindow.Content;
                }
                return null;
            }
            // The value must be a FrameworkElement and this element must have a FrameworkElement
            // visual parent, since both are dereferenced. The content is given the parent's
            // DataContext because a separate window lies outside the host's tree and would not
            // inherit it.
            set
            {
                if (transparentInputWindow != null)
                {
                    FrameworkElement parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
                    FrameworkElement child = value as FrameworkElement;
                    // The size comes from this element's Width and Height properties, not from its
                    // rendered size.
                    transparentInputWindow.Width = this.Width;
                    transparentInputWindow.Height = this.Height;
                    child.DataContext = parent.DataContext;
                    transparentInputWindow.Content = value;
                }
            }
        }


        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Shows the window on the first render, when this element is in the tree; after that
            // the window stays Visible. It is owned by the host window, so it closes with it.
            if (transparentInputWindow.Visibility != System.Windows.Visibility.Visible)
            {
                transparentInputWindow.Owner = Window.GetWindow(this);
                transparentInputWindow.Show();
            }
        }

        void parent_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Walks up the visual tree. At a node with no visual parent it returns the node if it is a
        /// Window, otherwise it continues through the logical Parent. It throws
        /// ApplicationException when neither step leads anywhere, including for nodes that are not
        /// FrameworkElements.
        /// </summary>
        Window GetParentWindow(DependencyObject o)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(o);
            if (parent == null)
            {
                if (o as FrameworkElement != null)
                {
                    if (o is Window)
                        return o as Window;
                    if ((o as FrameworkElement).Parent != null)
                        return GetParentWindow((o as FrameworkElement).Parent);
                }
                throw new ApplicationException("A window parent could not be found for " + o.ToString());
            }
            return GetParentWindow(parent);
        }

        void UpdateWindow()
        {
            Window parentWindow = GetParentWindow(this);
            FrameworkElement winContent = parentWindow.Content as FrameworkElement;
            Rect parentPosition = LayoutInformation.GetLayoutSlot(this);
            // The side border is half the width difference between window and content, and the top
            // margin is the height difference less one such border, which leaves the title bar.
            // For example, an 816x639 window with 800x600 content gives 8 and 31.
            windowLeftMargin = (parentWindow.ActualWidth - winContent.ActualWidth) / 2;
            windowTopMargin = parentWindow.ActualHeight - winContent.ActualHeight - windowLeftMargin;
            // calculate offset from main window top-left corner
            transparentInputWindow.Left = parentWindow.Left + parentPosition.Left + windowLeftMargin;
            transparentInputWindow.Top = parentWindow.Top + parentPosition.Top + windowTopMargin;
            // The overlay takes the size of the layout slot, so it covers the area the parent
            // arranged for this element.
            transparentInputWindow.Width = parentPosition.Width;
            transparentInputWindow.Height = parentPosition.Height;

        }




    }


}
