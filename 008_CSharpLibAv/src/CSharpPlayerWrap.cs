using System;
using System.Runtime.InteropServices;
using System.Security;
using CSharpLibAv;
using S32 = System.Int32;
using U32 = System.UInt32;
using R = System.IntPtr;

namespace CSharpPlayerWrap
{
    /// <summary>
    /// The file source of libav.dll. AvImpl puts these into SourceContext, whose slots have the
    /// signatures of Define's InitSource, ReadData, ReadSeek, Close and Destory callbacks.
    /// </summary>
    public static class Source
    {
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 file_init_source(R ctx);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static long file_read_data(R ctx, R buff, [MarshalAs(UnmanagedType.U4)]U32 bufSize);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static long file_read_seek(R ctx, long offset, S32 whence);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void file_close(R ctx);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void file_destory(R ctx);
    }

    /// <summary>
    /// The wave audio output of libav.dll, for AoContext.
    /// </summary>
    public static class AudioOut
    {
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 wave_init_audio(R ctx, [MarshalAs(UnmanagedType.U4)]U32 channels,
            [MarshalAs(UnmanagedType.U4)]U32 bitsPerSample, [MarshalAs(UnmanagedType.U4)]U32 sampleRate, S32 format);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 wave_play_audio(R ctx, IntPtr data, [MarshalAs(UnmanagedType.U4)]U32 size);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void wave_audio_control(R ctx, double lVolume, double rVolume);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void wave_mute_set(R ctx, S32 vol);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void wave_destory_audio(R ctx);
    }

    /// <summary>
    /// The video outputs of libav.dll, for VoContext: d3d draws into the window handle given to
    /// alloc_video_render, gdi hands each frame to the RenderCallback set in SetRender.
    /// </summary>
    public static class VideoOut
    {
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 d3d_init_video(R ctx, S32 w, S32 h, S32 pixFmt);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 d3d_render_one_frame(R ctx, IntPtr data, S32 pixFmt, double pts);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void d3d_re_size(R ctx, S32 width, S32 height);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void d3d_aspect_ratio(R ctx, S32 srcw, S32 srch, S32 enableAspect);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 d3d_use_overlay(R ctx);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void d3d_destory_render(R ctx);

        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 gdi_init_video(R ctx, S32 w, S32 h, S32 pixFmt);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 gdi_render_one_frame(R ctx, IntPtr data, S32 pixFmt, double pts);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void gdi_re_size(R ctx, S32 width, S32 height);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void gdi_aspect_ratio(R ctx, S32 srcw, S32 srch, S32 enableAspect);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static S32 gdi_use_overlay(R ctx);
        [DllImport(Libav.LibAvPath, CallingConvention = CallingConvention.Cdecl), SuppressUnmanagedCodeSecurity()]
        public extern static void gdi_destory_render(R ctx);
    }
}
