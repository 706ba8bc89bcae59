/*
 * Sequential layout with 4-byte packing mirrors the native struct, so field order and widths must
 * not change.
 */
using System;
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct _DOCHOSTUIINFO
    {
        public uint cbSize;
        public uint dwFlags;
        public uint dwDoubleClick;
        public IntPtr pchHostCss;
        public IntPtr pchHostNS;
    }
}
