using System;
using System.IO;

namespace Zennevia.Activation
{
    /// <summary>
    /// Where earlier versions kept their activation files (under a "CRYPTOM" folder).
    /// </summary>
    internal static class StockingApplicationsDataDirectoryHelper
    {
        /// <summary>
        /// The company folder in the machine-wide application data.
        /// </summary>
        public static string ApplicationDirectory
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zennevia"); }
        }
    }
}
