using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Named by the interop signatures only; no member is called through it.
    /// </summary>
    [ComImport]
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLFramesCollection2
    {
    }
}
