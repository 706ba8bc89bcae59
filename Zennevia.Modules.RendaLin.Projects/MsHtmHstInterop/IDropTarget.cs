using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    /// <summary>
    /// Named by the interop signatures only; no member is called through it.
    /// </summary>
    [ComImport]
    [Guid("00000122-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDropTarget
    {
    }
}
