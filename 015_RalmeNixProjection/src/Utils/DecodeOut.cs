/*
 * Declares the native entry points of Decode.dll used for video decoding.
 * MallocFFmpegDecodeContext returns the context pointer that each of the other four functions
 * takes as its first argument, and FreeFFmpegDecodeContext releases it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace RalmeNix.Projection.Utils
{
    public class DecodeOut
    {
        private const string DecodeDll = "Decode.dll";

        /// <summary>
        /// Native code calls this back with data, w, h, pixFmt and strade as it passes them. It is
        /// declared cdecl to match the calling convention of the imports.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int RenderCallback(IntPtr data, int w, int h, int pixFmt, int strade);

        [DllImport(DecodeDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FfmpegInitDecode", CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int FfmpegInitDecode(IntPtr decodeContext, int videoWidth, int videoHeight, int codecId);

        [DllImport(DecodeDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FfmpegDataDecode", CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int FfmpegDataDecode(IntPtr decodeContext, IntPtr data, int dataLength);

        [DllImport(DecodeDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MallocFFmpegDecodeContext", CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public static extern IntPtr MallocFFmpegDecodeContext();

        /// <summary>
        /// Native code keeps only a function pointer to the delegate. The caller must therefore
        /// hold a managed reference to it for as long as the context may call it, or the garbage
        /// collector can reclaim it.
        /// </summary>
        [DllImport(DecodeDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FfmpegSetRenderCallBack", CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int FfmpegSetRenderCallBack(IntPtr decodeContext, RenderCallback rendercallback);

        [DllImport(DecodeDll, CallingConvention = CallingConvention.Cdecl, EntryPoint = "FreeFFmpegDecodeContext", CharSet = CharSet.Ansi)]
        [SuppressUnmanagedCodeSecurity]
        public static extern int FreeFFmpegDecodeContext(IntPtr decodeContext);
    }
}
