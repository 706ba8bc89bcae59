using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Zennevia.Net;
using Zennevia.Wpf.Net.ViewModels;
using Zennevia.Wpf.Net.Models;
using System.Windows.Media.Animation;
using Zennevia.Wpf.Net.Properties;

namespace Zennevia.Wpf.Net
{
    /// <summary>
    /// Logique d'interaction pour ServersChooser.xaml
    /// </summary>
    public partial class ServersChooser : UserControl
    {
        #region Properties

        public IServer SelectedServer 
        {
            get { return (IServer)GetValue(SelectedServerProperty); }
            set { SetValue(SelectedServerProperty, value); }
        }

        #endregion

        /// <summary>
        /// Defaults to null, meaning no server is chosen.
        /// </summary>
        public static readonly DependencyProperty SelectedServerProperty =
            DependencyProperty.Register("SelectedServer", typeof(IServer), typeof(ServersChooser), new UIPropertyMetadata(null));

        #region Constructor

        public ServersChooser()
        {
            InitializeComponent();

            ServersViewModel model = new ServersViewModel();
            model.Parent = this;
            this.DataContext = model;

            // The explicit source ties this binding to the view model created here even if
            // DataContext is replaced later. TwoWay keeps both SelectedServer values in step.
            Binding binding = new Binding("SelectedServer");
            binding.Mode = BindingMode.TwoWay;
            binding.Source = model;
            this.SetBinding(SelectedServerProperty, binding);
        }

        #endregion

        #region Events

        private void SelectedServer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var pass = ((ServersViewModel)this.DataContext).SelectedServer.SecurePassword;
            // Acts only on SecurePassword changes with a non-empty value. A null or empty one
            // leaves the box unchanged.
            if (e.PropertyName == "SecurePassword" && pass != null && pass.Length > 0)
            {
                var valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(pass);
                password.SecurePassword.Clear();
                for (int x = 0; x < pass.Length; x++)
                {
                    byte b = System.Runtime.InteropServices.Marshal.ReadByte(valuePtr);
                    password.SecurePassword.AppendChar((char)b);
                }
            }
        }

        #endregion

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // With no server selected, the typed password is kept only in the box.
            if(((ServersViewModel)this.DataContext).SelectedServer != null)
            {
                ((ServersViewModel)this.DataContext).SelectedServer.SecurePassword = password.SecurePassword;
            }
        }

        /// <summary>
        /// Saves the whole of Settings.Default. Nothing in this control saves by itself.
        /// </summary>
        public void Save()
        {
            Settings.Default.Save();
        }

        private void Test_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
