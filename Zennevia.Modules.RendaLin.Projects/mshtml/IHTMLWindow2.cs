/*
 * Dispatch declaration of a document's window, used to reach the current event object through
 * @event; the @ lets the C# keyword serve as a member name.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("item")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        IHTMLEventObj @event {
            [DispId(1152)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
