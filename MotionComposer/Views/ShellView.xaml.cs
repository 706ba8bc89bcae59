/*
 * Main application window. The static constructor sets the application id, activation key and
 * purchase address before any instance exists, and the constructor subscribes to
 * ActionEvent<string> and prepares a Welcome dialog on the first run. When a "Ready" action
 * arrives, a one-second DispatcherTimer closes the splash screen and, if the licence is not
 * activated, shows the registration dialog. Window_Loaded maximises the window, registers it for
 * single-instance argument forwarding, opens any file named on the command line and restores the
 * saved window state, while OnClosing saves the placement for the next start.
 */
#region Usings 

using System;
using System.Collections;
using System.ComponentModel;
using System.Deployment.Application;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Linq;
using System.Reflection;

using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;

using Zennevia.Composite.Infrastructure;
using Zennevia.Win32;
using Zennevia.Splash;
using Zennevia.Windows;
using Zennevia.Activation;
using Zennevia.Activation.Views;
using Zennevia.Deployment;

using RendaLin.ViewModels;

#endregion

namespace RendaLin.Views
{
    public partial class ShellView : Window
    {
        static ShellView()
        {
            Zennevia.Windows.Application.Id = Properties.Settings.Default.ApplicationId;
            Licence.ActivationKey = "ACTIVATION_KEY_PLACEHOLDER";
            Zennevia.Windows.Application.BuyUrl = "http://www.vendor.example/store/#MotionComposer";
        }
        private IEventAggregator _eventAggregator;

        #region ctors
        /// <summary>
        /// Tracks whether the left column is shown; it starts true and Collapsed_Click toggles it.
        /// </summary>
        bool isExpanded = true;

        public ShellView(IEventAggregator eventAggregator, ShellViewModel viewModel)
        {
            this.InitializeComponent();
            _eventAggregator = eventAggregator;

            this._eventAggregator.GetEvent<ActionEvent<string>>().Subscribe(this.OnActionEvent);
            this.DataContext = viewModel;

            // The flag is cleared and saved straight away, so the welcome dialog is prepared only
            // on the first launch.
            if (Properties.Settings.Default.IsFirstRun)
            {
                _welcome = new Welcome();
                Properties.Settings.Default.IsFirstRun = false;
                Properties.Settings.Default.Save();
            }
        }
        
        protected void OnActionEvent(ActionMessage<string> msg)
        {
            if (msg.Param == "Ready")
            {
                // With no splash screen present, no timer is started, so neither the splash close
                // nor the registration prompt happens here.
                if (Splasher.Splash != null)
                {
                    // The timer delays the splash close and registration prompt by one second
                    // after Ready, and the Tick handler stops it as its last step.
                    DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                    timer.Tick += (x, y) =>
                    {
                        if (msg.Param == "Ready")
                            Splasher.CloseSplash();

                        if (!Licence.IsActivated)
                        {
                            BitmapImage img = new BitmapImage();
                            img.BeginInit();
                            img.UriSource = new Uri("pack://application:,,,/MotionComposer;Component/Images/registerSplash.jpg");
                            img.EndInit();

                            // Owner = this keeps the modal registration dialog above the shell.
                            RegisterWindow r = new RegisterWindow() { RegisterImage = img, Owner = this };
                            r.ShowDialog();
                        }

                        timer.Stop();
                    };
                    timer.Interval = TimeSpan.FromSeconds(1);
                    timer.Start();
                }
                // Only the first Ready message unsubscribes; any other message leaves the
                // subscription in place.
                _eventAggregator.GetEvent<ActionEvent<string>>().Unsubscribe(this.OnActionEvent);
            }
        }
        #endregion

        #region Event Handlers
        private void Window_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void popup_PreviewLostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {

        }

        private void popup_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        private void ContentControl_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void popup_PreviewDragEnter(object sender, DragEventArgs e)
        {

        }

        /// <summary>
        /// Holds the left column's width from before collapsing; a column at 250 collapses to 0 and
        /// is then restored to a pixel width of 250.
        /// </summary>
        double lastWidth = 0;
        private void Collapsed_Click(object sender, RoutedEventArgs e)
        {
            if (isExpanded)
            {
                lastWidth = LeftGrid.ColumnDefinitions[0].Width.Value;
                isExpanded = false;
                LeftGrid.ColumnDefinitions[0].Width = new GridLength(0);
                ImageBrush ib = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/MotionComposer;Component/Images/afficher.png")));
                collapsedButton.Background = ib;
            }
            else
            {
                isExpanded = true;
                LeftGrid.ColumnDefinitions[0].Width = new GridLength(lastWidth);
                ImageBrush ib = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/MotionComposer;Component/Images/masquer.png")));
                collapsedButton.Background = ib;
            }
        }

        // Run once loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Maximised here and later set to the state saved by the previous session.
            this.WindowState = System.Windows.WindowState.Maximized;
            ShowInTaskbar = true;
            // Registering ProcessCommand lets arguments from a later launch of the application be
            // handled by this window.
            Zennevia.Windows.SingleInstanceApp.RegisterMainWindow(this, ProcessCommand);

            // Handles this process's own start-up arguments.
            ProcessCommand(App.CommandLineArgs);

            this.WindowState = WindowsHelper.GetPreviousState(this);
            Activate();

            if (_welcome != null)
            {
                _welcome.Owner = this;
                _welcome.ShowDialog();
            }
        }

        internal void ProcessCommand(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                string fileToOpen = null;
                if (ApplicationDeployment.IsNetworkDeployed)
                    fileToOpen = new Uri(args[0]).LocalPath;
                else
                {
                    Hashtable commandLine = AppDeployment.ParseCommandLineArguments(args);
                    if (commandLine.ContainsKey(Properties.Settings.Default.RendaLinParameter))
                    {
                        fileToOpen = commandLine[Properties.Settings.Default.RendaLinParameter] as string;
                    }
                }

                // The ClickOnce manifest itself is not sent for opening; any other value is
                // published as an OpenDocument request and the splash is closed.
                if (System.IO.Path.GetExtension(fileToOpen) != ".application")
                {
                    _eventAggregator.GetEvent<OpenEvent>().Publish(new OpenAction() { Action = OpenActionEnum.OpenDocument, Params = new object[] { fileToOpen } });
                    Splasher.CloseSplash();
                }
            }
        }

        // Take care of calling WindowsHelper.SaveWindowPlacement in response to 
        // user-initiated close, because WM_SYSCOMMAND (which Window captures internally to
        // decide to raise Closing) doesn't tell us whether the window is closed because user 
        // requested close or something else requested close from UI thread (which seems like
        // a .NET bug we work around here)
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // The Closing handlers run in base.OnClosing, so placement is saved only when none of
            // them has cancelled the close.
            if (!e.Cancel)
                WindowsHelper.SaveWindowPlacement(this);
        }

        private void shell_Closing(object sender, CancelEventArgs e)
        {
            
            WindowsHelper.GetPreviousState(this);
        }
        /// <summary>
        /// Non-null only on the first run; Window_Loaded shows it modally with the shell as owner.
        /// </summary>
        private Welcome _welcome;
        #endregion
    }
}
