// Stand-in for Enterprise Library Logging (Microsoft.Practices.EnterpriseLibrary.Logging): Logger.Write and
// LogEntry. Works itself: each entry becomes one line written to System.Diagnostics.Trace and, when appSettings
// "logFile" names a file (environment variables expanded), appended to that file. Writing never throws.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    /// <summary>
    /// One log message with its categories, priority, severity and extra values.
    /// </summary>
    public class LogEntry
    {
        public LogEntry()
        {
            Message = string.Empty;
            Categories = new List<string>();
            Priority = -1;
            Severity = TraceEventType.Information;
            ExtendedProperties = new Dictionary<string, object>();
        }

        public string Message { get; set; }

        public ICollection<string> Categories { get; set; }

        public int Priority { get; set; }

        public TraceEventType Severity { get; set; }

        public IDictionary<string, object> ExtendedProperties { get; set; }
    }

    public static class Logger
    {
        private static readonly object _fileLock = new object();

        /// <summary>
        /// Writes the message in the "General" category, with the default priority.
        /// </summary>
        public static void Write(object message)
        {
            Write(message, "General", -1);
        }

        public static void Write(object message, string category, int priority)
        {
            LogEntry log = new LogEntry { Message = message == null ? string.Empty : message.ToString(), Priority = priority };
            log.Categories.Add(category);
            Write(log);
        }

        public static void Write(LogEntry log)
        {
            try
            {
                StringBuilder line = new StringBuilder();
                line.AppendFormat(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1} [{2}] ({3}) {4}",
                    DateTime.Now, log.Severity, string.Join(", ", log.Categories), log.Priority, log.Message);
                if (log.ExtendedProperties != null)
                {
                    foreach (KeyValuePair<string, object> property in log.ExtendedProperties)
                    {
                        line.AppendFormat(CultureInfo.InvariantCulture, " {0}={1}", property.Key, property.Value);
                    }
                }

                Trace.WriteLine(line.ToString());

                string logFile = ConfigurationManager.AppSettings["logFile"];
                if (!string.IsNullOrEmpty(logFile))
                {
                    lock (_fileLock)
                    {
                        // Opened shared, so the file can be read or attached while the program runs.
                        using (FileStream stream = new FileStream(Environment.ExpandEnvironmentVariables(logFile), FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            writer.WriteLine(line.ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Logging never fails the caller.
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    // The code only imports this namespace. Plain.
    internal static class NamespaceMarker
    {
    }
}
