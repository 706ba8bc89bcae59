/*
 * Code-behind for a templates view that captures the screen region a browser script reports,
 * writes it as a JPEG and exposes it through a dependency property. Changing a filter reruns the
 * view model's search with its current text. Scrolling computes the index range of tiles that
 * overlap the panel's viewport and then executes StopProcessCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zennevia.Drawing;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public partial class TemplatesView : UserControl
    {
        public static readonly DependencyProperty SnapShotProperty = 
            DependencyProperty.Register("SnapShot", typeof(ImageSource),typeof(TemplatesView), new UIPropertyMetadata(null));

        public TemplatesView()
        {
            InitializeComponent();
        }

        public void TakeScreenShot()
        {
            // The dynamic result must expose Left, Top, Width and Height relative to the browser.
            dynamic pos = browser.InvokeScript("findPosSWF");

            // Converts the browser-relative top-left corner to a screen point for the capture.
            Point pt = browser.PointToScreen(new Point(pos.Left,pos.Top));

            ImageSource source = ImageHelper.TakeScreenShot(pt, new Size(pos.Width, pos.Height));

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();

            // FileMode.Create overwrites an existing file, and the relative path resolves against
            // the process's current directory.
            using (var fs = new System.IO.FileStream("test.jpg", System.IO.FileMode.Create))
            {
                encoder.Frames.Add(BitmapFrame.Create(source as System.Windows.Media.Imaging.BitmapSource));
                encoder.Save(fs);
            }

            this.SnapShot = source;
        }

        public ImageSource SnapShot
        {
            get { return (ImageSource)GetValue(SnapShotProperty); }
            set { SetValue(SnapShotProperty, value); }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            TakeScreenShot();
        }

        /// <summary>
        /// The filters are read by the view's filter, which runs again only on a search.
        /// </summary>
        private void Filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewModel = DataContext as ViewModels.TemplatesViewModel;
            if (viewModel != null)
            {
                viewModel.Search(viewModel.SearchText);
            }
        }

        /// <summary>
        /// Tells the view model which tiles are on screen, by their index in the filtered view,
        /// and has it load their images.
        /// </summary>
        private void TilePanel_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var viewModel = DataContext as ViewModels.TemplatesViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Both start at -1, so they stay -1 when no tile is on screen.
            viewModel.FirstVisibleItem = -1;
            viewModel.LastVisibleItem = -1;
            // The viewport is in the panel's own coordinates, starting at its origin.
            var viewport = new Rect(0, 0, tilePanel1.ActualWidth, tilePanel1.ActualHeight);
            for (int i = 0; i < tilePanel1.Items.Count; i++)
            {
                // ContainerFromIndex returns null for items that have no generated container, and
                // those items are skipped.
                var tile = tilePanel1.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                if (tile != null && tile.IsVisible
                    && viewport.IntersectsWith(tile.TransformToAncestor(tilePanel1).TransformBounds(new Rect(0, 0, tile.ActualWidth, tile.ActualHeight))))
                {
                    // Indices are scanned in ascending order, so the first hit is the lowest
                    // visible index and the last hit the highest. For example, tiles 3 to 7 on
                    // screen give First 3 and Last 7.
                    if (viewModel.FirstVisibleItem == -1)
                    {
                        viewModel.FirstVisibleItem = i;
                    }
                    viewModel.LastVisibleItem = i;
                }
            }
            // Runs only after both indices hold their final values.
            viewModel.StopProcessCommand.Execute(null);
        }
    }
}
