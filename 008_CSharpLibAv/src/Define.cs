/*
 * Declares managed mirrors of the native player library's callback signatures and C structures.
 * Managed code uses them to give native code its rendering, audio and data-source callbacks, and
 * to fill or read shared structs. The aliases at the top all resolve to IntPtr, Int32 or similar,
 * so every context alias is just an opaque native pointer. When a struct holding the delegates is
 * marshalled, each delegate becomes a native function pointer. The Sequential and Explicit layouts
 * fix the byte position of each field, so reordering or retyping one field moves every field after
 * it.
 */
using System;
using System.Runtime.InteropServices;
using CSharpLibAv;
using S32 = System.Int32;
using CharPtr = System.IntPtr;
using VoidPtr = System.IntPtr;
using U32 = System.UInt32;
using U16 = System.UInt16;
using S16 = System.Int16;
using DemuxCtx = System.IntPtr;
using SourceCtx = System.IntPtr;
using SrcPlayCtx = System.IntPtr;
using Pixel_t = System.Byte;
using AvMediaTypePtr = System.IntPtr;
using AudioRenderCtx = System.IntPtr;
using RenderCtx = System.IntPtr;
using AvRationalSizePtr = System.IntPtr;
using VideoRenderCtx = System.IntPtr;
using DownloadInfoPtr = System.IntPtr;
using PacketPtr = System.IntPtr;
using AvCodecIdPtr = System.IntPtr;
using R = System.IntPtr;
using MediaInfoPtr = System.IntPtr;
using DemuxInfoPtr = System.IntPtr;
using MediaBaseInfoPtr = System.IntPtr;
using FilenameInfoPtr = System.IntPtr;
using AVCodecID = FFmpeg.AutoGen.AVCodecID;

namespace CSharpLibAv {

    public class Define {

        /// <summary>
        /// Delegates stored in the context structs below reach native code as raw function
        /// pointers. Managed code must keep each delegate instance referenced for as long as native
        /// code may call it, because the garbage collector does not follow the native pointer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 InitSourceCallback(SourceCtx ctx);
        public delegate S32 InitDemuxCallback(SourceCtx demuxCtx);
        public delegate AVCodecID DestoryDemuxCallback(DemuxCtx demuxCtx);
        /// <summary>
        /// pixFmt crosses the boundary as a plain S32, not a managed enum, and the S32 result goes
        /// back to the native caller unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 InitVideoCallback(RenderCtx ctx, S32 w, S32 h, S32 pixFmt);
        /// <summary>
        /// data arrives as a bare pointer with no length, so reading the frame needs Marshal.Copy
        /// or unsafe code sized from information obtained elsewhere.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 RenderOneFrameCallback(RenderCtx ctx, VoidPtr data, S32 pixFmt, double pts);
        /// <summary>
        /// These demux delegates carry no UnmanagedFunctionPointer attribute. Any of them turned
        /// into a native pointer therefore uses the platform default calling convention instead of
        /// the Cdecl used by the render and source callbacks.
        /// </summary>
        public delegate S32 SeekPacketCallback(DemuxCtx demuxCtx, long timestamp);
        public delegate S32 ReadPlayCallback(DemuxCtx demuxCtx);
        public delegate S32 ReadPauseCallback(DemuxCtx demuxCtx);
        public delegate S32 StreamIndexCallback(DemuxCtx demuxCtx, AvMediaType type);
        public delegate AVCodecID QueryAvcodecIdCallback(DemuxCtx demuxCtx, AvMediaType index);
        public delegate S32 ReadPacketCallback(DemuxCtx demuxCtx, PacketPtr pkt);
        /// <summary>
        /// Width, height, pixel format and strade are all passed as Int32 next to the raw data
        /// pointer. No buffer size is included.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 RenderCallback(VoidPtr data, Int32 w, Int32 h, Int32 pixFmt, Int32 strade);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ReSizeCallback(R ctx, S32 width, S32 height);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AspectRatioCallback(R ctx, S32 srcw, S32 srch, S32 enableAspect);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 UseOverlayCallback(R ctx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CloseCallback(R ctx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DestoryCallback(R ctx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AudioControlCallback(R ctx, double lVolume, double rVolume);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 HideControlCallback();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void MuteSetCallback(R ctx, S32 vol);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DestoryVideoCallback(R ctx);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DestoryAudioCallback(R ctx);
        /// <summary>
        /// The RenderCallback argument is itself marshalled to a function pointer. That delegate
        /// must also stay referenced on the managed side while native code may still invoke it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetRenderCallback(R ctx, RenderCallback callback);
        /// <summary>
        /// bufSize is forced to a 4-byte unsigned value. The result is a C# long, which is always
        /// 64 bits, so the native prototype must return a 64-bit integer for the value to arrive
        /// intact.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long ReadDataCallback(R ctx, R buff, [MarshalAs(UnmanagedType.U4)]U32 bufSize);
        /// <summary>
        /// offset is a 64-bit value and whence is passed through as a plain S32. Nothing here
        /// interprets whence.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long ReadSeekCallback(R ctx, long offset, S32 whence);


