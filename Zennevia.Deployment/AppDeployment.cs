/*
 * Checks for and applies ClickOnce updates in the background, and also resolves a per-application
 * data folder and parses "/name:value" startup arguments. CheckUpdates runs Worker_DoWork on a
 * BackgroundWorker, which turns the deployment's update check into an UpdateResult.
 * Worker_RunWorkerCompleted then picks a dialog or starts the update from that status. When an
 * update is started, CurrentDeployment_UpdateCompleted reports the outcome and offers a restart.
 * The static _uiInteraction flag is shared by these steps, so CheckUpdatesNoUIInteraction can
 * silence one check's dialogs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Deployment.Application;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using Zennevia.Deployment.Properties;

namespace Zennevia.Deployment
{
    public class AppDeployment
    {
        /// <summary>
        /// Read only by Worker_RunWorkerCompleted; cleared by CheckUpdatesNoUIInteraction and
        /// restored to true after each completed check.
        /// </summary>
        private static bool _uiInteraction = true;
        private static string _applicationDataFolder;
        /// <summary>
        /// Created once on the first CheckUpdates call and reused, so the event handlers below are
        /// attached only one time.
        /// </summary>
        private static BackgroundWorker _worker;
        /// <summary>
        /// Resolved on first access and cached for the process: the ClickOnce data directory when
        /// network deployed, otherwise the folder holding the executing assembly. The folder is
        /// created if it does not exist yet.
        /// </summary>
        public static string ApplicationDataFolder
        {
            get
            {
                if (_applicationDataFolder == null)
                {
                    if (ApplicationDeployment.IsNetworkDeployed)
                    {
                        _applicationDataFolder = ApplicationDeployment.CurrentDeployment.DataDirectory;
                    }
                    else
                    {
                        _applicationDataFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    }

                    if (!Directory.Exists(_applicationDataFolder))
                        Directory.CreateDirectory(_applicationDataFolder);
                }

                return _applicationDataFolder;
            }
        }

        /// <summary>
        /// Extracts startup arguments.
        /// </summary>
        /// <param name="args">Startup arguments.</param>
        /// <returns>Returns Hashtable storing the parsed arguments where key is the argument name and value its value.</returns>
        public static Hashtable ParseCommandLineArguments(string[] args)
        {
            // Stays null when args is null, so callers get null rather than an empty table in that
            // case.
            Hashtable commandLineArgs = null;
            if (args != null)
            {
                commandLineArgs = new Hashtable();
                if (args.Length > 0)
                {
                    // Define the expected command line argument syntax.
                    string patternStr = @"(?<argname>/\w+):(?<argvalue>.*)";
                    // The pattern is not anchored, so a leading prefix is skipped. "/mode:fast"
                    // stores key "/mode" (slash kept) with value "fast". "/a:b:c" stores "/a" with
                    // "b:c" because \w stops at the first colon. A repeated name keeps the last
                    // value.
                    Regex reg = new Regex(patternStr);

                    // Verify all arguments match the expected syntax and store them into Hashtable.
                    foreach (var arg in args)
                    {
                        var m = reg.Match(arg);
                        if (!m.Success)
                        {
                            // One malformed argument fails the whole call; the table built so far
                            // is not returned.
                            throw new ArgumentException(
                                "The command line arguments are improperly formed. Use /argname:argvalue.");
                        }
                        commandLineArgs[m.Groups["argname"].Value] = m.Groups["argvalue"].Value;
                    }
                }
            }
            return commandLineArgs;
        }

        /// <summary>
        /// NotDeployedViaClickOnce and the three exception statuses mirror the catch blocks in
        /// Worker_DoWork; Restart and UpdateFailed are not set there. UpdateFailed stands for an
        /// exception DoWork does not catch, in Worker_RunWorkerCompleted.
        /// </summary>
        internal enum UpdateStatuses
        {
            NoUpdateAvailable,
            UpdateAvailable,
            UpdateRequired,
            UpdateFailed,
            NotDeployedViaClickOnce,
            DeploymentDownloadException,
            InvalidDeploymentException,
            InvalidOperationException,

            Restart
        }

        /// <summary>
        /// Exception is set only for the three caught check exceptions and for UpdateFailed; other
        /// statuses leave it null.
        /// </summary>
        internal class UpdateResult
        {
            internal UpdateStatuses Status { get; set; }
            internal Exception Exception { get; set; }
        }
        /// <summary>
        /// Starts with an empty handler, so the event always has a target even when no one has
        /// subscribed.
        /// </summary>
        public static event EventHandler BeforeRestart = (x, y) => { };
        public static void CheckUpdates()
        {
            if (_worker == null)
            {
                _worker = new BackgroundWorker();
                _worker.DoWork += Worker_DoWork;
                _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
                if (ApplicationDeployment.IsNetworkDeployed)
                {
                    // Subscribed only when the worker is first created, so update completions are
                    // handled once each. When the app is not network deployed, no handler is
                    // attached.
                    ApplicationDeployment.CurrentDeployment.UpdateCompleted += CurrentDeployment_UpdateCompleted;
                }
            }
            // A call made while a check is still running is ignored; that check's completion
            // handles both requests.
            if (!_worker.IsBusy)
                _worker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs after an UpdateAsync call started in Worker_RunWorkerCompleted. On error it shows
        /// the failure and stops. Otherwise it asks whether to restart now.
        /// </summary>
        private static void CurrentDeployment_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.UpdateProblem, null, e.Error.Message, null,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Error, Wpf.Controls.TaskDialogIcon.None);             return;
            }
            var result = Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Resources.UpdateSucceed,
 Resources.UpdateSucceedQuestion, null, null, null,
 Wpf.Controls.TaskDialogButton.YesNo, Wpf.Controls.TaskDialogResult.Yes, Wpf.Controls.TaskDialogIcon.Question, Wpf.Controls.TaskDialogIcon.None);
            // Raised after the question is answered, so handlers run whether the user chose Yes or
            // No.
            if (BeforeRestart != null) BeforeRestart(sender, new EventArgs());
            if (result == Wpf.Controls.TaskDialogResult.Yes)
            {
                Windows.Application.Restart();
            }
        }
        /// <summary>
        /// If a check is already running, this still clears the flag, so that running check
        /// finishes without dialogs.
        /// </summary>
        public static void CheckUpdatesNoUIInteraction()
        {
            // The flag holds for this check only: Worker_RunWorkerCompleted sets it back to true,
            // so a later CheckUpdates call shows its dialogs again.
            _uiInteraction = false;
            CheckUpdates();
        }
        /// <summary>
        /// When CheckUpdates is called from the WPF UI thread, BackgroundWorker raises this on that
        /// thread, which the dialogs and UpdateAsync calls rely on.
        /// </summary>
        static void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Worker_DoWork always sets a result on normal completion; if it threw, e.Result would
            // rethrow that exception here, so its error is reported as a failed update instead.
            var resultat = e.Error == null ? e.Result as UpdateResult : new UpdateResult { Status = UpdateStatuses.UpdateFailed, Exception = e.Error };
            // Null for results with no exception, so the dialogs then show no detail text.
            string message = resultat.Exception == null ? null : resultat.Exception.Message;
            if (_uiInteraction)
            {
                string noUpdateAvailable = string.Format("{0}{1}{2} {3}", Resources.NoUpdateAvailable, Environment.NewLine, Windows.Application.Name, Windows.Application.Version);

                switch (resultat.Status)
                {
                    case UpdateStatuses.NoUpdateAvailable:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 noUpdateAvailable, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Information, Wpf.Controls.TaskDialogIcon.None);
                        break;
                    case UpdateStatuses.NotDeployedViaClickOnce:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.NotDeployedViaClickOnce, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Information, Wpf.Controls.TaskDialogIcon.None);
                        break;
                    case UpdateStatuses.DeploymentDownloadException:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
Windows.Application.VersionedName,
Resources.ClickOnceProblemDownload, null, null, message,
Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Information, Wpf.Controls.TaskDialogIcon.None);
                        break;
                    case UpdateStatuses.InvalidDeploymentException:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.ClickOnceProblem, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Information, Wpf.Controls.TaskDialogIcon.None);
                        break;
                    // Reuses the not-deployed text, with the exception message as detail.
                    case UpdateStatuses.InvalidOperationException:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.NotDeployedViaClickOnce, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Information, Wpf.Controls.TaskDialogIcon.None);
                        break;
                    // A required update starts without asking. Its outcome arrives later in
                    // CurrentDeployment_UpdateCompleted; only a synchronous throw is caught here.
                    // The dialog's detail is empty because an UpdateRequired result carries no
                    // exception.
                    case UpdateStatuses.UpdateRequired:
                        try
                        {
                            ApplicationDeployment.CurrentDeployment.UpdateAsync();
                        }
                        catch (Exception)
                        {
                            Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.UpdateProblem, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Error, Wpf.Controls.TaskDialogIcon.None);
                        }
                        break;
                    case UpdateStatuses.UpdateAvailable:
                        {
                            var response =
 Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Resources.UpdateAvailable,
 Resources.UpdateAvailableQuestion, null, null, null,
 Wpf.Controls.TaskDialogButton.OkCancel, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Warning, Wpf.Controls.TaskDialogIcon.None);
                            // Cancel or closing the dialog leaves the app on its current version
                            // until the next check.
                            if (response == Wpf.Controls.TaskDialogResult.Ok)
                                try
                                {
                                    ApplicationDeployment.CurrentDeployment.UpdateAsync();
                                }
                                catch (Exception)
                                {
                                    Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.UpdateProblem, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Error, Wpf.Controls.TaskDialogIcon.None);
                                }
                        }
                        break;
                    // Reached by UpdateFailed, built from e.Error above, and by Restart, which no
                    // code here produces.
                    default:
                        Zennevia.Wpf.Controls.TaskDialog.Show(Application.Current.MainWindow,
 Windows.Application.VersionedName,
 Resources.UpdateProblem, null, null, message,
 Wpf.Controls.TaskDialogButton.Ok, Wpf.Controls.TaskDialogResult.Ok, Wpf.Controls.TaskDialogIcon.Error, Wpf.Controls.TaskDialogIcon.None);
                        break;
                }
            }
            // Restored after every completed check, including ones that showed dialogs, so
            // suppression never outlasts one check.
            _uiInteraction = true;
        }

        /// <summary>
        /// Runs on the worker thread and shows no UI. Each handled path sets e.Result before
        /// returning. Any exception other than the three caught ones escapes to e.Error and becomes
        /// UpdateFailed.
        /// </summary>
        static void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            UpdateCheckInfo info = null;

            if (!ApplicationDeployment.IsNetworkDeployed)
            {
                // Checked first because CurrentDeployment is only available when the app was
                // deployed through ClickOnce.
                e.Result = new UpdateResult { Status = UpdateStatuses.NotDeployedViaClickOnce };
                return;
            }

            ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;

            try
            {
                info = ad.CheckForDetailedUpdate();
            }
            catch (DeploymentDownloadException dde)
            {
                e.Result = new UpdateResult { Status = UpdateStatuses.DeploymentDownloadException, Exception = dde };
                return;
            }
            catch (InvalidDeploymentException ide)
            {
                e.Result = new UpdateResult { Status = UpdateStatuses.InvalidDeploymentException, Exception = ide };
                return;
            }
            catch (InvalidOperationException ioe)
            {
                e.Result = new UpdateResult { Status = UpdateStatuses.InvalidOperationException, Exception = ioe };
                return;
            }

            // Each catch above returns, so info is non-null here. A required update is only
            // reported when an update is available.
            if (info.UpdateAvailable)
            {
                if (info.IsUpdateRequired)
                {
                    e.Result = new UpdateResult { Status = UpdateStatuses.UpdateRequired };
                }
                else
                {
                    e.Result = new UpdateResult { Status = UpdateStatuses.UpdateAvailable };
                }
            }
            else
            {
                e.Result = new UpdateResult { Status = UpdateStatuses.NoUpdateAvailable };
            }
        }
    }
}
