' Stand-in for the Excel primary interop assembly (Microsoft.Office.Interop.Excel): the members
' that 022 OfficeDocService calls, as dispatch interfaces of Excel's own interface ids. Members
' carry no DispId (but the default ones), so a call goes to Excel by its name
' (IDispatch::GetIDsOfNames); the constants are Excel's values. Where Excel is not installed,
' creating it fails before any of these is used.
Imports System.Reflection
Imports System.Runtime.InteropServices

Namespace Microsoft.Office.Interop.Excel

    <ComImport, Guid("000208D5-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)>
    Public Interface Application
        ReadOnly Property Application As Application
        ReadOnly Property Workbooks As Workbooks
        ReadOnly Property Cells As Range
        Sub Quit()
    End Interface

    <ComImport, Guid("000208DB-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)>
    Public Interface Workbooks
        Function Add(Template As Object) As Workbook
        Sub Close()
    End Interface

    <ComImport, Guid("000208DA-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)>
    Public Interface Workbook
        ReadOnly Property ActiveSheet As Object
        Sub Close(SaveChanges As Object, Filename As Object, RouteWorkbook As Object)
    End Interface

    <ComImport, Guid("000208D8-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)>
    Public Interface Worksheet
        Property Name As String
        ReadOnly Property Cells As Range
        ReadOnly Property Range(Cell1 As Object, Cell2 As Object) As Range
        Sub SaveAs(Filename As Object, FileFormat As Object, Password As Object, WriteResPassword As Object,
                   ReadOnlyRecommended As Object, CreateBackup As Object, AddToMru As Object,
                   TextCodepage As Object, TextVisualLayout As Object, Local As Object)
    End Interface

    <ComImport, Guid("00020846-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), DefaultMember("_Default")>
    Public Interface Range
        <DispId(0)>
        Default ReadOnly Property _Default(RowIndex As Object, ColumnIndex As Object) As Object
        Property MergeCells As Object
        Property NumberFormat As Object
        Property NumberFormatLocal As Object
        Property HorizontalAlignment As Object
        Property WrapText As Object
        ReadOnly Property Font As Font
        Property Value As Object
        Sub Merge(Across As Object)
        Function BorderAround(LineStyle As Object, Weight As XlBorderWeight, ColorIndex As XlColorIndex, Color As Object) As Object
    End Interface

    <ComImport, Guid("0002084D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)>
    Public Interface Font
        Property Size As Object
        Property Name As Object
        Property Bold As Object
    End Interface

    Public Enum Constants
        xlLeft = -4131
    End Enum

    Public Enum XlHAlign
        xlHAlignCenter = -4108
    End Enum

    Public Enum XlLineStyle
        xlContinuous = 1
    End Enum

    Public Enum XlBorderWeight
        xlThin = 2
    End Enum

    Public Enum XlColorIndex
        xlColorIndexAutomatic = -4105
    End Enum

    Public Enum XlSaveAsAccessMode
        xlNoChange = 1
    End Enum

End Namespace
