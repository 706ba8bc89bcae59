using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Zennevia.Splash;
using Zennevia.Windows;
using Zennevia.Wpf.Controls;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Zennevia.BannerZest
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        #region const

        /// <summary>
        /// Guid unique de l'application
        /// </summary>
        private static readonly Guid _appGuid = new Guid("3fd75efc-196a-4323-96f1-10436c272f79");

        #endregion

        /// <summary>
        /// Command line arguments passed to the application.
        /// </summary>
        public static string[] CommandLineArgs;

        #region Methods

        /// <summary>
        /// Only the first copy starts: a second one would empty the projects' temp folder the first
        /// one works in (Project's static constructor). It hands its command line over and shuts down.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            if (SingleInstanceApp.CanStart(_appGuid))
            {
                base.OnStartup(e);
                CommandLineArgs = SingleInstanceApp.GetCommandLineArguments();

                // The splash screen stays visible while the shell and modules load.
                Splasher.Splash = new SplashScreen();
                Splasher.ShowSplash();

                AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
                try
                {
                    new Bootstrapper().Run();
                }
                catch (Exception toHandle)
                {
                    HandleException(toHandle);
                }

                ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
                // Only the copy that started empties the temp folder when it ends.
                Exit += (sender, args) => FreeTemp.Free.Start();
            }
            else
                Shutdown();
        }

        /// <summary>
        /// Dispatcher errors are reported and logged, then marked handled, so the application keeps
        /// running.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            TaskDialog.Show(
                  string.Format(Zennevia.BannerZest.Resources.Properties.Resources.FatalErrorTitle, DateTime.Now)
                  , Zennevia.BannerZest.Resources.Properties.Resources.FatalError
                  , string.Format(Zennevia.BannerZest.Resources.Properties.Resources.FatalErrorComment, e.Exception.Message)
                  , e.Exception.Message + Environment.NewLine + e.Exception.StackTrace
                  , Zennevia.BannerZest.Resources.Properties.Resources.FatalErrorFooter
                  , TaskDialogButton.OK
                  , TaskDialogResult.OK
                  , TaskDialogIcon.Error
                  , TaskDialogIcon.Shield);

            LogEntry logEntry = new LogEntry();
            logEntry.ExtendedProperties = new Dictionary<string, object>() { { "OperatingSystem", Zennevia.OperatingSystem.Infos } };
            logEntry.Message = e.Exception.Message + Environment.NewLine + e.Exception.StackTrace;
            logEntry.Severity = System.Diagnostics.TraceEventType.Critical;
            Logger.Write(logEntry);

            e.Handled = true;
        }

        static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Logs the error, tells the user and ends the process.
        /// </summary>
        static void HandleException(Exception ex)
        {
            if (null == ex) return;

            ExceptionPolicy.HandleException(ex, "Logging Policy");

            MessageBox.Show(Zennevia.BannerZest.Resources.Properties.Resources.FatalError);

            System.Environment.Exit(1);
        }

        #endregion
    }
}
