/*
 * Hosts a project document in the dock: a DocumentContent whose IsActive follows the dock and
 * whose DataContext is the project's view model. It owns a web browser viewer, which it frees on
 * Dispose or on a close that is not cancelled. Closing runs the base close first, which activates
 * the document, then lets the view model decide. GetBitmap renders any element to a bitmap at its
 * current size.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Composite.Events;
using Unity;
using Zennevia.Modules.BannerZest.Projects.ViewModels;


namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public partial class MainView : DocumentContent, IMainView, IDisposable
    {
        private IUnityContainer container;

        private IEventAggregator eventAggregator;

        public MainView(IUnityContainer container, IEventAggregator eventAggregator) {
            this.InitializeComponent();
            this.eventAggregator = eventAggregator;
            this.container = container;
        }

        /// <summary>
        /// Forwards to the element's own Loaded event, so handlers added through the interface run
        /// when WPF loads the view.
        /// </summary>
        event RoutedEventHandler IMainView.Loaded {
            add {
                this.Loaded += value;
            }
            remove {
                this.Loaded -= value;
            }
        }

        object IMainView.DataContext {
            get {
                return this.DataContext;
            }
            set {
                this.DataContext = value;
            }
        }

        public void Activate() {
            base.SetAsActive();
            this.Focus();
        }

        /// <summary>
        /// Frees the browser viewer, then forces a full garbage collection.
        /// </summary>
        public void Dispose() {
            this.webBrowserViewer.Dispose();
            System.GC.Collect();
        }

        /// <summary>
        /// Paints the element through a VisualBrush into a drawing, then renders that drawing at 96
        /// DPI, one pixel per device-independent unit.
        /// </summary>
        public RenderTargetBitmap GetBitmap(FrameworkElement element) {
            RenderTargetBitmap bitmap = null;
            if (element != null) {
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dc = dv.RenderOpen();
                VisualBrush vb = new VisualBrush(element);
                // Sizes are truncated, so an element 120.7 by 60.2 wide and high gives a 120 by 60
                // bitmap.
                int iWidth = (int)element.ActualWidth;
                int iHeight = (int)element.ActualHeight;
                dc.DrawRectangle(vb, null, new Rect(0, 0, iWidth, iHeight));
                dc.Close();
                // An element with zero width or height, such as one not yet laid out, gives null,
                // as does a null element.
                if (iWidth > 0 && iHeight > 0) {
                    bitmap = new RenderTargetBitmap(iWidth, iHeight, 96, 96, PixelFormats.Default);
                    bitmap.Render(dv);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// The view model asks to save a changed project first; cancelling there keeps the
        /// document. The browser is freed only when no handler cancelled the close, so a cancelled
        /// close keeps the preview working.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);
            IBnzProjectViewModel viewModel = this.DataContext as IBnzProjectViewModel;
            if (viewModel != null && !viewModel.Close()) {
                e.Cancel = true;
            }
            if (!e.Cancel) {
                this.webBrowserViewer.Dispose();
                System.GC.Collect();
            }
        }

        protected override void OnInitialized(EventArgs e) {
            base.OnInitialized(e);
        }

        private void OnIsActiveContext(object sender, EventArgs e) {
            base.IsActive = base.IsActiveDocument;
        }
    }
}
