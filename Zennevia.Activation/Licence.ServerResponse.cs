/*
 * Turns the activation server's answer into a status with ActivationReply.ParseReply. On success
 * it saves the activation, then builds a task dialog from resource texts chosen by the status and
 * tells listeners the outcome. Saving and the dialog share one try block that only logs failures.
 * The event is raised after that block, so listeners such as RegisterWindow still learn the status
 * when saving or the dialog fails.
 */
using System;
using Zennevia.Net;
using Zennevia.Wpf.Controls;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Zennevia.Activation
{
    public partial class Licence
    {
        /// <summary>
        /// Runs on the UI thread once the activation server has answered: shows the dialog of the
        /// status, saves the activation when it succeeded and raises ActivationProcessed.
        /// </summary>
        private static void AfterResponse(HttpResponseCompleteEventArgs e)
        {
            ActivationEnum status = ActivationReply.ParseReply(e.Response, e.Error);
            try
            {
                if (status == ActivationEnum.Succeed)
                {
                    // The e-mail and code come from Licence's static members, and
                    // SerialRegistration is set for every successful answer. If saving throws, the
                    // dialog is skipped but the event still reports Succeed.
                    ActivationDetails details = new ActivationDetails();
                    details.Email = Email;
                    details.ActivationCode = _activationCode;
                    details.SerialRegistration = true;
                    SaveActivationDetails(details);
                }

                // Each status has its text under its own name, with "Comment" and "Title"
                // variants; a refused or unreadable answer is reported as a server problem.
                string name = status.ToString();
                // For example, NearActivationLimit maps to ActivationLimit, so the dialog reads
                // ActivationLimitComment, ActivationLimit and ActivationLimitTitle. A status not
                // listed here, such as NeedOldSerial, keeps its own name.
                if (status == ActivationEnum.Error || status == ActivationEnum.Failed)
                    name = "ServerProblem";
                else if (status == ActivationEnum.Succeed)
                    name = "ThankYouRegistering";
                else if (status == ActivationEnum.NearActivationLimit)
                    name = "ActivationLimit";
                else if (status == ActivationEnum.Expired)
                    name = "ActivationKeyExpired";
                else if (status == ActivationEnum.ConfirmEmail)
                    name = "NeedEmailConfirmation";

                TaskDialog td = new TaskDialog();
                td.Content = Zennevia.Activation.Properties.Resources.ResourceManager.GetString(name + "Comment", Zennevia.Activation.Properties.Resources.Culture);
                td.TaskDialogButton = TaskDialogButton.OK;
                td.Header = Zennevia.Activation.Properties.Resources.ResourceManager.GetString(name, Zennevia.Activation.Properties.Resources.Culture);
                // Only Succeed gets the information icon; ConfirmEmail and every other status show
                // the error icon.
                td.HeaderIcon = status == ActivationEnum.Succeed ? TaskDialogIcon.Information : TaskDialogIcon.Error;
                // ResourceManager.GetString returns null for a missing key, so a status without
                // its own Title text gets ActivationTitle formatted with the application name.
                td.TaskDialogWindow.Title = Zennevia.Activation.Properties.Resources.ResourceManager.GetString(name + "Title", Zennevia.Activation.Properties.Resources.Culture)
                    ?? string.Format(Zennevia.Activation.Properties.Resources.ActivationTitle, Windows.Application.Name);
                td.Show();
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Licence.AfterResponse error : {0}{1}{2}", ex.Message, Environment.NewLine, ex.StackTrace));
            }

            RaiseActivationProcessed(status);
        }
    }
}
