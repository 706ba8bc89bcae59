using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Message dialog with a header, a content, an optional detail and footer, icons and up to
    /// three buttons, shown modally in its own window, <see cref="TaskDialogWindow"/>.
    /// </summary>
    public partial class TaskDialog : HeaderedContentControl
    {
        /// <summary>
        /// Identifies the Detail dependency property.
        /// </summary>
        public static readonly DependencyProperty DetailProperty = DependencyProperty.Register("Detail", typeof(string), typeof(TaskDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the Footer dependency property.
        /// </summary>
        public static readonly DependencyProperty FooterProperty = DependencyProperty.Register("Footer", typeof(string), typeof(TaskDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the Button1Text dependency property.
        /// </summary>
        public static readonly DependencyProperty Button1TextProperty = DependencyProperty.Register("Button1Text", typeof(string), typeof(TaskDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the Button2Text dependency property.
        /// </summary>
        public static readonly DependencyProperty Button2TextProperty = DependencyProperty.Register("Button2Text", typeof(string), typeof(TaskDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// Identifies the Button3Text dependency property.
        /// </summary>
        public static readonly DependencyProperty Button3TextProperty = DependencyProperty.Register("Button3Text", typeof(string), typeof(TaskDialog), new UIPropertyMetadata(null));

        /// <summary>
        /// The answer; stays Close when the window is closed without a button.
        /// </summary>
        private TaskDialogResult _result = TaskDialogResult.Close;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskDialog"/> class and its window.
        /// </summary>
        public TaskDialog()
        {
            InitializeComponent();

            TaskDialogWindow = new Window();
            TaskDialogWindow.Content = this;
            TaskDialogWindow.SizeToContent = SizeToContent.WidthAndHeight;
            TaskDialogWindow.ResizeMode = ResizeMode.NoResize;
            TaskDialogWindow.ShowInTaskbar = false;
        }

        /// <summary>
        /// Gets the window the dialog is shown in.
        /// </summary>
        public Window TaskDialogWindow { get; private set; }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        public TaskDialogButton TaskDialogButton { get; set; }

        /// <summary>
        /// Gets or sets the answer of the default button.
        /// </summary>
        public TaskDialogResult DefaultResult { get; set; }

        /// <summary>
        /// Gets or sets the header icon.
        /// </summary>
        public TaskDialogIcon HeaderIcon { get; set; }

        /// <summary>
        /// Gets or sets the footer icon.
        /// </summary>
        public TaskDialogIcon FooterIcon { get; set; }

        /// <summary>
        /// Gets or sets the detail, shown in an expander.
        /// </summary>
        public string Detail
        {
            get { return (string)GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        /// <summary>
        /// Gets or sets the footer.
        /// </summary>
        public string Footer
        {
            get { return (string)GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text of the first button; when null, the text follows TaskDialogButton.
        /// </summary>
        public string Button1Text
        {
            get { return (string)GetValue(Button1TextProperty); }
            set { SetValue(Button1TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text of the second button; when null, the text follows TaskDialogButton.
        /// </summary>
        public string Button2Text
        {
            get { return (string)GetValue(Button2TextProperty); }
            set { SetValue(Button2TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text of the third button.
        /// </summary>
        public string Button3Text
        {
            get { return (string)GetValue(Button3TextProperty); }
            set { SetValue(Button3TextProperty, value); }
        }

        /// <summary>
        /// Shows the dialog modally and returns the answer.
        /// </summary>
        public TaskDialogResult Show()
        {
            _result = TaskDialogResult.Close;
            TaskDialogWindow.WindowStartupLocation = TaskDialogWindow.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            TaskDialogWindow.ShowDialog();
            return _result;
        }

        /// <summary>
        /// Fills the template: icons, default button texts, hidden empty parts and the answers.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (Button1Text == null)
            {
                Button1Text = TaskDialogButton == TaskDialogButton.YesNo ? Properties.Resources.Yes : Properties.Resources.Ok;
            }
            if (Button2Text == null && TaskDialogButton == TaskDialogButton.YesNo)
            {
                Button2Text = Properties.Resources.No;
            }
            if (Button2Text == null && TaskDialogButton == TaskDialogButton.OkCancel)
            {
                Button2Text = Properties.Resources.Cancel;
            }

            SetIcon("PART_HeaderIcon", HeaderIcon);
            SetIcon("PART_FooterIcon", FooterIcon);
            ((FrameworkElement)GetTemplateChild("PART_Footer")).Visibility = string.IsNullOrEmpty(Footer) ? Visibility.Collapsed : Visibility.Visible;
            ((FrameworkElement)GetTemplateChild("PART_Detail")).Visibility = string.IsNullOrEmpty(Detail) ? Visibility.Collapsed : Visibility.Visible;

            SetButton("PART_Button1", Button1Text, GetResult(1));
            SetButton("PART_Button2", Button2Text, GetResult(2));
            SetButton("PART_Button3", Button3Text, GetResult(3));
        }

        /// <summary>
        /// The answer of a button: Yes, OK and the Continue set's second and third buttons are
        /// choices; every other button gives Close.
        /// </summary>
        private TaskDialogResult GetResult(int button)
        {
            switch (TaskDialogButton)
            {
                case TaskDialogButton.YesNo:
                    return button == 1 ? TaskDialogResult.Yes : TaskDialogResult.Close;
                case TaskDialogButton.Continue:
                    return button == 1 ? TaskDialogResult.Close : button == 2 ? TaskDialogResult.OK : TaskDialogResult.Continue;
                default:
                    return button == 1 ? TaskDialogResult.OK : TaskDialogResult.Close;
            }
        }

        private void SetButton(string name, string text, TaskDialogResult result)
        {
            Button button = (Button)GetTemplateChild(name);
            button.Visibility = text == null ? Visibility.Collapsed : Visibility.Visible;
            button.IsDefault = result == DefaultResult;
            button.Click += (sender, e) =>
            {
                _result = result;
                TaskDialogWindow.Close();
            };
        }

        private void SetIcon(string name, TaskDialogIcon icon)
        {
            Image image = (Image)GetTemplateChild(name);
            image.Source = GetIconSource(icon);
            image.Visibility = image.Source == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private static ImageSource GetIconSource(TaskDialogIcon icon)
        {
            System.Drawing.Icon systemIcon;
            switch (icon)
            {
                case TaskDialogIcon.Error:
                    systemIcon = System.Drawing.SystemIcons.Error;
                    break;
                case TaskDialogIcon.Warning:
                    systemIcon = System.Drawing.SystemIcons.Warning;
                    break;
                case TaskDialogIcon.Information:
                    systemIcon = System.Drawing.SystemIcons.Information;
                    break;
                case TaskDialogIcon.Question:
                    systemIcon = System.Drawing.SystemIcons.Question;
                    break;
                case TaskDialogIcon.Shield:
                    systemIcon = System.Drawing.SystemIcons.Shield;
                    break;
                case TaskDialogIcon.Stop:
                    systemIcon = System.Drawing.SystemIcons.Hand;
                    break;
                default:
                    return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(systemIcon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        #region Show

        /// <summary>
        /// Shows a dialog over the owner window and returns the answer.
        /// </summary>
        public static TaskDialogResult Show(Window owner, string title, string header, string content, string detail, string footer, TaskDialogButton button, TaskDialogResult defaultResult, TaskDialogIcon headerIcon, TaskDialogIcon footerIcon)
        {
            TaskDialog dialog = new TaskDialog();
            dialog.Header = header;
            dialog.Content = content;
            dialog.Detail = detail;
            dialog.Footer = footer;
            dialog.TaskDialogButton = button;
            dialog.DefaultResult = defaultResult;
            dialog.HeaderIcon = headerIcon;
            dialog.FooterIcon = footerIcon;
            dialog.TaskDialogWindow.Title = title;
            if (owner != null)
            {
                dialog.TaskDialogWindow.Owner = owner;
            }
            return dialog.Show();
        }

        /// <summary>
        /// Shows a dialog with no owner and returns the answer.
        /// </summary>
        public static TaskDialogResult Show(string title, string header, string content, string detail, string footer, TaskDialogButton button, TaskDialogResult defaultResult, TaskDialogIcon headerIcon, TaskDialogIcon footerIcon)
        {
            return Show(null, title, header, content, detail, footer, button, defaultResult, headerIcon, footerIcon);
        }

        /// <summary>
        /// Shows a dialog with a header icon and no footer icon.
        /// </summary>
        public static TaskDialogResult Show(Window owner, string title, string header, string content, string detail, string footer, TaskDialogButton button, TaskDialogResult defaultResult, TaskDialogIcon headerIcon)
        {
            return Show(owner, title, header, content, detail, footer, button, defaultResult, headerIcon, TaskDialogIcon.None);
        }

        /// <summary>
        /// Shows a dialog with no icon.
        /// </summary>
        public static TaskDialogResult Show(Window owner, string title, string header, string content, string detail, string footer, TaskDialogButton button, TaskDialogResult defaultResult)
        {
            return Show(owner, title, header, content, detail, footer, button, defaultResult, TaskDialogIcon.None, TaskDialogIcon.None);
        }

        /// <summary>
        /// Shows an OK dialog with a detail and a header icon.
        /// </summary>
        public static TaskDialogResult Show(string title, string header, string content, string detail, TaskDialogIcon headerIcon)
        {
            return Show(null, title, header, content, detail, null, TaskDialogButton.OK, TaskDialogResult.OK, headerIcon, TaskDialogIcon.None);
        }

        /// <summary>
        /// Shows an OK dialog with a header icon.
        /// </summary>
        public static TaskDialogResult Show(string title, string header, string content, TaskDialogIcon headerIcon)
        {
            return Show(null, title, header, content, null, null, TaskDialogButton.OK, TaskDialogResult.OK, headerIcon, TaskDialogIcon.None);
        }

        #endregion
    }
}
