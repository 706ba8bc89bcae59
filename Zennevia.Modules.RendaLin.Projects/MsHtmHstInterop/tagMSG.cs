/*
 * Native message record passed by ref to TranslateAccelerator, with fields laid out in declared
 * order.
 */
using System;
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagMSG
    {
        public IntPtr hwnd;
        public uint message;
        public uint wParam;
        public int lParam;
        public uint time;
        public tagPOINT pt;
    }
}
