/*
 * Declares Cdecl P/Invoke entry points into a native media library for reading media details,
 * converting files to standard MP4, and creating, stopping and freeing a conversion context. The
 * class has no access modifier, so it is internal to this assembly.
 */
using AddinService.EventHandler.BusinessFramework;
using System;
using System.Runtime.InteropServices;

namespace RalmeNix.BusinessFramework.Utils
{
    class MediaConverterDllImportUtils
    {
        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int testAdd(int i, int j);

        /// <summary>
        /// The media info comes back as a raw pointer plus a length rather than a string, so
        /// callers must copy it out themselves with Marshal.
        /// </summary>
        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetMediaInfo(string pszFilePath, out IntPtr outParam, out int len);

        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConvertMp4ToStandard(string pszSrcPath, string pszDstPath);

        /// <summary>
        /// If the library keeps the callback for later progress calls, the caller must keep the
        /// delegate referenced so the garbage collector cannot reclaim it.
        /// </summary>
        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ConvertFile2StandardMp4(string pszSrcPath, string pszDstPath, string pszCountDuration, IntPtr pConvertContext, MediaConvertCallBackHandler callback, IntPtr pTag, string pszAppendParam);

        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetConvertContext();

        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopConvert(IntPtr pPiper);

        [DllImport("MediaDetectLib.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FreeConvertContext(IntPtr pCtx);
    }
}
