// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): the members that
// 010's DsoWord and 062's plan generator call, as dispatch interfaces of Word's own interface ids.
// Members carry no DispId, so a call on a document that DSOFramer hands over goes to Word by its
// name (IDispatch::GetIDsOfNames); the constants are Word's values. ApplicationClass is Word
// itself as a plain stand-in (WordDocument.cs): its documents are in-memory objects read from and
// saved to .docx files with DocumentFormat.OpenXml.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        Documents Documents { get; }

        Selection Selection { get; }

        string Caption { get; set; }

        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    [ComImport, Guid("0002096C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Documents
    {
        int Count { get; }

        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Document
    {
        Application Application { get; }

        bool Saved { get; set; }

        Range Content { get; }

        void Save();

        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);

        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
    }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Selection
    {
        Range Range { get; }

        int MoveDown(ref object Unit, ref object Count, ref object Extend);
    }

    [ComImport, Guid("0002095E-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Range
    {
        string Text { get; set; }

        Tables Tables { get; }
    }

    [ComImport, Guid("0002094D-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Tables : IEnumerable
    {
        int Count { get; }
    }

    [ComImport, Guid("00020951-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Table
    {
        Rows Rows { get; }

        Columns Columns { get; }

        Cell Cell(int Row, int Column);
    }

    [ComImport, Guid("0002094C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Rows
    {
        int Count { get; }
    }

    [ComImport, Guid("0002094B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Columns
    {
        int Count { get; }
    }

    [ComImport, Guid("0002094E-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Cell
    {
        Range Range { get; }
    }

    [ComImport, Guid("00020962-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Window
    {
    }

    public enum WdSaveFormat
    {
        wdFormatDocumentDefault = 16
    }

    public enum WdUnits
    {
        wdLine = 5
    }
}
