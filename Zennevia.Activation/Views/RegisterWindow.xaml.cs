using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;

namespace Zennevia.Activation.Views
{
    /// <summary>
    /// Asks for the e-mail (twice) and the activation code or serial, and hands them to
    /// Licence.ProcessActivation. Closes itself once an activation succeeded.
    /// </summary>
    public partial class RegisterWindow : Window
    {
        public static readonly DependencyProperty RegisterImageProperty = DependencyProperty.Register("RegisterImage", typeof(ImageSource), typeof(RegisterWindow));

        public RegisterWindow()
        {
            InitializeComponent();
            Licence.ActivationProcessed += OnActivationProcessed;
            // The event is static, so the window leaves it when it closes.
            Closed += (sender, e) => Licence.ActivationProcessed -= OnActivationProcessed;
        }

        public ImageSource RegisterImage
        {
            get { return (ImageSource)GetValue(RegisterImageProperty); }
            set { SetValue(RegisterImageProperty, value); }
        }

        /// <summary>
        /// Raised on the UI thread: success closes the window, a request for the old serial
        /// shows its field.
        /// </summary>
        private void OnActivationProcessed(object sender, ActivationArgs e)
        {
            if (e.Action == ActivationEnum.Succeed)
                Close();
            else if (e.Action == ActivationEnum.NeedOldSerial)
                oldSerialPanel.Visibility = Visibility.Visible;
        }

        private void Register_Click(object sender, RoutedEventArgs e)
        {
            string email = emailTextBox.Text.Trim();
            if (string.IsNullOrEmpty(email))
                errorTextBlock.Text = Zennevia.Activation.Properties.Resources.EmailEmptyError;
            else if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                errorTextBlock.Text = Zennevia.Activation.Properties.Resources.EmailNotValid;
            else if (email != confirmEmailTextBox.Text.Trim())
                errorTextBlock.Text = Zennevia.Activation.Properties.Resources.EmailConfirmationDifferent;
            else if (string.IsNullOrEmpty(codeTextBox.Text.Trim())
                || (oldSerialPanel.Visibility == Visibility.Visible && string.IsNullOrEmpty(oldSerialTextBox.Text.Trim())))
                errorTextBlock.Text = Zennevia.Activation.Properties.Resources.EnterSerial;
            else
            {
                errorTextBlock.Text = string.Empty;
                Licence.ProcessActivation(codeTextBox.Text.Trim(), oldSerialTextBox.Text.Trim(), email);
            }
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Zennevia.Windows.Application.BuyUrl);
        }

        private void UseDemo_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
