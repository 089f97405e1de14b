/*
 * Declares the native entry points of MindMapExport.dll for creating, editing, laying out and
 * releasing a mind map that lives on the native side. CreateContext returns a handle, and every
 * other call except FreeOutParam takes that handle as its first argument. Most calls report back
 * through an out pointer plus an out length. Because the pointer is a bare IntPtr, the marshaller
 * neither copies nor frees the memory it points to. All calls use the Cdecl convention, and string
 * arguments go out with the default ANSI marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace RalmeNix.MindMap
{
    public class CxImageExport
    {
        /// <summary>
        /// The returned handle is opaque to managed code and is not wrapped in a SafeHandle, so its
        /// lifetime rests entirely with the caller.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateContext();

        /// <summary>
        /// The five floats give the layout base point and the font metrics. The default subject
        /// text is followed by a length the caller supplies, since the marshaller passes no length
        /// of its own.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int NewMindMap(IntPtr pMindMap, float inBaseX, float inBaseY, float inFontHalfWidth, float inFontFullWidth, float inFontFullHeight, string defSubContent, int defSubContentLen, out IntPtr outParam, out int len);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OperationSubject(IntPtr pMindMap, int inSubjectId, int inType, out IntPtr outParam, out int OutLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ModifySubjectContent(IntPtr pMindMap, int inSubjectId, string inContent, int inContentLen, int inIsBlod, out IntPtr outParam, out int OutBufLen, int charNum);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ModifySubjectRemark(IntPtr pMindMap, int inSubjectId, string inRemar, int inRemarkLen, int inType, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ModifySubjectFigureAttachment(IntPtr pMindMap, int inSubjectId, string inAttPath, int inType, out IntPtr outParam, out int outBufLen);

        /// <summary>
        /// Every attachment field crosses as a string, including sizes, flags and the MD5 code, so
        /// the caller formats numbers as text first; only figureAttachmentType is an int.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddSubjectFigureAttachment(IntPtr pMindMap, int inSubjectId, string contentId, string contentName, string contentNo, string contentVersion, string fileId, string fileSize, string fileMd5Code, string format, string remoteUrl, string subContentType, string isEncrypt, string contentKey,  string isStreamFile,  int figureAttachmentType, out IntPtr outParam, out int outBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteSubjectFigureAttachment(IntPtr pMindMap, int inSubjectId, string contentId, out IntPtr outParam, out int outBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSubjectColor(IntPtr pMindMap, int inSubjectId, string inColor, int inColorLen, int inSetFlag, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSubjectPriority(IntPtr pMindMap, int inSubjectId, int inPriority, out IntPtr outParam, out int OutBufLen);

        /// <summary>
        /// Unlike most calls, this returns bool, which is marshalled by default as a four-byte
        /// Win32 BOOL where any nonzero value reads as true; GetRootSubject and GetSubjectList do
        /// the same.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SortSubject(IntPtr pMindMap, int inSubjectId, int inSortType, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UpdateMindMapRatio(IntPtr pMindMap, float inScale, int inSubjectId, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetAllSubjectsJsonInfo(IntPtr pMindMap, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetRootSubject(IntPtr pCtx, out IntPtr jsonString, out int len);

        /// <summary>
        /// This is the only call that reports errors. iErrorFlag is passed by ref, so the caller's
        /// initial value reaches the native side, and pErrorMsg is a second native pointer next to
        /// the JSON one.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetSubjectList(IntPtr pCtx, out IntPtr jsonString, out int len, ref int iErrorFlag, out IntPtr pErrorMsg);

        /// <summary>
        /// Takes one of the native pointers handed back through an out parameter; its int result is
        /// the only status it reports.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FreeOutParam(IntPtr jsonString);

        /// <summary>
        /// The file and stream variants of import and open mirror each other, taking either a path
        /// or the content itself; bDeleteRepeat crosses as an int rather than a bool.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ImportAndMergeOtherMindMap(IntPtr pMindMap, string inFilePath, int inSubjectId, int bDeleteRepeat, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ImportAndMergeOtherMindMapFromStream(IntPtr pMindMap, string pMindMapContent, int inSubjectId, int bDeleteRepeat, out IntPtr outParam, out int OutBufLen);

        /// <summary>
        /// Takes the same layout floats as NewMindMap, with the path and the default subject text
        /// each followed by a length the caller supplies.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenMindMap(IntPtr pMindMap, float inBaseX, float inBaseY, float inFontHalfWidth, float inFontFullWidth, float inFontFullHeight, string inFilePah, int inFilePathLen, string inDefSubContent, int inDefContLen, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenMindMapFromStream(IntPtr pMindMap, float inBaseX, float inBaseY, float inFontHalfWidth, float inFontFullWidth, float inFontFullHeight, string inMindMapContent, int inMindMapContentLen, string defSubContent, int defSubContentLen, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSubjectLineStyle(IntPtr pMindMap, int subjectId, int styleFlag, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSubjectFrameStyle(IntPtr pMindMap, int subjectId, int styleFlag, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetWallPaperBackground(IntPtr pMindMap, int operationFlag, string pWallPath, int wallpaperShowStyle, string pBackColor, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DraggingSubject(IntPtr pMindMap, int dragedSubjectId, int relativeMouseX, int relativeMouseY, int relativeLeftX, int relativeLeftY, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DragAndMergeSubject(IntPtr pMindMap, int dragedSubjectId, out IntPtr outParam, out int OutBufLen);

        /// <summary>
        /// Even this call hands back an out pointer and length, like the edit calls.
        /// </summary>
        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReleaseContext(IntPtr pMindMap, out IntPtr outParam, out int OutBufLen);

        [DllImport("MindMapExport.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ResetImportedSubStatusAndBkColor(IntPtr pMindMap, out IntPtr outParam, out int OutBufLen);
    }
}
