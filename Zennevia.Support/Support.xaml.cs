/*
 * A WPF user control that gathers a support request into a SupportManager, which also serves as
 * its data context. The SupportType dependency property pushes each new value into that manager.
 * The send button commits the email field, sends when the manager allows it, and then closes a
 * hosting dialog with a true result.
 */
namespace Zennevia.Support
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Zennevia.Wpf.Helpers;
    using Microsoft.Win32;

    /// <summary>
    /// Interaction logic for Support.xaml
    /// </summary>
    public partial class Support : UserControl
    {
        public SupportTypeEnum SupportType
        {
            get { return (SupportTypeEnum)GetValue(SupportTypeProperty); }
            set { SetValue(SupportTypeProperty, value); }
        }

        public static readonly DependencyProperty SupportTypeProperty =
            DependencyProperty.Register("SupportType", typeof(SupportTypeEnum),
            typeof(Support), new UIPropertyMetadata(SupportTypeEnum.BugReport, SupportTypePropertyChangedCallback));

        private static void SupportTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Support support = d as Support;
            // The default BugReport raises no change callback, so the manager keeps its own
            // initial Type until a different value is set.
            support.supportManager.Type = (SupportTypeEnum)e.NewValue;
        }

        private SupportManager supportManager = new SupportManager();

        public Support()
        {
            this.InitializeComponent();

            this.DataContext = supportManager;
        }

        #region Buttons

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            // Commits the typed email to the manager before CanSend is checked.
            this.txtEMail.GetBindingExpression(TextBox.TextProperty).UpdateSource(); 

            if (supportManager.CanSend == true)
            {
                supportManager.Send();

                Window parent = UIHelper.TryFindParent<Window>(this);
                // Only a separate hosting window gets DialogResult true, which closes a modal
                // dialog. The main window stays open.
                if (parent != null && parent != Application.Current.MainWindow)
                {
                    parent.DialogResult = true;
                }
            }
        }

        #endregion Buttons


        public bool DialogResult
        {
            get;
            set;
        }
    }
}
