/*
 * A WPF dialog that collects a user name and a password and hands them back as one credential. The
 * user name is held in a bindable dependency property, and the password is read from the `login`
 * control's SecurePassword. The Connect handler ends the dialog with a true result, and the caller
 * then reads the entered values through GetCredential.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;

namespace Zennevia.Wpf.Controls
{
    public partial class LoginDialogBox : Window
    {
        public static readonly DependencyProperty TextDescriptionProperty = System.Windows.DependencyProperty.Register("TextDescription", typeof(string), typeof(LoginDialogBox), new UIPropertyMetadata(string.Empty));

        public string TextDescription
        {
            get { return (string)GetValue(LoginDialogBox.TextDescriptionProperty); }
            set { SetValue(LoginDialogBox.TextDescriptionProperty, value); }
        }

        public static readonly DependencyProperty LoginProperty = System.Windows.DependencyProperty.Register("Login", typeof(string), typeof(LoginDialogBox), new UIPropertyMetadata(string.Empty));

        public string Login
        {
            get { return (string)GetValue(LoginDialogBox.LoginProperty ); }
            set { SetValue( LoginDialogBox.LoginProperty, value); }
        }

        public LoginDialogBox()
        {
            InitializeComponent();
        }

        private void LoginUserControl_Connect(object sender, RoutedEventArgs e)
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        public NetworkCredential GetCredential()
        {
            string pwd = string.Empty;
            // A null or empty secure password leaves pwd as an empty string rather than null.
            if (login.SecurePassword != null && login.SecurePassword.Length > 0)
            {
                IntPtr bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(login.SecurePassword);
                try
                {
                    pwd = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
                }
                finally
                {
                    // Runs in finally so the unmanaged BSTR copy of the password is zeroed and
                    // freed even if the conversion throws.
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);
                }
            }

            return new NetworkCredential(Login, pwd);
        }
    }
}
