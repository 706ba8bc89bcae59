/*
 * Dispatch declaration of an HTML event object, reached through IHTMLWindow2.event. type gives the
 * event name as a BSTR, and returnValue is a read-write VARIANT that a handler can set to pass a
 * result back.
 */
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLEventObj
    {
        object returnValue {
            [DispId(1007)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [DispId(1007)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }

        string type {
            [DispId(1013)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
