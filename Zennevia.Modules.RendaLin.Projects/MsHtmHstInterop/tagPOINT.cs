/*
 * Native x/y point, used on its own and embedded in tagMSG.
 */
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }
}
