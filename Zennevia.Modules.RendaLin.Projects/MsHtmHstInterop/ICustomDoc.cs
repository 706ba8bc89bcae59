/*
 * COM interop declaration through which a host installs its own IDocHostUIHandler on a document by
 * calling SetUIHandler.
 */
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    [ComImport]
    [Guid("3050F3F0-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ICustomDoc
    {
        void SetUIHandler([MarshalAs(UnmanagedType.Interface),
            In] IDocHostUIHandler pUIHandler);
    }
}
