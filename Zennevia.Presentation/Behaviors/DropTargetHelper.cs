using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Zennevia.Wpf.Behaviors
{
    /// <summary>
    /// Shows the shell's drag image over a WPF drop target, through the shell's IDropTargetHelper.
    /// </summary>
    public static class DropTargetHelper
    {
        private static readonly IDropTargetHelper s_instance = (IDropTargetHelper)new DragDropHelper();

        /// <summary>
        /// The window given to DragEnter; later points are relative to it.
        /// </summary>
        private static Window s_window;

        /// <summary>
        /// Shows the drag image as the drag enters the target.
        /// </summary>
        /// <param name="window">The window of the target.</param>
        /// <param name="data">The dragged data.</param>
        /// <param name="cursorOffset">The cursor position relative to the window.</param>
        /// <param name="effect">The drop effect.</param>
        public static void DragEnter(Window window, IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            s_window = window;
            Win32Point point = ToScreen(cursorOffset);
            s_instance.DragEnter(new WindowInteropHelper(window).Handle, (System.Runtime.InteropServices.ComTypes.IDataObject)data, ref point, (int)effect);
        }

        /// <summary>
        /// Moves the drag image.
        /// </summary>
        /// <param name="cursorOffset">The cursor position relative to the window.</param>
        /// <param name="effect">The drop effect.</param>
        public static void DragOver(Point cursorOffset, DragDropEffects effect)
        {
            Win32Point point = ToScreen(cursorOffset);
            s_instance.DragOver(ref point, (int)effect);
        }

        /// <summary>
        /// Removes the drag image on the drop.
        /// </summary>
        /// <param name="data">The dropped data.</param>
        /// <param name="cursorOffset">The cursor position relative to the window.</param>
        /// <param name="effect">The drop effect.</param>
        public static void Drop(IDataObject data, Point cursorOffset, DragDropEffects effect)
        {
            Win32Point point = ToScreen(cursorOffset);
            s_instance.Drop((System.Runtime.InteropServices.ComTypes.IDataObject)data, ref point, (int)effect);
        }

        private static Win32Point ToScreen(Point cursorOffset)
        {
            Point screen = s_window.PointToScreen(cursorOffset);
            return new Win32Point { x = (int)screen.X, y = (int)screen.Y };
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public int x;
            public int y;
        }

        [ComImport]
        [Guid("4657278A-411B-11D2-839A-00C04FD918D0")]
        private class DragDropHelper
        {
        }

        [ComImport]
        [Guid("4657278B-411B-11D2-839A-00C04FD918D0")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IDropTargetHelper
        {
            void DragEnter(IntPtr hwndTarget, System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ref Win32Point pt, int effect);
            void DragLeave();
            void DragOver(ref Win32Point pt, int effect);
            void Drop(System.Runtime.InteropServices.ComTypes.IDataObject dataObject, ref Win32Point pt, int effect);
            void Show(bool show);
        }
    }
}
