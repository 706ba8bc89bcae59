// Stand-in for Enterprise Library Exception Handling (Microsoft.Practices.EnterpriseLibrary.ExceptionHandling):
// ExceptionPolicy.HandleException. Works itself: the exception is logged through Logger; appSettings
// "exceptionPolicy:<policy name>" holds the post-handling action, and only "NotifyRethrow" asks the caller to
// rethrow. "Logging Policy" needs no setting (no rethrow); any other policy must be configured.
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;

using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
    public static class ExceptionPolicy
    {
        /// <summary>
        /// Handles the exception by the named policy; true means the caller should rethrow it.
        /// </summary>
        public static bool HandleException(Exception exceptionToHandle, string policyName)
        {
            string postHandlingAction = ConfigurationManager.AppSettings["exceptionPolicy:" + policyName];
            if (postHandlingAction == null && policyName != "Logging Policy")
                throw new ConfigurationErrorsException(string.Format(CultureInfo.CurrentCulture, "No exceptionPolicy:{0} setting in appSettings, so this exception was not handled.", policyName));

            LogEntry log = new LogEntry { Message = exceptionToHandle.ToString(), Severity = TraceEventType.Error };
            log.Categories.Add(policyName);
            Logger.Write(log);

            return postHandlingAction == "NotifyRethrow";
        }
    }
}
