// Stand-in for Prism 2 (Microsoft.Practices.Composite.Logging): ILoggerFacade, Category, Priority, and the
// bootstrapper's default logger. Works itself (the default logger writes one line per entry to the console).
using System;
using System.Globalization;

namespace Microsoft.Practices.Composite.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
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
    internal class TextLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{1}: {2}. Priority: {3}. Timestamp:{0:u}.",
                DateTime.Now, category.ToString().ToUpper(CultureInfo.InvariantCulture), message, priority));
        }
    }
}
