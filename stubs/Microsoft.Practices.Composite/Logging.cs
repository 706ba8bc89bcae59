// Stand-in for Prism 2 (Microsoft.Practices.Composite.Logging): ILoggerFacade, Category, Priority, and the
// bootstrapper's default logger. Works itself (the default logger writes one line per entry to the console).
using System;
using System.Globalization;

namespace Microsoft.Practices.Composite.Logging
{
    public enum Category
    {
        Debug,
        Exception
    }

    public enum Priority
    {
        High,
        Low
    }

    /// <summary>
    /// Receives the log entries of the bootstrapper and the module manager.
    /// </summary>
    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>
    /// Default logger of the bootstrapper.
    /// </summary>
    internal class ConsoleLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} {1} ({2}) {3}",
                DateTime.Now, category, priority, message));
        }
    }
}
