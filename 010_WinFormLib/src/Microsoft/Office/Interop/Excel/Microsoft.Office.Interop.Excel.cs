/*
 * A small set of Excel interop types: the workbook collection, the application, a workbook and the
 * save-as access mode. The workbook reaches its application through the Application property, and
 * the application exposes its Workbooks count, main window handle and Quit. Each member is bound
 * to Excel by the DispId it declares, so a member's name can differ from Excel's as long as its
 * DispId matches. Unset optional SaveAs arguments go through as VARIANTs.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Enumerable, so foreach can walk the open workbooks; only Count is declared here.
    /// </summary>
    [ComImport, DefaultMember("_Default"), TypeIdentifier, Guid("000208DB-0000-0000-C000-000000000046")]
    public interface Workbooks : IEnumerable
    {
        /// <summary>
        /// The DispId 0x76 (118) on both the property and its getter is what Excel matches, not the
        /// name Count.
        /// </summary>
        [DispId(0x76)]
        int Count { [DispId(0x76)] get; }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declares only Workbooks, the default value, Quit and Hwnd; other members of the Excel
    /// application are not available through this type.
    /// </summary>
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), TypeIdentifier, DefaultMember("_Default")]
    public interface _Application
    {
        /// <summary>
        /// Returns the collection of open workbooks; reading its Count tells how many workbooks
        /// this Excel instance holds.
        /// </summary>
        [DispId(0x23c)]
        Workbooks Workbooks { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x23c)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// DispId 0 makes this the default value of the application object.
        /// </summary>
        [DispId(0)]
        string _Default { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)][return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Asks this Excel instance to close.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12e)]
        void Quit();

        /// <summary>
        /// The main window handle as an int, which has to be turned into an IntPtr before window
        /// API calls can use it.
        /// </summary>
        [DispId(0x185)]
        int Hwnd { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x185)] get; }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Access modes for the AccessMode parameter of SaveAs; xlNoChange (1) is the default that
    /// parameter declares.
    /// </summary>
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlSaveAsAccessMode")]
    public enum XlSaveAsAccessMode : int
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2,
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface _Workbook
    {
        /// <summary>
        /// Leads from a workbook back to the Excel application that owns it.
        /// </summary>
        [DispId(0x94)]
        Application Application { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x94)][return: MarshalAs(UnmanagedType.Interface)] get; }

        /// <summary>
        /// LCIDConversion(0) makes the runtime pass the calling thread's locale as the first
        /// argument of the unmanaged call.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), LCIDConversion(0), DispId(0x11b)]
        void Save();

        /// <summary>
        /// Reading true means there are no unsaved changes; setting it to true marks the workbook
        /// unchanged without writing the file.
        /// </summary>
        [DispId(0x12a)]
        bool Saved { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12a), LCIDConversion(0)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x12a), LCIDConversion(0)][param: In] set; }

        /// <summary>
        /// Twelve optional parameters, each sent as a VARIANT except AccessMode, whose default is
        /// xlNoChange. LCIDConversion(12) adds the locale as the thirteenth argument, after Local.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), LCIDConversion(12), DispId(0x785)]
        void SaveAs([In, Optional, MarshalAs(UnmanagedType.Struct)] object Filename, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FileFormat, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Password, [In, Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnlyRecommended, [In, Optional, MarshalAs(UnmanagedType.Struct)] object CreateBackup, [In, Optional, DefaultParameterValue(XlSaveAsAccessMode.xlNoChange)] XlSaveAsAccessMode AccessMode, [In, Optional, MarshalAs(UnmanagedType.Struct)] object ConflictResolution, [In, Optional, MarshalAs(UnmanagedType.Struct)] object AddToMru, [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextCodepage, [In, Optional, MarshalAs(UnmanagedType.Struct)] object TextVisualLayout, [In, Optional, MarshalAs(UnmanagedType.Struct)] object Local);
    }
}

namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The interfaces a workbook and the Excel application are handled through; their members are
    /// those of _Workbook and _Application.
    /// </summary>
    [ComImport, Guid("000208DA-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Workbook : _Workbook
    {
    }

    /// <summary>
    /// Has the same GUID as _Application, so the object from Workbook.Application can be used
    /// through _Application's members.
    /// </summary>
    [ComImport, Guid("000208D5-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface Application : _Application
    {
    }
}
