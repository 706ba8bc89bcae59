/*
 * Dispatch declaration of an HTML document that declares only bgColor, a VARIANT, and
 * parentWindow. Calls are resolved through IDispatch by DispId, so each DispId must match the
 * document's dispatch IDs, while member order here does not matter.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        object bgColor {
            [DispId(-501)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(-501)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        IHTMLWindow2 parentWindow {
            [DispId(1034)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
