/*
 * Managed declaration of a COM interface that a host implements to control how an embedded HTML
 * document handles context menus, UI, accelerators, drop targets, the external object, URLs and
 * data objects. It is handed to the document through ICustomDoc.SetUIHandler. Because it is
 * declared InterfaceIsIUnknown, calls go through the vtable, so members must keep this exact order
 * and these signatures; inserting, removing or reordering one shifts every later slot.
 */
using System;
using System.Runtime.InteropServices;

namespace MsHtmHstInterop
{
    [ComImport]
    [Guid("BD3F23C0-D43E-11CF-893B-00AA00BDCE1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDocHostUIHandler
    {
        /// <summary>
        /// dwID says which kind of menu was requested and ppt says where.
        /// </summary>
        void ShowContextMenu([In] uint dwID,
            [In] ref tagPOINT ppt,
            [In] [MarshalAs(UnmanagedType.IUnknown)] object pcmdtReserved,
            [In] [MarshalAs(UnmanagedType.IDispatch)] object pdispReserved);

        /// <summary>
        /// Passed by ref so the implementer fills in the caller's _DOCHOSTUIINFO in place.
        /// </summary>
        void GetHostInfo([In, Out] ref _DOCHOSTUIINFO pInfo);

        void ShowUI([In] [MarshalAs(UnmanagedType.U4)] uint dwID,
            [In] [MarshalAs(UnmanagedType.Interface)] IOleInPlaceActiveObject pActiveObject,
            [In] [MarshalAs(UnmanagedType.Interface)] IOleCommandTarget pCommandTarget,
            [In] [MarshalAs(UnmanagedType.Interface)] IOleInPlaceFrame pFrame,
            [In] [MarshalAs(UnmanagedType.Interface)] IOleInPlaceUIWindow pDoc);

        void HideUI();
        void UpdateUI();
        void EnableModeless([In] int fEnable);

        void OnDocWindowActivate([In] int fActivate);
        void OnFrameWindowActivate([In] int fActivate);

        void ResizeBorder([In] ref tagRECT prcBorder,
            [In] [MarshalAs(UnmanagedType.Interface)] IOleInPlaceUIWindow pUIWindow,
            [In] int fRameWindow);

        void TranslateAccelerator([In] ref tagMSG lpmsg,
            [In] ref Guid pguidCmdGroup,
            [In] uint nCmdID);

        void GetOptionKeyPath([MarshalAs(UnmanagedType.LPWStr)] out string pchKey,
            [In] uint dw);

        void GetDropTarget([In] [MarshalAs(UnmanagedType.Interface)] IDropTarget pDropTarget,
            [MarshalAs(UnmanagedType.Interface)] out IDropTarget ppDropTarget);

        /// <summary>
        /// Returns through ppDispatch the object that scripts in the document reach as
        /// window.external.
        /// </summary>
        void GetExternal([MarshalAs(UnmanagedType.IDispatch)] out object ppDispatch);

        void TranslateUrl([In] [MarshalAs(UnmanagedType.U4)] uint dwTranslate,
            [In] ref ushort pchURLIn,
            [Out] IntPtr ppchURLOut);

        void FilterDataObject([In] [MarshalAs(UnmanagedType.Interface)] IDataObject pDO,
            [MarshalAs(UnmanagedType.Interface)] out IDataObject ppDORet);
    }
}
