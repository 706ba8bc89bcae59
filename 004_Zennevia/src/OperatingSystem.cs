using System;

namespace Zennevia
{
    /// <summary>
    /// The Windows version the program runs on.
    /// </summary>
    public static class OperatingSystem
    {
        /// <summary>
        /// Short name of the Windows version: "XP", "Vista", "7", "8", "8.1", "10"; for another
        /// system, its full version text.
        /// </summary>
        public static string Name
        {
            get
            {
                System.OperatingSystem os = Environment.OSVersion;
                Version version = os.Version;

                if (os.Platform == PlatformID.Win32NT)
                {
                    if (version.Major == 5 && version.Minor >= 1)
                        return "XP";
                    if (version.Major == 6)
                    {
                        switch (version.Minor)
                        {
                            case 0:
                                return "Vista";
                            case 1:
                                return "7";
                            case 2:
                                return "8";
                            case 3:
                                return "8.1";
                        }
                    }
                    if (version.Major == 10)
                        return "10";
                }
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
