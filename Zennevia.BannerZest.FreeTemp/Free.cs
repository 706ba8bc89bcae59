/*
 * Starts this class's own executable as a separate hidden-window process and returns without
 * waiting for it.
 */
using System.Diagnostics;

namespace Zennevia.BannerZest.FreeTemp
{
    public static class Free
    {
        public static void Start()
        {
            ProcessStartInfo p = new ProcessStartInfo();
            p.FileName = typeof(Free).Assembly.Location;
            p.WindowStyle = ProcessWindowStyle.Hidden;
            Process.Start(p);
        }
    }
}
