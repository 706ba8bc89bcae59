using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Named by the interop signatures only; no member is called through it.
    /// </summary>
    [ComImport]
    [Guid("626FC520-A41E-11CF-A731-00A0C9082637")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument
    {
    }
}
