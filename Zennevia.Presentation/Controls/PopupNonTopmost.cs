using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Popup that stays above its owner window only, not above the other applications. WPF opens
    /// popups as topmost windows; this one drops the topmost flag once open, and as a window owned
    /// by the program's window it still stays above that window.
    /// </summary>
    public class PopupNonTopmost : Popup
    {
        private static readonly IntPtr HWND_NOTOPMOST = new IntPtr(-2);
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Removes the topmost flag from the popup window.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);

            HwndSource source = Child == null ? null : PresentationSource.FromVisual(Child) as HwndSource;
            if (source != null)
            {
                SetWindowPos(source.Handle, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }
}
