/*
 * Opens the file with MCI under a fresh alias, asks for its length in milliseconds, closes it, and
 * parses the text reply; a file that cannot be opened or a reply that is not a number gives 0.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zennevia.Audio
{
    /// <summary>
    /// Reads sound file details through the Windows multimedia (MCI) interface.
    /// </summary>
    public static class SoundInfo
    {
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(string command, StringBuilder returnValue, int returnLength, IntPtr callback);

        /// <summary>
        /// Length of the sound file in milliseconds; 0 when MCI cannot open it.
        /// </summary>
        public static ulong GetSoundLength(string path)
        {
            // A new GUID per call gives each opened device its own alias, so calls never share one
            // MCI device name.
            string alias = "sound" + Guid.NewGuid().ToString("N");
            StringBuilder length = new StringBuilder(128);

            if (mciSendString(String.Format("open \"{0}\" type mpegvideo alias {1}", path, alias), null, 0, IntPtr.Zero) != 0)
                return 0;

            try
            {
                mciSendString(String.Format("set {0} time format milliseconds", alias), null, 0, IntPtr.Zero);
                // An empty or non-numeric reply fails TryParse below and gives 0.
                mciSendString(String.Format("status {0} length", alias), length, length.Capacity, IntPtr.Zero);
            }
            finally
            {
                // Sits in finally, so the device opened above is closed even when a command
                // throws.
                mciSendString(String.Format("close {0}", alias), null, 0, IntPtr.Zero);
            }

            ulong result;
            return UInt64.TryParse(length.ToString(), out result) ? result : 0;
        }
    }
}
