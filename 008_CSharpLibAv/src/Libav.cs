/*
 * Binds the native libav.dll player through P/Invoke. It covers allocating and releasing native
 * contexts, controlling playback, querying volume, state and rates, and a few frame-processing,
 * memory and logging helpers. Every import uses Cdecl and SuppressUnmanagedCodeSecurity, which
 * skips the runtime's per-call security stack walk. All contexts travel as IntPtr under different
 * aliases, so the compiler will not catch a demux handle passed where a player handle is expected.
 * AvQueue, PthreadT and Avplay copy the native player state field by field, so their layout must
 * follow the native definitions exactly.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using DLLDefine = CSharpLibAv.Define;
using DWord = System.Int32;
using MediaSourcePtr = System.IntPtr;
using AudioRenderCtx = System.IntPtr;
using VideoRenderCtx = System.IntPtr;
using DemuxCtx = System.IntPtr;
using AvPlayDataPtr = System.IntPtr;
using DataPtr = System.IntPtr;
using AvContextPtr = System.IntPtr;
using VoidPtr = System.IntPtr;
using FilePtr = System.IntPtr;

namespace CSharpLibAv {
    public class Libav {
        /// <summary>
        /// These are fixed negative codes matching libav's error values. When a specific condition
        /// matters, compare Int32 results against the exact constant, because a negative sign alone
        /// does not say which error occurred.
        /// </summary>
        public const Int32 AVERROR_BSF_NOT_FOUND = -1179861752;
        public const Int32 AVERROR_BUG = -558323010;
        public const Int32 AVERROR_BUFFER_TOO_SMALL = -1397118274;
        public const Int32 AVERROR_DECODER_NOT_FOUND = -1128613112;
        public const Int32 AVERROR_DEMUXER_NOT_FOUND = -1296385272;
        public const Int32 AVERROR_ENCODER_NOT_FOUND = -1129203192;
        public const Int32 AVERROR_EOF = -541478725;
        public const Int32 AVERROR_EXIT = -1414092869;
        public const Int32 AVERROR_EXTERNAL = -542398533;
        public const Int32 AVERROR_FILTER_NOT_FOUND = -1279870712;
        public const Int32 AVERROR_INVALIDDATA = -1094995529;
        public const Int32 AVERROR_MUXER_NOT_FOUND = -1481985528;
        public const Int32 AVERROR_OPTION_NOT_FOUND = -1414549496;
        public const Int32 AVERROR_PATCHWELCOME = -1163346256;
        public const Int32 AVERROR_PROTOCOL_NOT_FOUND = -1330794744;
        public const Int32 AVERROR_STREAM_NOT_FOUND = -1381258232;
        /// <summary>
        /// Every DllImport in this class resolves against this file name. The normal DLL search
        /// order applies when the first imported function is called.
        /// </summary>
        public const string LibAvPath = "libav.dll";

        /// <summary>
        /// These four codes and the VideoRender* codes below both use 0 to 3. For example, 3 means
        /// VideoRender in one set and VideoRenderSoft in the other, so which set applies depends on
        /// the argument that receives it.
        /// </summary>
        public const Int32 MediaSource = 0;
        public const int MediaMutex = 1;
        public const int AudioRender = 2;
        public const int VideoRender = 3;
        public const int VideoRenderD3D = 0;
        public const int VideoRenderDdraw = 1;
        public const int VideoRenderOpengl = 2;
        public const int VideoRenderSoft = 3;
        /// <summary>
        /// Both delegates are passed to initialize and then called from native code. Keep the
        /// instances in a field, because the runtime only keeps an argument delegate alive for the
        /// duration of the call that passes it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate string ReSetMediaUrlCallBack();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ErrorCallback(Int32 errorCode);
        /// <summary>
        /// addition is copied to a temporary null-terminated ANSI string for this call only.
        /// additionLen is passed separately, and nothing on the managed side checks it against that
        /// string.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alloc_media_source"), SuppressUnmanagedCodeSecurity()]
        public extern static MediaSourcePtr alloc_media_source(Int32 type, [MarshalAs(UnmanagedType.LPStr)]string addition, Int32 additionLen, Int64 size);
        /// <summary>
        /// After this call the IntPtr still holds the old address. Clear it so the handle is not
        /// freed or used a second time.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "free_media_source"), SuppressUnmanagedCodeSecurity()]
        public extern static void free_media_source(MediaSourcePtr ctx);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alloc_audio_render"), SuppressUnmanagedCodeSecurity()]
        public extern static AudioRenderCtx alloc_audio_render();
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "free_audio_render"), SuppressUnmanagedCodeSecurity()]
        public extern static void free_audio_render(AudioRenderCtx ctx);
        /// <summary>
        /// userData is passed through as an opaque pointer and is not interpreted here.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alloc_video_render"), SuppressUnmanagedCodeSecurity()]
        public extern static VideoRenderCtx alloc_video_render(VoidPtr userData);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "free_video_render"), SuppressUnmanagedCodeSecurity()]
        public extern static void free_video_render(VideoRenderCtx ctx);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alloc_demux_context"), SuppressUnmanagedCodeSecurity()]
        public extern static DemuxCtx alloc_demux_context();
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "free_demux_context"), SuppressUnmanagedCodeSecurity()]
        public extern static void free_demux_context(DemuxCtx ctx);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alloc_avplay_context"), SuppressUnmanagedCodeSecurity()]
        public extern static AvPlayDataPtr alloc_avplay_context();
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "free_avplay_context"), SuppressUnmanagedCodeSecurity()]
        public extern static void free_avplay_context(AvPlayDataPtr ctx);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "initialize"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 initialize(AvPlayDataPtr play, AvContextPtr sc, ReSetMediaUrlCallBack OnResetMediaUrlCallBack, ErrorCallback callback, Int32 init_vol);
        /// <summary>
        /// Because fileName is marshalled as LPStr, characters outside the current ANSI code page
        /// can be replaced during conversion, so such paths may not reach native code intact.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "initialize_avplay"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 initialize_avplay(AvPlayDataPtr play, [MarshalAs(UnmanagedType.LPStr)]string fileName, Int32 sourceType, VoidPtr dc);
        /// <summary>
        /// param is an untyped pointer. Nothing on the managed side checks that what it points to
        /// fits the type code passed with it.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "configure"), SuppressUnmanagedCodeSecurity()]
        public extern static void configure(AvPlayDataPtr play, VoidPtr param, Int32 type);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_start"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 av_start(AvPlayDataPtr play, double fact, Int32 index);
        /// <summary>
        /// wait_for_completion, av_stop and av_destory all take the same Int32 isCsharpRender flag.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "wait_for_completion"), SuppressUnmanagedCodeSecurity()]
        public extern static void wait_for_completion(AvPlayDataPtr play, Int32 isCsharpRender);
        /// <summary>
        /// The layout is two pointers, three 4-byte ints, then two pointers. In a 64-bit process, 4
        /// bytes of padding after abort_request put m_mutex at offset 32, for 48 bytes in total; a
        /// 32-bit process uses 28 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct AvQueue {
            public VoidPtr m_first_pkt, m_last_pkt;
            public DWord m_size;
            public DWord m_type;
            public Int32 abort_request;
            public VoidPtr m_mutex, m_cond;
        }
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_stop"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_stop(AvPlayDataPtr play, Int32 isCsharpRender);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_pause"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_pause(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_resume"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_resume(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_seek"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_seek(AvPlayDataPtr play, double fact);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_volume"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 av_volume(AvPlayDataPtr play, double lVolume, double rVolume);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "audio_is_inited"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 audio_is_inited(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_mute_set"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_mute_set(AvPlayDataPtr play, Int32 s);
        /// <summary>
        /// This is a pointer followed by a 4-byte unsigned value: 16 bytes in a 64-bit process (8 +
        /// 4 + 4 padding) and 8 bytes in a 32-bit one. Avplay embeds five of these inline.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PthreadT {
            public IntPtr p;
            [MarshalAs(UnmanagedType.U4)]
            public uint x;
        }
        /// <summary>
        /// The values run from Inited = 0 to Stoped = 4, and m_play_status marshals as a 4-byte
        /// int.
        /// </summary>
        public enum PlayStatus { Inited, Playing, Paused, Completed, Stoped }
        /// <summary>
        /// Every field must match the native struct in order and type, because one wrong field
        /// moves everything after it, including m_play_status near the end. An Avplay value is a C#
        /// struct copy, so writes to it never reach native memory unless it is marshalled back.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct Avplay {
            public AvContextPtr m_format_ctx;
            public AvQueue m_audio_q, m_video_q;
            public AvQueue m_audio_dq, m_video_dq;
            public PthreadT m_audio_dec_thrd, m_video_dec_thrd;
            public PthreadT m_audio_render_thrd, m_video_render_thrd;
            public PthreadT m_read_pkt_thrd;

            public VoidPtr m_swsctx;

            public VoidPtr m_audio_convert_ctx;
            public VoidPtr m_resample_ctx;

            public VoidPtr m_audio_ctx;
            public VoidPtr m_video_ctx;

            public VoidPtr m_audio_st;
            public VoidPtr m_video_st;

            public DWord m_audio_index;
            public DWord m_video_index;
            /// <summary>
            /// volatile only affects reads of this managed copy. It does not synchronise with the
            /// native field this struct mirrors.
            /// </summary>
            public volatile DWord m_pkt_buffer_size;
            public VoidPtr m_buf_size_mtx;
            public DWord m_av_sync_type;
            public double m_video_current_pts_drift;
            public double m_video_current_pts;
            public double m_frame_timer;
            public double m_frame_last_pts;
            public double m_frame_last_duration;
            public double m_frame_last_delay;
            public double m_frame_last_filter_delay;
            public double m_frame_last_dropped_pts;
            public double m_frame_last_returned_time;
            public Int64 m_frame_last_dropped_pos;
            public Int64 m_video_current_pos;
            public DWord m_drop_frame_num;
            public DWord m_read_pause_return;

            public DWord m_seek_req;
            public DWord m_seek_flags;
            public Int64 m_seek_pos;
            public Int64 m_seek_rel;
            public DWord m_seek_by_bytes;
            public DWord m_seeking;
            public double m_audio_clock;
            public double m_video_clock;
            public double m_external_clock;
            public double m_external_clock_time;


            public VoidPtr m_source_ctx;

            public VoidPtr m_avio_ctx;
            public VoidPtr m_io_buffer;
            public VoidPtr m_demux_context;

            public VoidPtr m_ao_ctx;
            public VoidPtr m_vo_ctx;
            public DWord m_ao_inited;
            [MarshalAs(UnmanagedType.U4)]
            public uint m_audio_buf_size;
            [MarshalAs(UnmanagedType.U4)]
            public uint m_audio_buf_index;
            public DWord m_audio_write_buf_size;
            public double m_audio_current_pts_drift;
            public double m_audio_current_pts_last;

            public PlayStatus m_play_status;
            public DWord m_rendering;

            public DWord m_enable_calc_video_bite;
            public DWord m_real_bit_rate;
            /// <summary>
            /// The SizeConst of 5 here and on m_frame_num is written as a literal. It equals
            /// MaxCalcSec but is not tied to it, so changing one leaves the others as they are.
            /// </summary>
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 5)]
            public int[] m_read_bytes;
            public DWord m_last_vb_time;
            public DWord m_vb_index;
            public DWord m_enable_calc_frame_rate;
            public DWord m_real_frame_rate;
            [MarshalAsAttribute(UnmanagedType.ByValArray, SizeConst = 5)]
            public int[] m_frame_num;
            public DWord m_last_fr_time;
            public DWord m_fr_index;
            public DWord m_current_play_index;
            public double m_start_time;
            public double m_buffering;
            public DWord m_abort;
        }

        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_curr_play_time"), SuppressUnmanagedCodeSecurity()]
        public extern static double av_curr_play_time(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_duration"), SuppressUnmanagedCodeSecurity()]
        public extern static double av_duration(AvPlayDataPtr play);
        /// <summary>
        /// av_destory takes the same isCsharpRender Int32 flag as wait_for_completion and av_stop.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "av_destory"), SuppressUnmanagedCodeSecurity()]
        public extern static void av_destory(AvPlayDataPtr play, Int32 isCsharpRender);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "video_width"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 video_width(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "video_height"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 video_height(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "enable_calc_frame_rate"), SuppressUnmanagedCodeSecurity()]
        public extern static void enable_calc_frame_rate(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "enable_calc_bit_rate"), SuppressUnmanagedCodeSecurity()]
        public extern static void enable_calc_bit_rate(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "current_bit_rate"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 current_bit_rate(AvPlayDataPtr play);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "current_frame_rate"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 current_frame_rate(AvPlayDataPtr play);
        /// <summary>
        /// Only dimensions and coordinates cross the boundary, with no buffer length. Nothing on
        /// the managed side checks frame's actual size against fw and fh.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "blurring"), SuppressUnmanagedCodeSecurity()]
        public extern static void blurring(VoidPtr frame, Int32 fw, Int32 fh, Int32 dx, Int32 dy, Int32 dcx, Int32 dcy);
        /// <summary>
        /// Both frame and rgba are raw pointers sized only by their width and height arguments, and
        /// the managed side does not verify either buffer's length.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "alpha_blend"), SuppressUnmanagedCodeSecurity()]
        public extern static void alpha_blend(VoidPtr frame, VoidPtr rgba, Int32 fw, Int32 fh, Int32 rgbaW, Int32 rgbaH, Int32 x, Int32 y);
        /// <summary>
        /// logfile is a raw native pointer rather than a managed path or Stream, and the Int32
        /// result is returned as the native side produces it.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "logger_to_file"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 logger_to_file(VoidPtr logfile);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "close_logger_file"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 close_logger_file();
        /// <summary>
        /// nSize is an Int32, so a single request cannot exceed Int32.MaxValue bytes. Release the
        /// result with MyFreeUInt8, so the same native module that allocated the block also frees
        /// it.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MyMallocUInt8"), SuppressUnmanagedCodeSecurity()]
        public extern static VoidPtr MyMallocUInt8(Int32 nSize);
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "MyFreeUInt8"), SuppressUnmanagedCodeSecurity()]
        public extern static void MyFreeUInt8(VoidPtr ptr);
        /// <summary>
        /// This takes a plain VoidPtr rather than the AvPlayDataPtr alias; both are IntPtr, so any
        /// handle compiles here.
        /// </summary>
        [DllImport(LibAvPath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "get_play_state"), SuppressUnmanagedCodeSecurity()]
        public extern static Int32 get_play_state(VoidPtr ptr);
        /// <summary>
        /// This equals the SizeConst of the m_read_bytes and m_frame_num arrays in Avplay, but
        /// those sizes are written separately and do not follow this constant.
        /// </summary>
        public const Int32 MaxCalcSec = 5;
    }
}
