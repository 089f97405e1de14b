// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word): the members that
// 010's DsoWord calls, as dispatch interfaces of Word's own interface ids. Members carry no DispId,
// so a call goes to Word by its name (IDispatch::GetIDsOfNames); the constants are Word's values.
// Where Word is not installed, no document object exists and none of these is reached.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Application
    {
        Documents Documents { get; }

        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    [ComImport, Guid("0002096C-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Documents
    {
        int Count { get; }
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Document
    {
        Application Application { get; }

        bool Saved { get; set; }

        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
    }

    [ComImport, Guid("00020975-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Selection
    {
    }

    [ComImport, Guid("00020962-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Window
    {
    }

    public enum WdSaveFormat
    {
        wdFormatDocumentDefault = 16
    }
}
