/*
 * Lets the user pick a server through a ServersViewModel that the constructor creates and uses as
 * DataContext. The SelectedServer dependency property is bound two-way to the view model's
 * SelectedServer, so a binding on the control and the view model track the same server. When the
 * selection changes, the chosen server's SecurePassword is turned into text and shown in the
 * password box. When the user edits the box, the box's SecurePassword is copied back onto the
 * selected server. The _showingPassword flag stops the box's own refill from being written back as
 * an edit. Save only persists Settings.Default.
 */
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
        /// Defaults to null, meaning no server is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedServerProperty =
            DependencyProperty.Register("SelectedServer", typeof(IServer), typeof(ServersChooser), new UIPropertyMetadata(null));

        #region Constructor

        public ServersChooser()
        {
            InitializeComponent();

            ServersViewModel model = new ServersViewModel();
            model.Parent = this;
            model.PropertyChanged += new PropertyChangedEventHandler(SelectedServer_PropertyChanged);
            this.DataContext = model;

            // The binding's source is the view model itself, not the DataContext lookup. TwoWay
            // lets a value set on the control reach the model and a model change come back out.
            Binding binding = new Binding("SelectedServer");
            binding.Mode = BindingMode.TwoWay;
            binding.Source = model;
            this.SetBinding(SelectedServerProperty, binding);
        }

        #endregion

        #region Events

        /// <summary>
        /// Set while the box is filled from the selected server, so that PasswordBox_PasswordChanged
        /// does not write it back.
        /// </summary>
        private bool _showingPassword;

        private void SelectedServer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // On each new selection the box shows that server's password, or nothing when it has
            // none.
            if (e.PropertyName == "SelectedServer")
            {
                var server = ((ServersViewModel)this.DataContext).SelectedServer;
                string text = string.Empty;
                if (server != null && server.SecurePassword != null)
                {
                    // Copies the SecureString into an unmanaged BSTR, then reads it into a managed
                    // string. ZeroFreeBSTR in the finally block clears and frees the unmanaged
                    // copy even if the read throws.
                    var valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(server.SecurePassword);
                    try
                    {
                        text = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(valuePtr);
                    }
                    finally
                    {
                        System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(valuePtr);
                    }
                }
                // Setting Password raises PasswordChanged, which is why the flag is set first and
                // cleared after.
                _showingPassword = true;
                password.Password = text;
                _showingPassword = false;
            }
        }

        #endregion

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Edits made while no server is selected are ignored and not stored anywhere.
            if(!_showingPassword && ((ServersViewModel)this.DataContext).SelectedServer != null)
            {
                ((ServersViewModel)this.DataContext).SelectedServer.SecurePassword = password.SecurePassword;
            }
        }

        public void Save()
        {
            Settings.Default.Save();
        }
    }
}
