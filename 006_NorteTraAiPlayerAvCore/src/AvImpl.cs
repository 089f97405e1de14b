/*
 * Wraps a native player library in a managed object. Open turns a media path into a native player
 * context with a source, an audio renderer and, for video, a video renderer that draws either to a
 * window or through a render callback. The control methods then act on that context through its
 * pointer. Pause, Resume, Stop and seeks on anything but local audio first pass a
 * PreventForceOperation gate. The gate refuses requests during a one-second cool-down and later
 * replays the latest refused one through the event methods here. A Close that arrives while Open
 * is still running is deferred and run when Open ends, and Open requires _pAvplay and _pSource to
 * be zero, which Stop, Close and Open's failure paths restore.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using RalmeNix.Utils;
using NorteTra.Aiplayer.Avcore;
using CSharpLibAv;
using static CSharpLibAv.Define;
using CSharpPlayerWrap;

using ErrorCallback = CSharpLibAv.Libav.ErrorCallback;

namespace NorteTra.AiPlayer.AvCore
{
    /// <summary>
    /// Signature for the static OnResetMediaUrlHandle: it receives a media URL and returns the
    /// string handed back to the native reset-URL callback.
    /// </summary>
    public delegate String OnResetMediaUrl(String strMove);
    /// <summary>
    /// Lets Close be deferred: Initializing is set while Open runs, and Closing means a Close
    /// arrived during that time.
    /// </summary>
    enum PlayerState
    {
        Normal,
        Initializing,
        Closing
    }

    /// <summary>
    /// One instance holds at most one native player at a time; the window handle given at
    /// construction fixes the video path and the destroy flag for the object's life.
    /// </summary>
    public class AvImpl
    {
        /// <summary>
        /// These are the suffixes Open rewrites before the path reaches the native source.
        /// </summary>
        private const string Dcf = ".dcf";
        private const string Bak = ".bak";

        /// <summary>
        /// Native player context; zero means nothing is open, and most public methods return a
        /// failure code in that case.
        /// </summary>
        private IntPtr _pAvplay;
        /// <summary>
        /// Managed snapshot of the native player struct, which Pause and Resume re-read from
        /// _pAvplay before checking m_play_status.
        /// </summary>
        private Libav.Avplay _avplay;
        private IntPtr _pSource;
        /// <summary>
        /// The source, audio and video structs are copied out of native memory, have their
        /// function-pointer fields filled in here, and are written back.
        /// </summary>
        private SourceContext _source;
        private IntPtr _pAudio;
        private AoContext _audio;
        private IntPtr _pVideo;
        private VoContext _video;
        /// <summary>
        /// Set only by the test constructor; when present, InitVideo takes the gdi_ functions and
        /// hands this callback to the renderer.
        /// </summary>
        private readonly RenderCallback _wpfRender;
        /// <summary>
        /// Set by InitVideo to the chosen renderer's frame function, the same delegate stored in
        /// the video struct.
        /// </summary>
        public RenderOneFrameCallback DrawFrame;
        /// <summary>
        /// Keyed and valued by URL, it records each URL opened with type 0, 2 or 3, and repeated
        /// URLs are skipped.
        /// </summary>
        private Dictionary<string, string> _mediaList;
        /// <summary>
        /// Index last started by Play. It is -1 after construction, Stop and Close, so Play refuses
        /// an index only while that index is current.
        /// </summary>
        private int _nCurIndex;
        /// <summary>
        /// Zero here makes av_destory and wait_for_completion get flag 1 instead of 0.
        /// </summary>
        private readonly IntPtr _handle;
        /// <summary>
        /// Read by Open to decide whether a video renderer is built, but set only by SetAudioMode
        /// or by Play, so it reflects calls made before Open and not the media being opened.
        /// </summary>
        private bool _bIsAudio;
        /// <summary>
        /// Media type codes for Open: 0 is a local audio file checked on disk, 1 is a local video
        /// file that Open refuses after the same check, and Open also takes 2 and 3 without a disk
        /// check.
        /// </summary>
        public const int CodecFileTypeAudio = 0;
        public const int CodecFileTypeVideo = 1;

        /// <summary>
        /// ErrorRepeatPlay and ErrorStatue share -2, and ErrorAvplayPtrNull and ErrorVideoPtrNull
        /// share -1, so a caller can only tell them apart by which method returned the value.
        /// </summary>
        public const int ErrorAvplayPtrNull = -1;
        public const int ErrorRepeatPlay = -2;
        public const int ErrorCreateThread = -3;
        public const int ErrorStatue = -2;
        public const int ErrorVideoPtrNull = -1;
        private string _strMediaUrl;
        private PreventForceOperation _preventForce;
        /// <summary>
        /// Type from the last Open; SeekTo uses it to let local audio (type 0) skip the gate.
        /// </summary>
        private int _mediaProtocolType;
        /// <summary>
        /// Normal outside Open, Initializing while Open runs, Closing once Close has arrived during
        /// Open.
        /// </summary>
        private volatile PlayerState _playerState = PlayerState.Normal;
        /// <summary>
        /// Argument of a Close deferred during Open, passed back to Close when Open ends.
        /// </summary>
        private volatile int _closeType;
        /// <summary>
        /// Static, so it holds the path from the latest Open on any instance, and the native
        /// reset-URL callback hands this value to OnResetMediaUrlHandle.
        /// </summary>
        public static string MediaUrl;

        /// <summary>
        /// Shared by all instances; when it is null the reset-URL callback returns an empty string.
        /// </summary>
        public static OnResetMediaUrl OnResetMediaUrlHandle;

        /// <summary>
        /// Returns -1 for a missing file, which Open turns into ErrorReadSource for types 0 and 1.
        /// </summary>
        public static long FileSize(string strFileFullPath)
        {
            if (!File.Exists(strFileFullPath))
            {
                return -1;
            }

            FileInfo fInfo = new FileInfo(strFileFullPath);

            return fInfo.Length;
        }

        /// <summary>
        /// Forgets the native pointers without freeing them; it is called only from InitData on a
        /// new object.
        /// </summary>
        private void ZeroPtr()
        {
            _pAvplay = IntPtr.Zero;
            _pSource = IntPtr.Zero;
            _pAudio = IntPtr.Zero;
            _pVideo = IntPtr.Zero;
        }

        /// <summary>
        /// _nCurIndex -1 means no stream is current, so the first Play proceeds with any other
        /// index.
        /// </summary>
        private void InitData()
        {
            _nCurIndex = -1;
            ZeroPtr();

            // Each instance gets its own gate, wired to this object's event methods so that
            // refused requests can be replayed later.
            _preventForce = new PreventForceOperation();
            InitPreventForceOperation();
        }

        private void InitPreventForceOperation()
        {
            _preventForce.InitPreventForceOperation();
            // The gate invokes these from its timer's Elapsed handler, which System.Timers raises
            // on a thread-pool thread, so replayed Stop, Resume, Pause and Seek run off the
            // caller's thread.
            _preventForce.InitPlayCallBack(PlayEvent);
            _preventForce.InitStopCallBack(StopEvent);
            _preventForce.InitResumeCallBack(ResumeEvent);
            _preventForce.InitPauseCallBack(PauseEvent);
            _preventForce.InitSeekCallBack(SeekEvent);

        }

        private void PlayEvent()
        {
        }
        private void StopEvent()
        {
            Stop(0);
        }
        private void ResumeEvent()
        {
            // Goes through the gate again; from the timer the cool-down has just ended, so it
            // passes unless another operation started in between.
            Resume(true);
        }
        private void PauseEvent()
        {
            Pause();
        }
        private void SeekEvent()
        {
            // Replays the seek with the value of the latest Seek request, which the gate stores
            // even when it refuses the request.
            if (_preventForce != null)
            {
                SeekTo(_preventForce.SeekValue, true);
            }            
        }

        /// <summary>
        /// Marks the current operation done and starts the one-second cool-down; each gated control
        /// method calls this on every path after its gate check passes.
        /// </summary>
        private void ResetoperatStatue()
        {
            if (_preventForce != null)
            {
                _preventForce.ResetoperatStatue();
            }
        }

        //与dementor.dll交互时使用

        private readonly ErrorCallback ErrorCallback;
        private readonly Libav.ReSetMediaUrlCallBack ResetMediaUrlCallBack;

        /// <summary>
        /// Window-host constructor: no error listener is set, so OnErrorCallback drops native
        /// errors, and with no _wpfRender InitVideo takes the d3d_ functions.
        /// </summary>
        public AvImpl(IntPtr handle)
        {
            // Held in readonly fields so the delegates passed to native code stay reachable for
            // the object's lifetime.
            ErrorCallback = OnErrorCallback;
            ResetMediaUrlCallBack = OnResetMediaUrlCallBack;

            _handle = handle;
            InitData();
            _mediaList = new Dictionary<string, string>();
        }

        /// <summary>
        /// Holds the Action&lt;int&gt; from the test constructor without keeping it alive; once the
        /// caller's delegate is collected, errors are dropped.
        /// </summary>
        WeakReference _callback;

        /// <summary>
        /// Called by native code with an error code, which it forwards only while the weakly held
        /// target is still an Action&lt;int&gt;.
        /// </summary>
        private void OnErrorCallback(int errorCode)
        {
            if (_callback == null)
            {
                return;
            }
            if (_callback.IsAlive)
            {
                if (_callback.Target != null)
                {
                    var act = _callback.Target as Action<int>;
                    if (act != null)
                    {
                        act(errorCode);
                    }
                }
            }

        }


        //单元测试时使用
        public AvImpl(RenderCallback wpfRender, Action<int> errorCallback)
        {
            // Unlike the window-host constructor, this one leaves _handle zero and sets
            // _wpfRender, so video renders through the gdi_ functions and the callback, and
            // destroy uses flag 1.
            ErrorCallback = OnErrorCallback;
            ResetMediaUrlCallBack = OnResetMediaUrlCallBack;
            _callback = new WeakReference(errorCallback);
            InitData();
            _wpfRender = wpfRender;
            _mediaList = new Dictionary<string, string>();
        }

        //与电影播放器交互时使用
        public AvImpl()
        {
            // Leaves both _handle and _wpfRender unset, so video uses the d3d_ functions with a
            // zero window handle and destroy uses flag 1.
            ErrorCallback = OnErrorCallback;
            ResetMediaUrlCallBack = OnResetMediaUrlCallBack;
            InitData();
            _mediaList = new Dictionary<string, string>();
        }

        //音量初始化大小
        public int InitVol = 8;


        /// <summary>
        /// Copy-patch-write cycle for the source: it points the callbacks at the managed file_
        /// functions and writes the struct back. Open calls it only for type 0, after
        /// alloc_media_source succeeded.
        /// </summary>
        void InitFileSource()
        {
            _source = (SourceContext)Marshal.PtrToStructure(_pSource, typeof(SourceContext));
            _source.InitSource = Source.file_init_source;
            _source.ReadData = Source.file_read_data;
            _source.ReadSeek = Source.file_read_seek;
            _source.Close = Source.file_close;
            _source.Destory = Source.file_destory;
            //调用非托管结构  
            Marshal.StructureToPtr(_source, _pSource, true);
        }

        /// <summary>
        /// Same cycle for the audio renderer with the wave_ functions; _pAudio must already be
        /// allocated.
        /// </summary>
        void InitAudio()
        {
            _audio = (AoContext)Marshal.PtrToStructure(_pAudio, typeof(AoContext));
            _audio.InitAudio = AudioOut.wave_init_audio;
            _audio.PlayAudio = AudioOut.wave_play_audio;
            _audio.MuteSet = AudioOut.wave_mute_set;
            _audio.AudioControl = AudioOut.wave_audio_control;
            _audio.DestoryAudio = AudioOut.wave_destory_audio;
            //调用非托管结构  
            Marshal.StructureToPtr(_audio, _pAudio, false);
        }

        /// <summary>
        /// Picks the d3d_ functions when there is no _wpfRender and the gdi_ functions plus the
        /// render callback otherwise. Open calls it only after a video renderer was allocated.
        /// </summary>
        void InitVideo()
        {
            _video = (VoContext)Marshal.PtrToStructure(_pVideo, typeof(VoContext));
            //嵌入式播放命令走这里并做动态打包
            if (null == _wpfRender)
            {
                _video.InitVideo = VideoOut.d3d_init_video;
                DrawFrame = VideoOut.d3d_render_one_frame;
                _video.ReSize = VideoOut.d3d_re_size;
                _video.AspectRatio = VideoOut.d3d_aspect_ratio;
                _video.UseOverlay = VideoOut.d3d_use_overlay;
                _video.DestoryVideo = VideoOut.d3d_destory_render;
                _video.RenderOneFrame = DrawFrame;
            }
            else
            {
                //音频播放面板
                _video.InitVideo = VideoOut.gdi_init_video;
                _video.SetRender = _wpfRender;
                DrawFrame = VideoOut.gdi_render_one_frame;
                _video.ReSize = VideoOut.gdi_re_size;
                _video.AspectRatio = VideoOut.gdi_aspect_ratio;
                _video.UseOverlay = VideoOut.gdi_use_overlay;
                _video.DestoryVideo = VideoOut.gdi_destory_render;
                _video.RenderOneFrame = DrawFrame;
            }

            //调用非托管结构  
            Marshal.StructureToPtr(_video, _pVideo, false);
        }

        /// <summary>
        /// Frees whichever native objects are still allocated and zeros their pointers, so it is
        /// valid after a partial Open and leaves Open's not-closed check passable.
        /// </summary>
        void FreePlayer()
        {
            if (IntPtr.Zero != _pAvplay)
            {
                Libav.free_avplay_context(_pAvplay);
                _pAvplay = IntPtr.Zero;
            }

            if (IntPtr.Zero != _pSource)
            {
                Libav.free_media_source(_pSource);
                _pSource = IntPtr.Zero;
            }

            if (IntPtr.Zero != _pAudio)
            {
                Libav.free_audio_render(_pAudio);
                _pAudio = IntPtr.Zero;
            }

            if (IntPtr.Zero != _pVideo)
            {
                Libav.free_video_render(_pVideo);
                _pVideo = IntPtr.Zero;
            }
        }


        

        /// <summary>
        /// Returns Success once the player, the source, the audio renderer and, unless _bIsAudio is
        /// set, the video renderer are built and configured; each failure frees what was allocated
        /// and returns the matching AvErrorEnum.
        /// </summary>
        public AvErrorEnum Open(String strMove, int nMediaType, int nRenderType = 0)
        {
            // Suffixes are rewritten first: a.mp4.dcf and a.mp4.bak both become a.mp4, while any
            // other .dcf path, such as a.mp3.dcf, becomes a.mp3.bak.
            if (!string.IsNullOrEmpty(strMove))
            {
                string strMP4Dcf = "mp4.dcf";
                if (strMove.EndsWith(strMP4Dcf))
                {
                    if (strMove.EndsWith(Dcf))
                    {
                        strMove = strMove.Substring(0, strMove.Length - Dcf.Length);
                    }
                }
                else if (strMove.EndsWith(Dcf))
                {
                    strMove = strMove.Substring(0, strMove.Length - Dcf.Length);
                    strMove += Bak;
                }

                string strMP4Bak = "mp4.bak";
                if (strMove.EndsWith(strMP4Bak) && strMove.EndsWith(Bak))
                {
                    strMove = strMove.Substring(0, strMove.Length - Bak.Length);
                }
            }


            // The static MediaUrl takes the rewritten path before any check, so it changes even
            // when Open then fails.
            MediaUrl = strMove;
            // The first lambda marks Open as running. The second, run when the using block is left
            // on any return, sets Normal and then replays a Close that arrived meanwhile with its
            // saved type, or just sets Normal.
            using (new ScopedUtils(() => _playerState = PlayerState.Initializing, () =>
             {
                 if (_playerState == PlayerState.Closing)
                 {
                     _playerState = PlayerState.Normal;
                     Close(_closeType);
                 }
                 else
                 {
                     _playerState = PlayerState.Normal;
                 }
             }))
            {
                _strMediaUrl = strMove;
                _mediaProtocolType = nMediaType;

                // A player from an earlier Open has to be stopped or closed first.
                if (IntPtr.Zero != _pAvplay || IntPtr.Zero != _pSource)
                {
                    return AvErrorEnum.ErrorPlayerOrSourceNotClose;
                }

                //len为FileUrl的长度加1（包括以0结尾的标志字符）
                int len = strMove.Length + 1;
                long sz = 0;
                // Only types 0 and 1 are checked on disk, and the size found is handed to the
                // native source for type 0.
                if (nMediaType == CodecFileTypeAudio || nMediaType == CodecFileTypeVideo)
                {
                    sz = FileSize(_strMediaUrl);
                    if (sz < 0)
                    {
                        return AvErrorEnum.ErrorReadSource;
                    }
                }

                _pAvplay = Libav.alloc_avplay_context();
                if (IntPtr.Zero == _pAvplay)
                {
                    FreePlayer();
                    return AvErrorEnum.ErrorAllocPlayer;
                }

                // Type 0 gets a file source with managed read callbacks, and type 1 is refused
                // after the player context is freed. Types 2 and 3 pass the URL with size 0 and
                // skip InitFileSource.
                switch (nMediaType)
                {
                    //此处用来打开本地音视频文件
                    case CodecFileTypeAudio:
                        _pSource = Libav.alloc_media_source(CodecFileTypeAudio, _strMediaUrl, len, sz);
                        if (IntPtr.Zero == _pSource)
                        {
                            FreePlayer();
                            return AvErrorEnum.ErrorAllocSource;
                        }

                        if (!_mediaList.ContainsKey(_strMediaUrl))
                        {
                            _mediaList.Add(_strMediaUrl, _strMediaUrl);
                        }

                        InitFileSource();
                        break;
                    case CodecFileTypeVideo:
                        FreePlayer();
                        return AvErrorEnum.ErrorAllocSource;
                    case 2:
                        len = _strMediaUrl.Length + 1;
                        _pSource = Libav.alloc_media_source(2, _strMediaUrl, len, 0);
                        if (IntPtr.Zero == _pSource)
                        {
                            FreePlayer();
                            return AvErrorEnum.ErrorAllocSource;
                        }

                        if (!_mediaList.ContainsKey(_strMediaUrl))
                        {
                            _mediaList.Add(_strMediaUrl, _strMediaUrl);
                        }

                        break;
                    case 3:
                        len = _strMediaUrl.Length + 1;
                        _pSource = Libav.alloc_media_source(3, _strMediaUrl, len, 0);
                        if (IntPtr.Zero == _pSource)
                        {
                            FreePlayer();
                            return AvErrorEnum.ErrorAllocSource;
                        }

                        if (!_mediaList.ContainsKey(_strMediaUrl))
                        {
                            _mediaList.Add(_strMediaUrl, _strMediaUrl);
                        }
                        break;
                }

                // Depends on _bIsAudio rather than nMediaType, so SetAudioMode must precede Open
                // to skip the video renderer; Play sets _bIsAudio only after a player is open.
                int nCodecType = _bIsAudio ? CodecFileTypeAudio : CodecFileTypeVideo;
                // Passes both callbacks from their fields, which keeps the delegates reachable
                // while native code holds them.
                if (Libav.initialize(_pAvplay, _pSource, ResetMediaUrlCallBack, ErrorCallback, InitVol) != 0)
                {
                    FreePlayer();
                    return AvErrorEnum.ErrorInitPlayer;
                }

                _pAudio = Libav.alloc_audio_render();
                if (IntPtr.Zero == _pAudio)
                {
                    FreePlayer();
                    return AvErrorEnum.ErrorAllocAudioRender;
                }

                //仅视频文件初始化视频数据
                if (nCodecType == CodecFileTypeVideo)
                {
                    _pVideo = Libav.alloc_video_render(_handle);
                    if (IntPtr.Zero == _pVideo)
                    {
                        FreePlayer();
                        return AvErrorEnum.ErrorAllocVideoRender;
                    }
                }

                InitAudio();
                if (nCodecType == CodecFileTypeVideo)
                {
                    InitVideo();
                    Libav.configure(_pAvplay, _pVideo, 3);
                }

                Libav.configure(_pAvplay, _pAudio, 2);

                if (nCodecType == CodecFileTypeVideo)
                {
                    Libav.video_width(_pAvplay);
                    Libav.video_height(_pAvplay);
                }

                Libav.enable_calc_frame_rate(_pAvplay);
                Libav.enable_calc_bit_rate(_pAvplay);

                // Snapshot taken after setup; Pause and Resume re-read it before relying on
                // m_play_status.
                _avplay = (Libav.Avplay)Marshal.PtrToStructure(_pAvplay, typeof(Libav.Avplay));
                return AvErrorEnum.Success;
            }
        }

        /// <summary>
        /// Reached from native code through ResetMediaUrlCallBack. It passes the static MediaUrl,
        /// not this instance's _strMediaUrl, to the shared handler and returns its answer.
        /// </summary>
        private string OnResetMediaUrlCallBack()
        {
            if (null != OnResetMediaUrlHandle)
            {
                return OnResetMediaUrlHandle.Invoke(MediaUrl);
            }
            return String.Empty;
        }

        /// <summary>
        /// Starts stream index at position fact without the gate. A missing player or an index
        /// equal to the current one gets ErrorRepeatPlay, and the index is recorded only after
        /// av_start returns 0.
        /// </summary>
        public int Play(int nCodecType, int index, double fact = 0)
        {
            if (_nCurIndex == index || _pAvplay == IntPtr.Zero)
            {
                return ErrorRepeatPlay;
            }
            // Set before av_start, so even a failed start changes what the next Open builds.
            _bIsAudio = nCodecType == CodecFileTypeAudio;
            if (Libav.av_start(_pAvplay, fact, index) != 0)
            {
                return ErrorCreateThread;
            }
            _nCurIndex = index;

            return 0;

            
        }

        /// <summary>
        /// 暂停播放
        /// </summary>
        /// <returns></returns>
        public int Pause()
        {
            // A refused request returns ErrorRepeatPlay at once; the gate keeps it as the pending
            // operation and may replay it through PauseEvent when the cool-down ends.
            if (_preventForce != null)
            {
                if (!_preventForce.Pause())
                {
                    return ErrorRepeatPlay;
                }                
            }
            if (IntPtr.Zero == _pAvplay)
            {
                ResetoperatStatue();
                return ErrorAvplayPtrNull;
            }

            // Pausing is allowed only from Playing or Inited; any other status counts as a repeat.
            _avplay = (Libav.Avplay)Marshal.PtrToStructure(_pAvplay, typeof(Libav.Avplay));
            if (_avplay.m_play_status == Libav.PlayStatus.Playing || _avplay.m_play_status == Libav.PlayStatus.Inited)
            {
                Libav.av_pause(_pAvplay);
                ResetoperatStatue();
                return 0;
            }
            else
            {
                ResetoperatStatue();
                return ErrorRepeatPlay;
            }
        }

        /// <summary>
        /// 继续播放
        /// </summary>
        /// <returns></returns>
        public int Resume(bool delay = true)
        {
            // With delay false, as Stop calls it, both the gate and ResetoperatStatue are skipped,
            // leaving the gate state to Stop.
            if (_preventForce != null & delay)
            {
                if (!_preventForce.Resume())
                {
                    return ErrorRepeatPlay;
                }
            }
            if (IntPtr.Zero == _pAvplay)
            {
                if (delay)
                {
                    ResetoperatStatue();
                }
                return ErrorAvplayPtrNull;
            }

            _avplay = (Libav.Avplay)Marshal.PtrToStructure(_pAvplay, typeof(Libav.Avplay));
            // Resuming is allowed only from Paused or Inited; any other status counts as a repeat.
            if (_avplay.m_play_status == Libav.PlayStatus.Paused || _avplay.m_play_status == Libav.PlayStatus.Inited)
            {
                Libav.av_resume(_pAvplay);
                if (delay)
                {
                    ResetoperatStatue();
                }
                return 0;
            }
            else
            {
                if (delay)
                {
                    ResetoperatStatue();
                }
                return ErrorRepeatPlay;
            }
        }

        /// <summary>
        /// Destroys the native player through the gate: it returns -2 when the gate refuses, -1
        /// when there is no player and 0 after destroying.
        /// </summary>
        public int Stop(int nCodecType)
        {
            if (_preventForce != null)
            {
                if (!_preventForce.Stop())
                {
                    return -2;
                }
            }
            if (IntPtr.Zero == _pAvplay)
            {
                ResetoperatStatue();
                return -1;
            }
            // A paused player is resumed, outside the gate, before it is destroyed.
            Resume(false);

            // The flag is 1 with no window handle and 0 otherwise, the same rule Close and
            // WaitForCompletion use.
            Libav.av_destory(_pAvplay, IntPtr.Zero == _handle ? 1 : 0);
            // Only _pAvplay and _pSource are cleared, which is what Open checks, and _nCurIndex -1
            // lets Play start any index again.
            _pAvplay = IntPtr.Zero;
            _pSource = IntPtr.Zero;
            _nCurIndex = -1;
            ResetoperatStatue();
            return 0;
        }

        public int WaitForCompletion()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }
            Libav.wait_for_completion(_pAvplay, IntPtr.Zero == _handle ? 1 : 0);

            return 0;
        }

        /// <summary>
        /// Unlike Stop, Close bypasses the gate and does not resume first.
        /// </summary>
        public int Close(int nCodecType)
        {
            //获取在Initialize状态中的关闭请求
            if (_playerState == PlayerState.Initializing)
            {
                // Deferred close: Open's exit lambda calls Close again with this type once setup
                // ends, and 0 is returned now.
                _closeType = nCodecType;
                _playerState = PlayerState.Closing;
                return 0;
            }
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }
            Libav.av_destory(_pAvplay, IntPtr.Zero == _handle ? 1 : 0);
            _pAvplay = IntPtr.Zero;
            _pSource = IntPtr.Zero;
            _nCurIndex = -1;
            return 0;
        }

        /// <summary>
        /// fact goes straight to av_seek; Position derives it as a share of the duration.
        /// </summary>
        public int SeekTo(double fact, bool delay = true)
        {
            // Local audio seeks bypass the gate, and _pAvplay may still be zero here.
            if (_mediaProtocolType == CodecFileTypeAudio)
            {
                if (IntPtr.Zero == _pAvplay)
                {
                    return ErrorAvplayPtrNull;
                }
                Libav.av_seek(_pAvplay, fact);
                return 0;
            }
            if (_preventForce != null)
            {
                // The gate stores fact as SeekValue even when it refuses, so a later SeekEvent
                // seeks to the latest requested value.
                if (!_preventForce.Seek(fact))
                {
                    return ErrorRepeatPlay;
                }

            }
            if (IntPtr.Zero == _pAvplay)
            {
                ResetoperatStatue();
                return ErrorAvplayPtrNull;
            }

            Libav.av_seek(_pAvplay, fact);
            ResetoperatStatue();
            return 0;
        }

        /// <summary>
        /// seek定位方法(针对网络文件定位)
        /// </summary>
        /// <param name="pos"></param>
        public void Position(double pos)
        {
            // Example: pos 30000 with a duration of 120000 ms gives fact 0.25.
            double fact = pos / GetDuration();
            SeekTo(fact);
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        /// <param name="vol"></param>
        public int SetVolume(double vol)
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }
            // Scaled by 10 and passed as both volume arguments, so vol 0.5 becomes 5.
            vol *= 10;
            Libav.av_volume(_pAvplay, vol, vol);
            return 0;
        }

        /// <summary>
        /// 全屏控制
        /// </summary>
        /// <param name="bFullScreen"></param>
        /// <returns></returns>
        public int FullScreen(bool bFullScreen)
        {
            return 0;
        }

        /// <summary>
        /// 获取当前的播放时间
        /// </summary>
        public double GetCurrentPlayTime()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }

            return Libav.av_curr_play_time(_pAvplay);
        }

        /// <summary>
        /// 获取文件时长
        /// </summary>
        /// <returns>(毫秒)</returns>
        public double GetDuration()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return 0;
            }

            double sz = Libav.av_duration(_pAvplay);

            // A negative native duration is reported as 1000, and with no player the result is 0.
            return sz < 0 ? 1000 : sz;
        }

        /// <summary>
        /// 获取视频宽度
        /// </summary>
        /// <returns></returns>
        public int GetVideoWidth()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }

            return Libav.video_width(_pAvplay);
        }

        /// <summary>
        /// 获取视频高度
        /// </summary>
        /// <returns></returns>
        public int GetVideoHeight()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }

            return Libav.video_height(_pAvplay);
        }

        /// <summary>
        /// 设置视频预览区域
        /// </summary>
        /// <param name="nWidth"></param>
        /// <param name="nHeight"></param>
        /// <returns></returns>
        public int ReSize(int nWidth, int nHeight)
        {
            // _pVideo is set only when Open built a video renderer, so audio-only opens return -1.
            // The call goes through the function InitVideo stored in _video.
            if (IntPtr.Zero == _pVideo)
            {
                return -1;
            }

            _video.ReSize(_pVideo, nWidth, nHeight);

            return 0;
        }

        public int SetVideoFillAllWindow(int nFillFull)
        {
            if (IntPtr.Zero == _pVideo)
            {
                return -1;
            }

            // The sizes become -1 when no player is open, and they are passed to the renderer's
            // aspect-ratio function together with nFillFull.
            int nWidth = GetVideoWidth();
            int nHeight = GetVideoHeight();
            _video.AspectRatio(_pVideo, nWidth, nHeight, nFillFull);

            return 0;
        }

        /// <summary>
        /// Only affects an Open that comes after it, and only a Play with a codec type other than 0
        /// sets _bIsAudio back to false.
        /// </summary>
        public void SetAudioMode()
        {
            _bIsAudio = true;
        }
        //获取当前播放状态
        public int GetPlayState()
        {
            if (IntPtr.Zero == _pAvplay)
            {
                return -1;
            }
            // Native state code as an int, or -1 when no player is open.
            return Libav.get_play_state(_pAvplay);
        }
    }
}
