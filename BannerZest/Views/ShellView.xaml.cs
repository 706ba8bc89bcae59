#region Usings

using System;
using System.Collections;
using System.Windows;
using System.Windows.Media.Imaging;

using Microsoft.Practices.Composite.Events;

using Zennevia.Composite.Infrastructure;
using Zennevia.Splash;
using Zennevia.Windows;
using Zennevia.Activation;
using Zennevia.Activation.Views;
using Zennevia.Deployment;
using Zennevia.Net;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Net;

using BnzResources = Zennevia.BannerZest.Resources.Properties.Resources;

#endregion

namespace Zennevia.BannerZest.Views
{
    public partial class ShellView : Window
    {
        /// <summary>
        /// Runs before any instance exists, so the application id, key and purchase link are set
        /// before the activation check or register window reads them.
        /// </summary>
        static ShellView()
        {
            Zennevia.Windows.Application.Id = Properties.SettingsStandard.Default.ApplicationId;
            Licence.ActivationKey = "ACTIVATION_KEY_PLACEHOLDER";
            Zennevia.Windows.Application.BuyUrl = "http://www.vendor.example/store/#BannerZest";
        }
        private IEventAggregator _eventAggregator;

        private Welcome _welcome;

        #region ctors

        /// <summary>
        /// Resolved through the container. The dialogs the publish panel asks for are opened here.
        /// </summary>
        public ShellView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();
            _eventAggregator = eventAggregator;

            this._eventAggregator.GetEvent<OpenEvent>().Subscribe(this.OnOpenEvent);

            // The flag is cleared and saved here, before the welcome window is shown, so it stays
            // cleared even if the application exits before the window loads.
            if (Properties.Settings.Default.IsFirstRun)
            {
                _welcome = new Welcome();
                Properties.Settings.Default.IsFirstRun = false;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Handles OpenDialog only: its first parameter names the page, the servers page gets the
        /// current server second.
        /// </summary>
        protected void OnOpenEvent(OpenAction action)
        {
            if (action.Action != OpenActionEnum.OpenDialog)
                return;

            switch ((ESettingsPanel)(int)action.Params[0])
            {
                case ESettingsPanel.REGISTRATION:
                    ShowRegisterWindow();
                    break;
                case ESettingsPanel.SERVERS:
                    ServersChooser chooser = new ServersChooser() { SelectedServer = action.Params[1] as IServer };
                    new Window()
                    {
                        Content = chooser,
                        Owner = this,
                        SizeToContent = SizeToContent.WidthAndHeight,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }.ShowDialog();
                    // The servers are saved once the window is closed.
                    chooser.Save();
                    break;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs once the modules have started: the menu listens, the projects module opens documents.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ProcessCommand is passed as the callback, so arguments handed over by another
            // instance are opened here too.
            SingleInstanceApp.RegisterMainWindow(this, ProcessCommand);

            var help = new MenuItemData { Id = "Help", Name = BnzResources._Help };
            help.MenuItems.Add(new MenuItemData { Id = "About", Name = BnzResources.About, Command = new DelegateCommand(() =>
                new AboutWindow { Owner = this }.ShowDialog()) });
            help.MenuItems.Add(new MenuItemData { Id = "Support", Name = BnzResources.Support, Command = new DelegateCommand(() =>
                new Zennevia.Support.SupportDialog { Owner = this }.ShowDialog()) });
            help.MenuItems.Add(new MenuItemData { Id = "CheckUpdates", Name = BnzResources.CheckUpdate,
                Command = new DelegateCommand(AppDeployment.CheckUpdates) });
            _eventAggregator.GetEvent<MenuActionEvent>().Publish(help);

            ProcessCommand(App.CommandLineArgs);
            Splasher.CloseSplash();

            if (_welcome != null)
            {
                _welcome.Owner = this;
                _welcome.ShowDialog();
            }

            // While the licence is not activated, the register window is shown at each start.
            if (!Licence.IsActivated)
                ShowRegisterWindow();
        }

        /// <summary>
        /// Opens the document the command line names: the value of the /Bnz:path argument (a bare
        /// path throws). Nothing is sent without a path.
        /// </summary>
        internal void ProcessCommand(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                Hashtable commandLine = AppDeployment.ParseCommandLineArguments(args);
                string fileToOpen = commandLine[Properties.Settings.Default.BnzParameter] as string;

                if (!string.IsNullOrEmpty(fileToOpen))
                    _eventAggregator.GetEvent<OpenEvent>().Publish(new OpenAction() { Action = OpenActionEnum.OpenDocument, Params = new object[] { fileToOpen } });
            }
        }

        /// <summary>
        /// A modal register window owned by the shell.
        /// </summary>
        private void ShowRegisterWindow()
        {
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri("pack://application:,,,/BannerZest;Component/Images/registerSplash.jpg");
            img.EndInit();

            RegisterWindow r = new RegisterWindow() { RegisterImage = img, Owner = this };
            r.ShowDialog();
        }
        #endregion
    }
}
