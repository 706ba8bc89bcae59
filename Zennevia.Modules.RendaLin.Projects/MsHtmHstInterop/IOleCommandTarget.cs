using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    /// <summary>
    /// Named by the interop signatures only; no member is called through it.
    /// </summary>
    [ComImport]
    [Guid("B722BCCB-4E68-101B-A2BC-00AA00404770")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleCommandTarget
    {
    }
}
