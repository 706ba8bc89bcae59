using System;
using System.Globalization;
using System.IO;
using System.Windows;

namespace Zennevia.Win32
{
    /// <summary>
    /// Saves and restores the placement of a window between runs, in a file per window type under
    /// the user's local application data.
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// Restores the saved bounds of the window and returns its saved state; with nothing
        /// saved, the window is left as it is and its current state is returned.
        /// </summary>
        /// <param name="window">The window.</param>
        public static WindowState GetPreviousState(Window window)
        {
            string path = GetPlacementPath(window);
            if (!File.Exists(path))
            {
                return window.WindowState;
            }

            string[] values = File.ReadAllText(path).Split(';');
            window.Left = double.Parse(values[0], CultureInfo.InvariantCulture);
            window.Top = double.Parse(values[1], CultureInfo.InvariantCulture);
            window.Width = double.Parse(values[2], CultureInfo.InvariantCulture);
            window.Height = double.Parse(values[3], CultureInfo.InvariantCulture);
            return (WindowState)Enum.Parse(typeof(WindowState), values[4]);
        }

        /// <summary>
        /// Saves the normal bounds and the state of the window; a minimized window is saved as
        /// normal, so it does not start minimized.
        /// </summary>
        /// <param name="window">The window.</param>
        public static void SaveWindowPlacement(Window window)
        {
            Rect bounds = window.RestoreBounds;
            if (bounds.IsEmpty)
            {
                return;
            }

            WindowState state = window.WindowState == WindowState.Minimized ? WindowState.Normal : window.WindowState;
            string path = GetPlacementPath(window);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Format(CultureInfo.InvariantCulture, "{0};{1};{2};{3};{4}", bounds.Left, bounds.Top, bounds.Width, bounds.Height, state));
        }

        private static string GetPlacementPath(Window window)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zennevia", Zennevia.Windows.Application.Name, window.GetType().Name + ".placement");
        }
    }
}
