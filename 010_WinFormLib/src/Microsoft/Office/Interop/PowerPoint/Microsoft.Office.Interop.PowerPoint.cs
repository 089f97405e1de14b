/*
 * A subset of the PowerPoint object model: document windows, hyperlinks, slides, presentations,
 * slide show windows and views, and the save formats. The interfaces that declare DispIds bind
 * each member by that id. Those declared as InterfaceIsIDispatch bind each call by member name at
 * run time. Presentation leads to its Slides and its Application, a slide to its Hyperlinks, and a
 * slide show window to its View, which can end the show. Selection, SlideRange and Effect declare
 * no members and only serve as parameter types for application events.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Caption has DispId 0 and is named as the default member, so reading the window's default
    /// value gives its caption.
    /// </summary>
    [ComImport, TypeIdentifier, DefaultMember("Caption"), Guid("91493457-5A91-11CF-8700-00AA0060263B")]
    public interface DocumentWindow
    {
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier, Guid("91493465-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface Hyperlink
    {
        /// <summary>
        /// Both readable and writable; the value crosses as a BSTR in both directions.
        /// </summary>
        [DispId(0x7d4)]
        string Address { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d4)][return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d4)][param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Office collections are indexed from 1, so a walk over the hyperlinks runs from 1 through
    /// Count.
    /// </summary>
    [Guid("91493464-5A91-11CF-8700-00AA0060263B"), ComImport, TypeIdentifier]
    public interface Hyperlinks : Collection
    {
        [DispId(11)]
        int Count { [DispId(11)] get; }

        /// <summary>
        /// The indexer is DispId 0, the collection's default member, and takes an int position.
        /// </summary>
        [DispId(0)]
        Hyperlink this[[In] int Index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Values are listed by name, not by number, and are given partly in hex; for example
    /// ppSaveAsOpenXMLPresentation is 0x18 (24) and ppSaveAsPDF is 0x20 (32).
    /// </summary>
    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType")]
    public enum PpSaveAsFileType : int
    {
        ppSaveAsAddIn = 8,
        ppSaveAsBMP = 0x13,
        /// <summary>
        /// ppSaveAsDefault (11) is the format that SaveAs and SaveCopyAs use when the caller passes
        /// none.
        /// </summary>
        ppSaveAsDefault = 11,
        ppSaveAsEMF = 0x17,
        ppSaveAsGIF = 0x10,
        ppSaveAsHTML = 12,
        ppSaveAsHTMLDual = 14,
        ppSaveAsHTMLv3 = 13,
        ppSaveAsJPG = 0x11,
        ppSaveAsMetaFile = 15,
        ppSaveAsOpenXMLAddin = 30,
        ppSaveAsOpenXMLPresentation = 0x18,
        ppSaveAsOpenXMLPresentationMacroEnabled = 0x19,
        ppSaveAsOpenXMLShow = 0x1c,
        ppSaveAsOpenXMLShowMacroEnabled = 0x1d,
        ppSaveAsOpenXMLTemplate = 0x1a,
        ppSaveAsOpenXMLTemplateMacroEnabled = 0x1b,
        ppSaveAsOpenXMLTheme = 0x1f,
        ppSaveAsPDF = 0x20,
        ppSaveAsPNG = 0x12,
        ppSaveAsPowerPoint3 = 4,
        ppSaveAsPowerPoint4 = 3,
        ppSaveAsPowerPoint4FarEast = 10,
        ppSaveAsPowerPoint7 = 2,
        ppSaveAsPresentation = 1,
        ppSaveAsPresForReview = 0x16,
        ppSaveAsRTF = 6,
        ppSaveAsShow = 7,
        ppSaveAsTemplate = 5,
        ppSaveAsTIF = 0x15,
        ppSaveAsWebArchive = 20,
        ppSaveAsXMLPresentation = 0x22,
        ppSaveAsXPS = 0x21,
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Item is named as the default member, but only Count is declared here, so presentations can
    /// be counted but not fetched through this type.
    /// </summary>
    [Guid("91493462-5A91-11CF-8700-00AA0060263B"), ComImport, TypeIdentifier, DefaultMember("Item")]
    public interface Presentations : Collection
    {
        [DispId(11)]
        int Count { [DispId(11)] get; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Exit ends the running slide show; the PowerPoint event sink calls it as soon as a show
    /// begins.
    /// </summary>
    [TypeIdentifier, ComImport, Guid("91493459-5A91-11CF-8700-00AA0060263B")]
    public interface SlideShowView
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7e9)]
        void Exit();
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Leads from a slide show window to its view, which is where Exit is called.
    /// </summary>
    [Guid("91493453-5A91-11CF-8700-00AA0060263B"), ComImport, TypeIdentifier]
    public interface SlideShowWindow
    {
        [DispId(0x7d3)]
        SlideShowView View { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d3)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The indexer takes an object, sent as a VARIANT, so either a 1-based number or another key
    /// PowerPoint accepts can be passed.
    /// </summary>
    [ComImport, Guid("91493469-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slides : Collection
    {
        [DispId(11)]
        int Count { [DispId(11)] get; }

        [DispId(0)]
        Slide this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    using System.Runtime.InteropServices;
    using Microsoft.Office.Core;

    /// <summary>
    /// The presentation, slide and application members DsoPPT calls, and the types the
    /// application's events pass. These are dispatch interfaces, so each call goes to PowerPoint by
    /// its member name.
    /// </summary>
    [ComImport, Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Collection
    {
    }

    /// <summary>
    /// No DispIds are declared here, so each member is found by its name when it is called.
    /// </summary>
    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Presentation
    {
        Application Application { get; }

        Slides Slides { get; }

        /// <summary>
        /// A tri-state value; msoTrue (-1) means there are no unsaved changes.
        /// </summary>
        MsoTriState Saved { get; set; }

        /// <summary>
        /// When only the file name is given, the call uses ppSaveAsDefault and msoTriStateMixed for
        /// font embedding.
        /// </summary>
        void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);

        /// <summary>
        /// Same defaults as SaveAs; writes a copy to FileName.
        /// </summary>
        void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed);
    }

    [ComImport, Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Slide
    {
        /// <summary>
        /// The slide's hyperlinks, read by 1-based index through Hyperlinks.
        /// </summary>
        Hyperlinks Hyperlinks { get; }

        /// <summary>
        /// Makes this slide the current selection in PowerPoint.
        /// </summary>
        void Select();
    }

    /// <summary>
    /// Holds the open presentations, the CommandBars used to query and run ribbon commands by
    /// idMso, and Quit.
    /// </summary>
    [ComImport, Guid("91493442-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        Presentations Presentations { get; }

        CommandBars CommandBars { get; }

        void Quit();
    }

    /// <summary>
    /// Has no members; it is only passed as an argument to selection and click events.
    /// </summary>
    [ComImport, Guid("91493454-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Selection
    {
    }

    /// <summary>
    /// Has no members; it is only passed to the slide selection and color scheme events.
    /// </summary>
    [ComImport, Guid("9149346B-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface SlideRange
    {
    }

    /// <summary>
    /// Has no members; it is only passed to SlideShowNextClick.
    /// </summary>
    [ComImport, Guid("914934DF-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Effect
    {
    }
}
