/*
 * A login form control that exposes its description and entered login as bindable dependency
 * properties and the password as a SecureString read on demand. Clicking its buttons raises the
 * bubbling Connect or Cancel routed events, so a containing window or panel can react without
 * holding a reference to the control. Connect handlers read Login and SecurePassword themselves;
 * the control does no checking of credentials.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Security;

namespace Zennevia.Wpf.Controls
{
    public partial class LoginUserControl : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle Connect through AddHandler on
        /// ConnectEvent, not only a direct subscriber.
        /// </summary>
        public static readonly RoutedEvent ConnectEvent = EventManager.RegisterRoutedEvent(
            "Connect", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LoginUserControl));

        public event RoutedEventHandler Connect
        {
            add { AddHandler(ConnectEvent, value); }
            remove { RemoveHandler(ConnectEvent, value); }
        }

        /// <summary>
        /// The args carry only the routed event; RaiseEvent sets this control as Source before
        /// routing upward.
        /// </summary>
        void RaiseConnectEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(LoginUserControl.ConnectEvent);
            RaiseEvent(newEventArgs);
        }

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(
            "Cancel", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LoginUserControl));

        public event RoutedEventHandler Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        void RaiseCancelEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(LoginUserControl.CancelEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// Default metadata gives an empty string rather than null, so the getter's cast returns ""
        /// until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty TextDescriptionProperty = DependencyProperty.Register(
            "TextDescription", typeof(String), typeof(LoginUserControl),
            new UIPropertyMetadata(String.Empty));

		/// <summary>
		/// The description that will be displayed
		/// asking for login / password.
		/// </summary>
		public string TextDescription
        {
            set { SetValue(TextDescriptionProperty, value); }
            get { return (string)GetValue(TextDescriptionProperty); }
        }

        public static readonly DependencyProperty LoginProperty = DependencyProperty.Register(
            "Login", typeof(String), typeof(LoginUserControl),
            new UIPropertyMetadata(String.Empty));

		/// <summary>
		/// The entered login.
		/// </summary>
		public string Login
        {
            set { SetValue(LoginProperty, value); }
            get { return (string)GetValue(LoginProperty); }
        }

		/// <summary>
		/// The entered password.
		/// </summary>
		public SecureString SecurePassword
        {
            // Not a dependency property and not stored: each get goes to the password element, so
            // it cannot be data-bound and reflects what is typed at the moment of the call.
            get { return password.SecurePassword; }
        }

        public LoginUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only raises the event; closing or resetting the form is left to whoever handles Cancel.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            RaiseCancelEvent();
        }

        /// <summary>
        /// Nothing is validated here, so an empty login or password still raises Connect.
        /// </summary>
        private void connect_Click(object sender, RoutedEventArgs e)
        {
            RaiseConnectEvent();
        }
    }
}
