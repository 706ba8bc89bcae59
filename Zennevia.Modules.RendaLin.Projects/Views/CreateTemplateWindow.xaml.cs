using System.Windows;
using System.Windows.Media;
using Zennevia.Drawing;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Win32;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for CreateTemplateWindow.xaml
    /// </summary>
    public partial class CreateTemplateWindow : Window
    {
        /// <summary>
        /// Holds the latest capture; it stays null until a snapshot is taken.
        /// </summary>
        public static readonly DependencyProperty SnapShotProperty =
            DependencyProperty.Register("SnapShot", typeof(ImageSource), typeof(CreateTemplateWindow), new UIPropertyMetadata(null));

        public CreateTemplateWindow()
        {
            InitializeComponent();
        }

        public void TakeScreenShot()
        {
            // This relies on the same findPosSWF script contract as TemplatesView, returning Left,
            // Top, Width and Height relative to the browser.
            dynamic pos = browser.InvokeScript("findPosSWF");

            Point pt = browser.PointToScreen(new Point(pos.Left, pos.Top));

            ImageSource source = ImageHelper.TakeScreenShot(pt, new Size(pos.Width, pos.Height));

            this.SnapShot = source;
        }

        public ImageSource SnapShot
        {
            get { return (ImageSource)GetValue(SnapShotProperty); }
            set { SetValue(SnapShotProperty, value); }
        }

        /// <summary>
        /// Saves the template of the document this window shows, then hides the window.
        /// </summary>
        private void Validate_Click(object sender, RoutedEventArgs e)
        {         
            ((ViewModels.ProjectViewModel)DataContext).SaveTemplateCommand.Execute(null);
            Hide();
        }

        /// <summary>
        /// Closing is cancelled and the window is only hidden, so the same instance and its
        /// SnapShot can be shown again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Hide();
            e.Cancel = true;
        }

        private void TakeSnapShot_Click(object sender, RoutedEventArgs e)
        {
            TakeScreenShot();
            // This assigns the source directly, and it replaces any binding on Image.Source.
            img.SetValue(Image.SourceProperty, SnapShot);
            // The template is saved with this snapshot as its preview image, written from a
            // background task, hence frozen.
            SnapShot.Freeze();
            ((ViewModels.ProjectViewModel)DataContext).TemplateSaved.ImageSource = SnapShot;
        }
    }
}
