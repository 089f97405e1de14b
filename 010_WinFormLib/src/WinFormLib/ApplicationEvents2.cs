/*
 * Declares, for COM interop, the dispatch interface through which Word's Application object
 * reports events: startup, quit, document change, open, close, print, save and new document, and
 * window activation, selection and mouse clicks. Word calls these members by dispatch ID and
 * passes its own Document, Window and Selection objects as arguments.
 */
namespace WinFormLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Microsoft.Office.Interop.Word;


    /// <summary>
    /// ComImport with a fixed Guid makes this a description of an existing COM interface, not a new
    /// one, and InterfaceIsIDispatch means calls arrive through IDispatch, so the Guid must stay
    /// unchanged.
    /// </summary>
    [
        ComImport,
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
        TypeLibType((short)0x1010),
        Guid("000209FE-0000-0000-C000-000000000046")
    ]
    public interface ApplicationEvents2
    {
        /// <summary>
        /// Each DispId is the number the caller dispatches on, so it must match the event's number
        /// in Word's interface; renumbering a member would route that event to the wrong method or
        /// to none.
        /// </summary>
        [DispId(1)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [TypeLibFunc((short)65)]
        void Startup();

        /// <summary>
        /// InternalCall with MethodCodeType.Runtime means there is no managed body here;
        /// PreserveSig keeps each signature as declared instead of rewriting it around an HRESULT.
        /// </summary>
        [DispId(2)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Quit();

        [DispId(3)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DocumentChange();

        [DispId(4)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DocumentOpen(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc);

        /// <summary>
        /// Cancel is passed by ref so the handler's value is written back to Word when the call
        /// returns.
        /// </summary>
        [DispId(6)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DocumentBeforeClose(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc, [In] ref bool Cancel);

        [DispId(7)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DocumentBeforePrint(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc, [In] ref bool Cancel);

        /// <summary>
        /// Both SaveAsUI and Cancel are by-ref flags the handler may change before returning.
        /// </summary>
        [DispId(8)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void DocumentBeforeSave(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc, [In] ref bool SaveAsUI, [In] ref bool Cancel);

        [DispId(9)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NewDocument(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc);

        /// <summary>
        /// Window events receive both the document and the window it is shown in.
        /// </summary>
        [DispId(10)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WindowActivate(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc,
            [In, MarshalAs(UnmanagedType.Interface)] Window Wn);

        [DispId(11)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WindowDeactivate(
            [In, MarshalAs(UnmanagedType.Interface)] Document Doc,
            [In, MarshalAs(UnmanagedType.Interface)] Window Wn);

        [DispId(12)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WindowSelectionChange(
            [In, MarshalAs(UnmanagedType.Interface)] Selection Sel);

        /// <summary>
        /// Click events receive the current Selection plus a by-ref Cancel flag.
        /// </summary>
        [DispId(13)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WindowBeforeRightClick(
            [In, MarshalAs(UnmanagedType.Interface)] Selection Sel, [In] ref bool Cancel);

        [DispId(14)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void WindowBeforeDoubleClick(
            [In, MarshalAs(UnmanagedType.Interface)] Selection Sel, [In] ref bool Cancel);
    }
}
