using System;

namespace Zennevia
{
    /// <summary>
    /// The Windows version the program runs on.
    /// </summary>
    public static class OperatingSystem
    {
        /// <summary>
        /// "XP" on Windows XP; for another system, its full version text.
        /// </summary>
        public static string Name
        {
            get
            {
                System.OperatingSystem os = Environment.OSVersion;
                if (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1)
                    return "XP";
                return os.VersionString;
            }
        }

        /// <summary>
        /// Full version text with the bitness, as "Microsoft Windows NT 6.1.7601 Service Pack 1 (64-bit)".
        /// </summary>
        public static string Infos
        {
            get
            {
                return String.Format("{0} ({1})", Environment.OSVersion.VersionString, Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
            }
        }
    }
}
