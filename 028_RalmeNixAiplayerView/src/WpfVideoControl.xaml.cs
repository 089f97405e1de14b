using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using NorteTra.AiPlayer.AvCore;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.Aiplayer.DownLoad;

namespace RalmeNix.Aiplayer.View
{
    /// <summary>
    /// The video player of a resource view: 006's AvImpl renders into a WinForms panel hosted here.
    /// The video opens when the control is loaded and starts playing; a paused video shows a big play
    /// button unless IsForbiddenBigPlay. An http video of a cloud item is first downloaded through the
    /// proxy (041's HttpDownLoad) into data\mediaCache and played from there; other sources play as
    /// they are: rtmp and http as a network stream, rtsp as rtsp, anything else as a local file.
    /// </summary>
    public partial class WpfVideoControl : UserControl
    {
        private readonly FrameworkElement _owner;
        private readonly IWebProxy _proxy;
        private readonly bool _isCloudItem;
        private readonly string _mediaUri;
        private AvImpl _avImpl;
        private HttpDownLoad _downLoad;
        private Window _ownerWindow;
        private bool _started;
        private bool _paused;
        private bool _isForbiddenBigPlay;

        public WpfVideoControl(FrameworkElement owner, string uri, IWebProxy proxy, bool isCloudItem)
        {
            InitializeComponent();
            _owner = owner;
            _mediaUri = uri;
            _proxy = proxy;
            _isCloudItem = isCloudItem;
            if (!string.IsNullOrEmpty(uri))
            {
                TextBlockTitle.Text = Path.GetFileName(uri.Replace('/', '\\'));
            }
        }

        /// <summary>
        /// Forbids the big play button; while false it shows whenever the video is paused.
        /// </summary>
        public bool IsForbiddenBigPlay
        {
            get { return _isForbiddenBigPlay; }
            set
            {
                _isForbiddenBigPlay = value;
                UpdateBigPlay();
            }
        }

        public void HideTitleBar()
        {
            TitleBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Starts the opened video, or resumes it when paused.
        /// </summary>
        public void Play()
        {
            if (_avImpl == null)
            {
                return;
            }
            if (!_started)
            {
                _started = _avImpl.Play(AvImpl.CodecFileTypeVideo, 0) == 0;
            }
            else if (_paused)
            {
                _avImpl.Resume();
            }
            _paused = false;
            UpdateBigPlay();
        }

        public void Pause()
        {
            if (_avImpl == null || !_started)
            {
                return;
            }
            _avImpl.Pause();
            _paused = true;
            UpdateBigPlay();
        }

        /// <summary>
        /// Stops a running download and releases the native player; the control plays nothing after.
        /// </summary>
        public void ShutDown()
        {
            if (_downLoad != null)
            {
                _downLoad.DownloadAbort();
                _downLoad = null;
            }
            if (_ownerWindow != null)
            {
                _ownerWindow.Closed -= OwnerWindow_Closed;
                _ownerWindow = null;
            }
            if (_avImpl != null)
            {
                _avImpl.Close(AvImpl.CodecFileTypeVideo);
                _avImpl = null;
            }
            _started = false;
            _paused = false;
        }

        private void WpfVideoControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_avImpl != null || _downLoad != null || string.IsNullOrEmpty(_mediaUri))
            {
                return;
            }
            // The player is released with the owner's window, should the view not be disposed first.
            _ownerWindow = Window.GetWindow(_owner ?? this);
            if (_ownerWindow != null)
            {
                _ownerWindow.Closed += OwnerWindow_Closed;
            }
            if (_isCloudItem && _mediaUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                var localUri = AppDomain.CurrentDomain.BaseDirectory + "\\data\\mediaCache\\" + Md5Utils.GetMd5ValueByRemoteUrl(_mediaUri) + Path.GetExtension(_mediaUri.Replace('/', '\\'));
                Directory.CreateDirectory(Path.GetDirectoryName(localUri));
                LabelDownLoadProcess.Text = "0.0%";
                LabelDownLoadProcess.Visible = true;
                _downLoad = new HttpDownLoad(_proxy)
                {
                    OnDataProcess = (percent, received, total) => Dispatcher.BeginInvoke(new Action(() =>
                    {
                        LabelDownLoadProcess.Text = string.Format("{0:F1}%", percent);
                    })),
                    OnDataComplete = (success, message, error) => Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_downLoad == null)
                        {
                            return;
                        }
                        _downLoad = null;
                        if (!success)
                        {
                            Log.Write(Log.LogType.Info, error, "Http video download failed!", "WpfVideoControl");
                            LabelDownLoadProcess.Text = message;
                            return;
                        }
                        LabelDownLoadProcess.Visible = false;
                        OpenAndPlay(localUri);
                    }))
                };
                _downLoad.StartDownload(localUri, _mediaUri);
                return;
            }
            OpenAndPlay(_mediaUri);
        }

        private void OpenAndPlay(string uri)
        {
            _avImpl = new AvImpl(VideoPanel.Handle);
            var result = Open(_avImpl, uri);
            if (result != AvErrorEnum.Success)
            {
                Log.Write(Log.LogType.Info, "Video open failed: " + result, "WpfVideoControl");
                _avImpl = null;
                return;
            }
            Play();
        }

        /// <summary>
        /// Opens the source in the transport its scheme names (2: rtmp and http streams, 3: rtsp,
        /// 0: a local file), as the audio player does.
        /// </summary>
        internal static AvErrorEnum Open(AvImpl avImpl, string uri)
        {
            if (uri.StartsWith("rtsp://", StringComparison.OrdinalIgnoreCase))
            {
                return avImpl.Open(uri, 3, 0);
            }
            if (uri.StartsWith("rtmp://", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || uri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return avImpl.Open(uri, 2, 0);
            }
            return avImpl.Open(uri, AvImpl.CodecFileTypeAudio, 0);
        }

        private void OwnerWindow_Closed(object sender, EventArgs e)
        {
            ShutDown();
        }

        private void ButtonBigPlay_OnClick(object sender, EventArgs e)
        {
            Play();
        }

        private void VideoPanel_OnResize(object sender, EventArgs e)
        {
            ButtonBigPlay.Left = (VideoPanel.Width - ButtonBigPlay.Width) / 2;
            ButtonBigPlay.Top = (VideoPanel.Height - ButtonBigPlay.Height) / 2;
        }

        private void UpdateBigPlay()
        {
            ButtonBigPlay.Visible = _paused && !_isForbiddenBigPlay;
        }
    }
}
