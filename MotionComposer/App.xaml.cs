using System;
using System.Collections.Generic;
using System.Runtime;
using System.Windows;
using Zennevia.Composite.Infrastructure;
using Zennevia.Splash;
using Zennevia.Windows;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Composite.UnityExtensions;
using System.Windows.Threading;
using Zennevia.Wpf.Controls;

namespace RendaLin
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
        private static readonly Guid _appGuid = new Guid("267fd170-5025-4582-843d-394112a5108f");

        #endregion

        /// <summary>
        /// Command line arguments passed to the application.
        /// </summary>
        public static string[] CommandLineArgs;

        #region Methods

        /// <summary>
        /// Called when [startup].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.StartupEventArgs"/> instance containing the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Only the first copy, identified by the fixed application GUID, gets past this check;
            // a second copy hands its command line over, creates no window and shuts down.
            if (SingleInstanceApp.CanStart(_appGuid))
            {
                base.OnStartup(e);
                CommandLineArgs = SingleInstanceApp.GetCommandLineArguments();

                // The splash screen is shown before the bootstrapper runs, so it stays visible
                // while the shell and modules load.
                Splasher.Splash = new SplashScreen();
                Splasher.ShowSplash();

                // The handler for AppDomain exceptions is registered inside this call, so it only
                // covers errors raised after this point.
                RunInReleaseMode();

                // This is set after the bootstrapper has run, so the application ends when the
                // main window closes.
                ShutdownMode = System.Windows.ShutdownMode.OnMainWindowClose;
            }
            else
                Shutdown();
        }

        /// <summary>
        /// Runs the in debug mode.
        /// </summary>
        private static void RunInDebugMode()
        {
            UnityBootstrapper bootstrapper = new Bootstrapper();
            bootstrapper.Run();
        }

        /// <summary>
        /// Runs the in release mode.
        /// </summary>
        private static void RunInReleaseMode()
        {
            // This catches exceptions from any thread, not only the UI dispatcher, and routes them
            // to the same fatal path as startup errors.
            AppDomain.CurrentDomain.UnhandledException += AppDomainUnhandledException;
            try
            {
                UnityBootstrapper bootstrapper = new Bootstrapper();
                bootstrapper.Run();
            }
            catch (Exception toHandle)
            {
                HandleException(toHandle);
            }
        }

        /// <summary>
        /// Handles the DispatcherUnhandledException event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Threading.DispatcherUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Dispatcher errors are reported and logged, then marked handled, so the application
            // keeps running.
            TaskDialog.Show(

                  RendaLin.Properties.Resources.FatalErrorTitle
                  , RendaLin.Properties.Resources.FatalError
                  , RendaLin.Properties.Resources.FatalErrorComment
                  , e.Exception.Message + Environment.NewLine + e.Exception.StackTrace
                  , RendaLin.Properties.Resources.FatalErrorFooter
                  , TaskDialogButton.OK
                  , TaskDialogResult.OK
                  , TaskDialogIcon.Error
                  , TaskDialogIcon.Shield);

            LogEntry logEntry = new LogEntry();
            // The operating-system details are stored as an extended property, so they are written
            // with every critical entry.
            logEntry.ExtendedProperties = new Dictionary<string, object>() { { "OperatingSystem", Zennevia.OperatingSystem.Infos } };
            logEntry.Message = e.Exception.Message + Environment.NewLine + e.Exception.StackTrace;
            logEntry.Severity = System.Diagnostics.TraceEventType.Critical;
            Logger.Write(logEntry);

            // Setting this to true stops WPF from ending the process after the dialog closes.
            e.Handled = true;

            return;


        }

        /// <summary>
        /// Appdomains the unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        static void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, and then this passes null, which is
            // ignored.
            HandleException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        static void HandleException(Exception ex)
        {
            if (null == ex) return;

            // The policy name must match a configured exception-handling policy.
            ExceptionPolicy.HandleException(ex, "Logging Policy");

            MessageBox.Show(RendaLin.Properties.Resources.UnhandledException);

            // This exits with code 1 right after the message is closed, so no further shutdown
            // handlers run.
            System.Environment.Exit(1);
        }

        #endregion
    }
}
