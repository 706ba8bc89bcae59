namespace Zennevia.Support
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;


    /// <summary>
    /// Interaction logic for SupportDialog.xaml
    /// </summary>
    public partial class SupportDialog : Window
    {
        /// <summary>
        /// Bound by the inner Support control, so the caller can choose the tab to open on.
        /// </summary>
        public static readonly DependencyProperty SupportTypeProperty =
            DependencyProperty.Register("SupportType", typeof(SupportTypeEnum),
            typeof(SupportDialog), new UIPropertyMetadata(SupportTypeEnum.BugReport));

        public SupportTypeEnum SupportType
        {
            get { return (SupportTypeEnum)GetValue(SupportTypeProperty); }
            set { SetValue(SupportTypeProperty, value); }
        }

        /// <summary>
        /// Hides Window.Icon. It defaults to the application icon, read once when the type is first
        /// used.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
    DependencyProperty.Register("Icon", typeof(ImageSource),
    typeof(SupportDialog), new UIPropertyMetadata(Zennevia.Windows.Application.Icon));

        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public SupportDialog()
        {
            InitializeComponent();
        }

        private void supportDialog_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A window with no standard title bar can still be moved by dragging anywhere on it
            // with the left button, the only one DragMove accepts.
            if (this.WindowStyle == WindowStyle.None && e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
