using System;
using System.Windows;

namespace Zennevia.Splash
{
    /// <summary>
    /// Holds the splash window of the program while it starts.
    /// </summary>
    public static class Splasher
    {
        private static bool _isClosed;

        /// <summary>
        /// Gets or sets the splash window.
        /// </summary>
        public static Window Splash { get; set; }

        /// <summary>
        /// Shows the splash window, if any.
        /// </summary>
        public static void ShowSplash()
        {
            if (Splash != null)
            {
                _isClosed = false;
                Splash.Closed += Splash_Closed;
                Splash.Show();
            }
        }

        /// <summary>
        /// Closes the splash window; does nothing when there is none or it is already closed.
        /// </summary>
        public static void CloseSplash()
        {
            if (Splash != null && !_isClosed)
            {
                Splash.Close();
            }
        }

        private static void Splash_Closed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= Splash_Closed;
            _isClosed = true;
        }
    }
}
