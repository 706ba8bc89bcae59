using System;

namespace Zennevia.Interop
{
    /// <summary>
    /// Wraps a window handle, such as a WPF window's, as a Windows Forms dialog owner.
    /// </summary>
    public class Win32Window : System.Windows.Forms.IWin32Window
    {
        private readonly IntPtr _handle;

        /// <summary>
        /// Initializes a new instance of the <see cref="Win32Window"/> class.
        /// </summary>
        /// <param name="handle">The window handle.</param>
        public Win32Window(IntPtr handle)
        {
            _handle = handle;
        }

        /// <summary>
        /// Gets the window handle.
        /// </summary>
        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
}