        /// <summary>
        /// The order is fixed to match native code: seven function pointers, then three pointers,
        /// then a 4-byte float. In a 64-bit process, fps sits at offset 80 (7×8 + 3×8).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct VoContext {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public InitVideoCallback InitVideo;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public RenderCallback SetRender;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public RenderOneFrameCallback RenderOneFrame;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ReSizeCallback ReSize;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public AspectRatioCallback AspectRatio;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public UseOverlayCallback UseOverlay;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public DestoryVideoCallback DestoryVideo;
            /// <summary>
            /// These three pointers are opaque to managed code. Nothing in this struct reads or
            /// frees what they point to.
            /// </summary>
            public VoidPtr priv;
            public VoidPtr user_data;
            public VoidPtr user_ctx;
            public float fps;
        }
        /// <summary>
        /// Five function pointers come before priv, so priv is at offset 40 in a 64-bit process and
        /// 20 in a 32-bit one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct AoContext {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public InitAudioCallback InitAudio;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public PlayAudioCallback PlayAudio;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public AudioControlCallback AudioControl;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public MuteSetCallback MuteSet;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public DestoryAudioCallback DestoryAudio;
            public VoidPtr priv;
        }

        /// <summary>
        /// With no explicit values, GenericSourceType is 0 and SourceTypeFlv is 1.
        /// </summary>
        public enum SourceType {
            GenericSourceType,
            SourceTypeFlv,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DownloadInfo {
            public S32 speed;
            public S32 limit_speed;
            public S32 not_enough;
        }
        /// <summary>
        /// This single constant sets the element count of every path and URL buffer below and the
        /// explicit Size of both unions. Changing it changes all of those struct sizes at once.
        /// </summary>
        public const int MaxUriPath = 1024;

        /// <summary>
        /// Under CharSet.Ansi, each char of this ByValArray marshals as one byte, so file_name
        /// takes 1024 bytes. Pack = 0 leaves the default packing in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 0, CharSet = CharSet.Ansi)]
        public struct GenericDemuxInfo {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxUriPath)]
            public char[] file_name;
        }
        [StructLayout(LayoutKind.Sequential, Pack = 0, CharSet = CharSet.Ansi)]
        public struct FlvDemuxInfo {
            public int unused;
        }

        /// <summary>
        /// Both members start at offset 0 and share storage. Writing flv.unused overwrites the
        /// first 4 bytes of unkown.file_name, and the reverse also holds.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi, Size = MaxUriPath)]
        public struct DemuxInfo {
            [FieldOffset(0)]
            public GenericDemuxInfo unkown;
            [FieldOffset(0)]
            public FlvDemuxInfo flv;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FileSourceInfo {
            /// <summary>
            /// ArraySubType I2 marshals each char as two bytes, so this buffer is 2048 bytes. That
            /// is twice the Ansi demux buffer with the same element count.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxUriPath, ArraySubType = UnmanagedType.I2)]
            public char[] file_name;
        }
        [StructLayout(LayoutKind.Sequential)]
        public struct HttpSourceInfo {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxUriPath, ArraySubType = UnmanagedType.I2)]
            public char[] url;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RtspSourceInfo {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxUriPath, ArraySubType = UnmanagedType.I2)]
            public char[] Url;
        }

        /// <summary>
        /// file, http and rtsp overlay the same bytes from offset 0. The union itself records
        /// nothing about which member was last written.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = MaxUriPath)]
        public struct SourceInfo {
            [FieldOffset(0)]
            public FileSourceInfo file;
            [FieldOffset(0)]
            public HttpSourceInfo http;
            [FieldOffset(0)]
            public RtspSourceInfo rtsp;
        }

        /// <summary>
        /// These are plain int codes rather than an enum, so they can be stored directly in S32
        /// fields with no cast.
        /// </summary>
        public const int MediaTypeFile = 0;
        public const int MediaTypeBt = 1;
        public const int MediaTypeHttp = 2;
        public const int MediaTypeRtsp = 3;
        /// <summary>
        /// SourceInfo and DownloadInfo are embedded by value, not by pointer. Their full sizes sit
        /// inline between type and abort, so any size change in them moves abort.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SourceContext {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public InitSourceCallback InitSource;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ReadDataCallback ReadData;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public ReadSeekCallback ReadSeek;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public CloseCallback Close;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public DestoryCallback Destory;
            public VoidPtr priv;
            public S32 type;
            public SourceInfo info;
            public DownloadInfo dl_info;
            public S32 abort;
        }

        /// <summary>
        /// The value is num divided by den. With a time base of {1, 1000}, a start time of 5000
        /// ticks is 5000 × 1 / 1000 = 5 seconds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct AvRational {
            public S32 num;
            public S32 den;
        }

        /// <summary>
        /// Numbering starts at -1, so AvmediaTypeVideo is 0, AvmediaTypeAudio is 1 and so on up to
        /// AvmediaTypeAttachment at 4. AvmediaTypeNb, at 5, is a count rather than a media type.
        /// </summary>
        public enum AvMediaType {
            AvmediaTypeUnknown = -1,  // < Usually treated as AVMEDIA_TYPE_DATA
            AvmediaTypeVideo,
            AvmediaTypeAudio,
            AvmediaTypeData,          // < Opaque data information usually continuous
            AvmediaTypeSubtitle,
            AvmediaTypeAttachment,    // < Opaque data information usually sparse
            AvmediaTypeNb
        }

        /// <summary>
        /// has_video and has_audio are S32 flags, so they stay 4 bytes each. With default packing,
        /// video_start_time lands at offset 8, each AvRational takes 8 bytes from offset 24, and
        /// duration sits at offset 56, for 64 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MediaBaseInfo {
            public S32 has_video;
            public S32 has_audio;
            public long video_start_time;
            public long audio_start_time;
            public AvRational video_time_base;
            public AvRational audio_time_base;
            public AvRational video_frame_rate;
            public AvRational audio_frame_rate;
            public long duration;
        }

        /// <summary>
        /// No CharSet is given, and the C# default is Ansi, so name marshals as 1024 single-byte
        /// chars. start_pos then starts at an 8-byte boundary with no padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MediaInfo {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxUriPath)]
            public char[] name;
            public long start_pos;
            public long file_size;
        }

        /// <summary>
        /// channels, bitsPerSample and sampleRate are each forced to 4-byte unsigned values, while
        /// format stays a signed S32.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 InitAudioCallback(AudioRenderCtx ctx, [MarshalAs(UnmanagedType.U4)]U32 channels,
            [MarshalAs(UnmanagedType.U4)]U32 bitsPerSample, [MarshalAs(UnmanagedType.U4)]U32 sampleRate, S32 format);

        /// <summary>
        /// data is a raw pointer and size is the only bound given. Any copy out of data has to stay
        /// within size bytes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate S32 PlayAudioCallback(AudioRenderCtx ctx, IntPtr data, [MarshalAs(UnmanagedType.U4)]U32 size);
    }
}
