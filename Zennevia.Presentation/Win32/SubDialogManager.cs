using System;
using System.Windows;
using System.Windows.Interop;

namespace Zennevia.Win32
{
    /// <summary>
    /// While alive, reports each modal dialog opened over the owner window, by its handle. A modal
    /// dialog's message loop sends WM_ENTERIDLE to its owner with the dialog handle.
    /// </summary>
    public class SubDialogManager : IDisposable
    {
        private const int WM_ENTERIDLE = 0x0121;
        private const int MSGF_DIALOGBOX = 0;

        private readonly HwndSource _ownerSource;
        private readonly HwndSourceHook _hook;
        private readonly Action<IntPtr> _dialogOpened;
        private IntPtr _lastDialog = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubDialogManager"/> class.
        /// </summary>
        /// <param name="owner">The owner window.</param>
        /// <param name="dialogOpened">Called with the handle of each dialog opened over the owner.</param>
        public SubDialogManager(Window owner, Action<IntPtr> dialogOpened)
        {
            _dialogOpened = dialogOpened;
            _hook = new HwndSourceHook(WndProc);
            _ownerSource = HwndSource.FromHwnd(new WindowInteropHelper(owner).Handle);
            _ownerSource.AddHook(_hook);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The message repeats while the dialog is idle, so each dialog is reported once.
            if (msg == WM_ENTERIDLE && wParam.ToInt32() == MSGF_DIALOGBOX && lParam != _lastDialog)
            {
                _lastDialog = lParam;
                _dialogOpened(lParam);
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Stops reporting.
        /// </summary>
        public void Dispose()
        {
            _ownerSource.RemoveHook(_hook);
        }
    }
}
