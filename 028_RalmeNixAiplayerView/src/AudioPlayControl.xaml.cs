using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NorteTra.AiPlayer.AvCore;
using NorteTra.Aiplayer.Avcore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.GlobalLanguage;
using CoreAudioSimple.EventHandler;
using CoreAudioSimple.Win32;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils;
using Timer = System.Timers.Timer;

namespace RalmeNix.Aiplayer.View
{
	public partial class AudioPlayControl : UserControl
	{
		/// <summary>
		/// States read by the CurrentStatus setter and by ButtonPlayClick; None means opened but
		/// not started, Stopped means Stop has run and the next play click reopens the source.
		/// </summary>
		public enum MediaStatus
		{
			None,
			Stopped,
			Paused,
			Running
		}

		/// <summary>
		/// Static, so a handler set here receives the events of every instance; raised by the
		/// second constructor and by RefreshPlayer once the source is open.
		/// </summary>
		public static Action<AudioPlayControl> OpenPlayerEvent;

		/// <summary>
		/// Raised by TimerElapsed when play time reaches DbEndTime; exceptions from the handler are
		/// logged and swallowed.
		/// </summary>
		public static Action<AudioPlayControl> PlayEndEvent;

		/// <summary>
		/// Raised as the last step of ClosePlay.
		/// </summary>
		public static Action CloseAudioPlayerEvent;

		/// <summary>
		/// Raised when opening the cached local file in AudioPlayControlLoaded returns a negative
		/// AvErrorEnum.
		/// </summary>
		public static Action ErrorEvent;

		public DeviceStateChangedEventHandler DeviceStateChanged;

		private IWebProxy _proxy;

		/// <summary>
		/// Replaced by a new instance on each InitializationPlaySource call; every playback call
		/// goes through it.
		/// </summary>
		private AvImpl _myAvImpl;
		/// <summary>
		/// One-shot 200 ms timer that sets _canAgainClick back to true, blocking repeated play
		/// clicks.
		/// </summary>
		private readonly Timer _clickTimer;
		private AudioPlayControl.MediaStatus _currentStatus;

		private string _hotId;

		private ImageSource _btnPlayImg;

		private ImageSource _btnPauseImg;

		private ImageSource _btnMuteImg;

		private ImageSource _btnUnmuteImg;

		private string _localUri;

		private bool _autoStart;

		/// <summary>
		/// Start offset in seconds from the second constructor; Start divides it by the duration to
		/// get a fraction. Stays 0 with the first constructor.
		/// </summary>
		private readonly double _dbPosition;

		/// <summary>
		/// Set by the process timer on its first tick; while true TimerElapsed leaves the slider
		/// value alone.
		/// </summary>
		private bool _isSliderMoveing;

		/// <summary>
		/// Clip length computed in MediaPlayControlBarMediaOpened and used as slider maximum when
		/// there is no end time.
		/// </summary>
		private TimeSpan _realTotalTime;

		private bool _isVolumeMoveing;

		/// <summary>
		/// Slider volume saved on mute and restored on unmute.
		/// </summary>
		private double _volumeNum;

		private bool _isMute;

		/// <summary>
		/// Makes TimerElapsed apply the slider volume once, after play time is past 0; Stop sets it
		/// again.
		/// </summary>
		private bool _needSetVolume;

		private bool _isHttp;

		private bool _canAgainClick;

		/// <summary>
		/// Keeps the jump to DbBeginTime to once per play; Stop clears it.
		/// </summary>
		private bool _isRelocated;

		/// <summary>
		/// Non-null while a download is under way; both completion callbacks clear it and ClosePlay
		/// stops it.
		/// </summary>
		private IDownloadService _downLoad;

		private Timer _processTimer;

		/// <summary>
		/// Full width saved by the first UiMini, restored by UiNomal.
		/// </summary>
		private double _tempWidth;

		/// <summary>
		/// 500 ms polling timer; a System.Timers.Timer raises Elapsed on a thread-pool thread, so
		/// TimerElapsed marshals its UI work to the dispatcher.
		/// </summary>
		private readonly Timer _timer = new Timer(500);

		public event RoutedEventHandler OnbtnAudioClose;

		public event RoutedEventHandler OnbtnAudioPush;

		public event RoutedEventHandler OnbtnAudioAdvancedPush;

		public event RoutedEventHandler OnbtnAudioMini;

		public event RoutedEventHandler OnbtnAudioNomal;

		public event RoutedEventHandler OnbtnAudioMax;

		/// <summary>
		/// The play buttons stay enabled in every state; the stop button is enabled only in Running
		/// and Paused. Values outside the enum leave the buttons unchanged.
		/// </summary>
		private AudioPlayControl.MediaStatus CurrentStatus
		{
			get
			{
				return this._currentStatus;
			}
			set
			{
				this._currentStatus = value;
				switch (this._currentStatus)
				{
					case AudioPlayControl.MediaStatus.None:
						{
							this.ButtonPlay.IsEnabled = true;
							this.miniButtonPlay.IsEnabled = true;
							ButtonStop.IsEnabled = false;
							break;
						}
					case AudioPlayControl.MediaStatus.Stopped:
						{
							this.ButtonPlay.IsEnabled = true;
							this.miniButtonPlay.IsEnabled = true;
							ButtonStop.IsEnabled = false;
							break;
						}
					case AudioPlayControl.MediaStatus.Running:
						{
							this.ButtonPlay.IsEnabled = true;
							this.miniButtonPlay.IsEnabled = true;
							ButtonStop.IsEnabled = true;
							break;
						}
					case AudioPlayControl.MediaStatus.Paused:
						{
							this.ButtonPlay.IsEnabled = true;
							this.miniButtonPlay.IsEnabled = true;
							ButtonStop.IsEnabled = true;
							break;
						}
					default:
						{
							return;
						}
				}
			}
		}

		/// <summary>
		/// Seconds played since DbBeginTime; TimerElapsed copies it into the time slider.
		/// </summary>
		private double CurrentPosition
		{
			get;
			set;
		}

		private double MaxTime
		{
			get;
			set;
		}

		public bool RefeshTime
		{
			get;
			set;
		}

		/// <summary>
		/// The first constructor sets -1; the second leaves the default 0 when beginTime is not
		/// positive. TimerElapsed only applies a start jump when this is above 0.
		/// </summary>
		public double DbBeginTime
		{
			get;
			set;
		}

		/// <summary>
		/// Values of 0 or below mean play to the end of the media; the first constructor sets -1.
		/// </summary>
		public double DbEndTime
		{
			get;
			set;
		}

		/// <summary>
		/// Id passed to the second constructor, null otherwise.
		/// </summary>
		public string HotId
		{
			get
			{
				return this._hotId;
			}
		}

		public string MediaUri
		{
			get;
			private set;
		}

		/// <summary>
		/// Starts play, computes the clip length, then queues the slider maximum. This dispatcher
		/// item is queued after the one Start queued at the same priority, so its value is the one
		/// left. Example: DbBeginTime 10, DbEndTime 40 gives a maximum of 30 s.
		/// </summary>
		private void MediaThreadCallBack()
		{
			this.Start();
			this.MediaPlayControlBarMediaOpened();
			base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
			{
				if (this.DbEndTime <= 0)
				{
					this.SliderTime.MaxValue = this._realTotalTime.TotalSeconds;
					return;
				}
				this.SliderTime.MaxValue = this.DbEndTime - this.DbBeginTime;
			}));
			this._timer.Elapsed += new ElapsedEventHandler(this.TimerElapsed);
		}

		/// <summary>
		/// Returns at once when a constructor bailed out with no MediaUri, since the images and
		/// player are then never set up.
		/// </summary>
		private void AudioPlayControlLoaded(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(this.MediaUri))
			{
				return;
			}
			this._btnPlayImg = this.GetImage("pack://application:,,,/RalmeNix.AiPlayer;component/Themes/Default/Image/btnPlay.png", -1, -1);
			this._btnPauseImg = this.GetImage("pack://application:,,,/RalmeNix.AiPlayer;component/Themes/Default/Image/btnPause.png", -1, -1);
			this._btnMuteImg = this.GetImage("pack://application:,,,/RalmeNix.AiPlayer;component/Themes/Default/Image/btnMute.png", -1, -1);
			this._btnUnmuteImg = this.GetImage("pack://application:,,,/RalmeNix.AiPlayer;component/Themes/Default/Image/btnUnmute.png", -1, -1);
			// For these URIs InitializationPlaySource opens nothing while _localUri is empty, so
			// the open happens here from the cache file.
			if (this.MediaUri.StartsWith("http://") && !this.MediaUri.StartsWith(ServerUriService.HTTP_AUDIO_URL))
			{
				this.TextBlockDownLoadProcess.Visibility = Visibility.Collapsed;
				this._localUri = AppDomain.CurrentDomain.BaseDirectory + "\\data\\mediaCache\\" + Md5Utils.GetMd5ValueByRemoteUrl(this.MediaUri) + Path.GetExtension(this.MediaUri.Replace('/', '\\'));
				if (!File.Exists(this._localUri))
				{
					// The cache folder must exist before the download writes into it.
					Directory.CreateDirectory(Path.GetDirectoryName(this._localUri));
					this.TextBlockDownLoadProcess.Text = "0.0%";
					this._downLoad = BusinessFactory.GetInstance().GetDownloadService();
					// The P format multiplies by 100, so 0.25 is shown as 25.00 % in the current
					// culture's layout.
					this._downLoad.OnProcess = new Action<float, long, long>((percent, received, total) =>
					{
						this.Dispatcher.Invoke(new Action(() =>
						{
							this.TextBlockDownLoadProcess.Text = string.Format("{0:P}", percent);
						}), new object[0]);
					});
					this._downLoad.OnReturnComplete = new Action<bool, string, object>((success, message, error) =>
					{
						// Cleared so that ClosePlay does not try to stop a finished download.
						this._downLoad = null;
						if (error != null)
						{
							this.Dispatcher.Invoke(new Action(() =>
							{
								this.TextBlockDownLoadProcess.Foreground = new SolidColorBrush(Colors.Red);
							}), new object[0]);
							Log.Write(Log.LogType.Info, error, "Http media download failed!", "HttpDownLoadCompleted");
						}
						// Queued even when error is set; a failed Open then raises ErrorEvent and
						// leaves the progress grid visible.
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							this._myAvImpl.SetAudioMode();
							// Negative AvErrorEnum values count as failure here.
							if (this._myAvImpl.Open(this._localUri, 0, 0) < 0)
							{
								if (ErrorEvent != null)
								{
									ErrorEvent();
								}
								return;
							}
							this.GridDownLoadProcess.Visibility = Visibility.Collapsed;
							this.TimeStart();
						}), new object[0]);
					});
					this.GridDownLoadProcess.Visibility = Visibility.Visible;
					// Return so that opening waits for OnReturnComplete.
					this._downLoad.DownFile(this.MediaUri, this._localUri, null, null, null, "0", false);
					return;
				}
				// The cached file already exists, so it is opened straight away.
				this._myAvImpl.SetAudioMode();
				if (this._myAvImpl.Open(this._localUri, 0, 0) < 0)
				{
					if (ErrorEvent != null)
					{
						ErrorEvent();
					}
					return;
				}
				this.TimeStart();
			}
		}

		/// <summary>
		/// The first check avoids dispatching while not running; the state is checked again on the
		/// UI thread because it may have changed in between.
		/// </summary>
		private void TimerElapsed(object sender, ElapsedEventArgs e)
		{
			if (this.CurrentStatus != AudioPlayControl.MediaStatus.Running)
			{
				return;
			}
			this.SliderTime.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				if (this._myAvImpl == null || this.CurrentStatus != AudioPlayControl.MediaStatus.Running)
				{
					return;
				}
				double playTime = this._myAvImpl.GetCurrentPlayTime();
				// End of the clip window: pause, tell the host, reset the position.
				if (this.DbEndTime > 0 && this._myAvImpl.GetCurrentPlayTime() >= this.DbEndTime)
				{
					this.Pause();
					if (PlayEndEvent != null)
					{
						try
						{
							PlayEndEvent(this);
						}
						catch (Exception ex)
						{
							Log.Write(Log.LogType.Info, ex.StackTrace, "PlayEndEvent执行错误!", "");
						}
					}
					this.CurrentPosition = 0;
				}
				else if (this.DbBeginTime > 0 && playTime < this.DbBeginTime && !this._isRelocated)
				{
					this.CurrentPosition = 0;
					double relocatePosition = this.DbBeginTime / this._myAvImpl.GetDuration();
					this._myAvImpl.SeekTo(relocatePosition, true);
					this._isRelocated = true;
				}
				else
				{
					// Truncated to whole seconds, so 75.9 shows as 00:01:15.
					TimeSpan currentTime = TimeSpan.FromSeconds((double)((int)this._myAvImpl.GetCurrentPlayTime()));
					this.TextBlockCurrentTime.Text = currentTime.ToString();
					this.CurrentPosition = this._myAvImpl.GetCurrentPlayTime() - this.DbBeginTime;
				}
				int playState = this._myAvImpl.GetPlayState();
				// Play states 3 and 4 from AvImpl lead to a full Stop.
				if (playState == 3 || playState == 4)
				{
					this.Stop();
				}
				if (!this._isSliderMoveing)
				{
					this.SliderTime.Value = this.CurrentPosition;
				}
				// The deferred volume is applied once play time has moved past 0 and the user is
				// not dragging the volume slider.
				if (this._needSetVolume && !this._isVolumeMoveing && playTime > 0)
				{
					this._myAvImpl.SetVolume(this.SliderVolume.Value);
					this._needSetVolume = false;
				}
			}));
		}

		/// <summary>
		/// On either early return the control stays uninitialized: MediaUri is null, so
		/// AudioPlayControlLoaded and Stop return at once. DbBeginTime and DbEndTime of -1 switch
		/// off the clip window checks in TimerElapsed.
		/// </summary>
		public AudioPlayControl(string mediaUri, out AvErrorEnum avErrorEnum, IWebProxy proxy, bool isAutoStart = false)
		{
			this.InitializeComponent();
			if (Win32MMDeviceAPI.waveOutGetNumDevs() == 0)
			{
				avErrorEnum = AvErrorEnum.ErrorAudioDevice;
				return;
			}
			if (string.IsNullOrEmpty(mediaUri))
			{
				avErrorEnum = AvErrorEnum.err_other_media_source_is_null_or_empty;
				return;
			}
			this.DbBeginTime = -1;
			this.DbEndTime = -1;
			this._isVolumeMoveing = false;
			this._canAgainClick = true;
			this._isHttp = false;
			this._clickTimer = new Timer(200)
			{
				AutoReset = false
			};
			this._clickTimer.Elapsed += new ElapsedEventHandler(this.ClickTimer_Elapsed);
			this.MaxTime = 0;
			this.CurrentPosition = 0;
			this.MediaUri = mediaUri;
			base.IsEnabled = false;
			avErrorEnum = AvErrorEnum.Success;
			// Opening runs off the UI thread; enabling the control and TimeStart are sent back to
			// it, and the seek timer is created before TimeStart.
			AsyncInvokeUtils.Invoke(new AsyncInvokeUtils.InvokeMethodHandler(() => {
				this.Initialization();
				DispatcherUtils.Invoke(new Action(() =>
				{
					this.IsEnabled = true;
				}));
				this.CreateProcessTimer();
				DispatcherUtils.Invoke(new Action(() =>
				{
					this.TimeStart();
				}));
			}));
			this.SliderVolume.Value = 10;
			this.SliderVolume.Maximum = 10;
			this._needSetVolume = true;
			this._autoStart = isAutoStart;
			this._proxy = proxy;
		}

		/// <summary>
		/// Like the first constructor, but sets a clip window and raises OpenPlayerEvent before
		/// TimeStart. Example: beginTime 30 with a 120 s source makes Start play from 0.25.
		/// </summary>
		public AudioPlayControl(string mediaUri, out AvErrorEnum avErrorEnum, double beginTime, double endTime, IWebProxy proxy, bool isAutoStart = false, string hotId = null)
		{
			this.InitializeComponent();
			this._hotId = hotId;
			if (Win32MMDeviceAPI.waveOutGetNumDevs() == 0)
			{
				avErrorEnum = AvErrorEnum.ErrorAudioDevice;
				return;
			}
			if (string.IsNullOrEmpty(mediaUri))
			{
				avErrorEnum = AvErrorEnum.err_other_media_source_is_null_or_empty;
				return;
			}
			if (beginTime > 0)
			{
				this.DbBeginTime = beginTime;
			}
			this.DbEndTime = endTime;
			this._dbPosition = beginTime;
			this._isVolumeMoveing = false;
			this._canAgainClick = true;
			this._isHttp = false;
			this._clickTimer = new Timer(200)
			{
				AutoReset = false
			};
			this._clickTimer.Elapsed += new ElapsedEventHandler(this.ClickTimer_Elapsed);
			this.MaxTime = 0;
			this.CurrentPosition = 0;
			base.IsEnabled = false;
			this.MediaUri = mediaUri;
			avErrorEnum = AvErrorEnum.Success;
			AsyncInvokeUtils.Invoke(new AsyncInvokeUtils.InvokeMethodHandler(() => {
				this.Initialization();
				DispatcherUtils.Invoke(new Action(() =>
				{
					this.IsEnabled = true;
				}));
				this.CreateProcessTimer();
				DispatcherUtils.Invoke(new Action(() =>
				{
					if (OpenPlayerEvent != null)
					{
						OpenPlayerEvent(this);
					}
					this.TimeStart();
				}));
			}));
			this.SliderVolume.Value = 10;
			this.SliderVolume.Maximum = 10;
			this._needSetVolume = true;
			this._proxy = proxy;
			this._autoStart = isAutoStart;
		}

		/// <summary>
		/// Needs an opened _myAvImpl. Play takes the start as a fraction of the duration. The
		/// polling timer is already running from TimeStart.
		/// </summary>
		public void Start()
		{
			this._timer.Elapsed += new ElapsedEventHandler(this.TimerElapsed);
			double position = this._dbPosition / this._myAvImpl.GetDuration();
			this._myAvImpl.Play(0, 0, position);
			base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
			{
				if (this.DbEndTime < 0)
				{
					this.SliderTime.MaxValue = this._myAvImpl.GetDuration();
					return;
				}
				this.SliderTime.MaxValue = this.DbEndTime - this.DbBeginTime;
			}));
			this.CurrentStatus = AudioPlayControl.MediaStatus.Running;
			this.ButtonPlay.ImageSource = this._btnPauseImg;
			this.miniButtonPlay.ImageSource = this._btnPauseImg;
			this.ButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Pause");
			this.miniButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Pause");
			this._myAvImpl.SetVolume(this.SliderVolume.Value);
		}

		/// <summary>
		/// Only acts while Running; stopping the timer freezes the slider and the time text.
		/// </summary>
		public void Pause()
		{
			if (this.CurrentStatus != AudioPlayControl.MediaStatus.Running)
			{
				return;
			}
			this._myAvImpl.Pause();
			this.CurrentStatus = AudioPlayControl.MediaStatus.Paused;
			this.ButtonPlay.ImageSource = this._btnPlayImg;
			this.miniButtonPlay.ImageSource = this._btnPlayImg;
			this.ButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Play");
			this.miniButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Play");
			this._timer.Stop();
		}

		/// <summary>
		/// Resumes whatever the state and enables the time slider, which Stop disabled, then
		/// restarts polling.
		/// </summary>
		public void Play()
		{
			this._myAvImpl.Resume(true);
			this.CurrentStatus = AudioPlayControl.MediaStatus.Running;
			this.SliderTime.IsEnabled = true;
			this.ButtonPlay.ImageSource = this._btnPauseImg;
			this.miniButtonPlay.ImageSource = this._btnPauseImg;
			this.ButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Pause");
			this.miniButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Pause");
			this._timer.Start();
		}

		/// <summary>
		/// Resets everything so the next play click takes the Stopped path and reopens the source;
		/// clearing _isRelocated repeats the start jump, and _needSetVolume reapplies the volume.
		/// </summary>
		public void Stop()
		{
			if (string.IsNullOrEmpty(this.MediaUri))
			{
				return;
			}
			this._canAgainClick = true;
			this._timer.Stop();
			this._myAvImpl.Stop(0);
			this.CurrentStatus = AudioPlayControl.MediaStatus.Stopped;
			this.CurrentPosition = 0;
			this.ButtonPlay.ImageSource = this._btnPlayImg;
			this.miniButtonPlay.ImageSource = this._btnPlayImg;
			this.ButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Play");
			this.miniButtonPlay.ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_Play");
			this.SliderTime.Value = 0;
			this.SliderTime.IsEnabled = false;
			this.TextBlockCurrentTime.Text = "";
			this._isRelocated = false;
			this._needSetVolume = true;
		}

		/// <summary>
		/// Forwards the close click to the host.
		/// </summary>
		private void AudioButtonClose_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.OnbtnAudioClose != null)
			{
				this.OnbtnAudioClose(sender, e);
			}
		}

		/// <summary>
		/// Switches to the mini layout before telling the host.
		/// </summary>
		private void AudioButtonMini_OnClick(object sender, RoutedEventArgs e)
		{
			this.UiMini();
			if (this.OnbtnAudioMini != null)
			{
				this.OnbtnAudioMini(sender, e);
			}
		}

		private void AudioButtonPush_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.OnbtnAudioPush != null)
			{
				this.OnbtnAudioPush(sender, e);
			}
		}

		public void AudioVisible()
		{
			AudioButtonClose.Visibility = Visibility.Visible;
		}

		public void MaxVisible(bool visible)
		{
			ButtonMax.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
		}

		public void MiniVisible()
		{
			AudioMini.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// If the server URL fails to load, MediaUri is rewritten to the system audio URL and
		/// opened once more; the rewritten MediaUri stays.
		/// </summary>
		private AvErrorEnum Initialization()
		{
			AvErrorEnum avErrorEnum = this.InitializationPlaySource();
			if (avErrorEnum == AvErrorEnum.err_http_media_load_failed)
			{
				this.MediaUri = this.MediaUri.Replace(ServerUriService.HTTP_AUDIO_URL, ServerUriService.SYS_HTTP_AUDIO_URL);
				avErrorEnum = this.InitializationPlaySource();
			}
			return avErrorEnum;
		}

		private AvErrorEnum InitializationPlaySource()
		{
			this._myAvImpl = new AvImpl();
			AvErrorEnum avErrorEnum1;
			this._myAvImpl.SetAudioMode();
			string str = this.MediaUri.Substring(0, 7);
			if (str == "rtmp://" || this.MediaUri.StartsWith(ServerUriService.HTTP_AUDIO_URL) || this.MediaUri.StartsWith(ServerUriService.SYS_HTTP_AUDIO_URL))
			{
				this._isHttp = true;
				avErrorEnum1 = this._myAvImpl.Open(this.MediaUri, 2, 0);
			}
			else if (str == "http://")
			{
				if (string.IsNullOrEmpty(this._localUri))
				{
					avErrorEnum1 = AvErrorEnum.Success;
				}
				else
				{
					this._myAvImpl.SetAudioMode();
					avErrorEnum1 = this._myAvImpl.Open(this._localUri, 0, 0);
				}
			}
			else if (!(str == "rtsp://"))
			{
				this._myAvImpl.SetAudioMode();
				avErrorEnum1 = this._myAvImpl.Open(this.MediaUri, 0, 0);
			}
			else
			{
				this._isHttp = true;
				avErrorEnum1 = this._myAvImpl.Open(this.MediaUri, 3, 0);
			}
			return avErrorEnum1;
		}

		/// <summary>
		/// Shows the duration truncated to seconds, so 185.6 shows as 00:03:05, then either starts
		/// play or leaves the control in None for the user to press play.
		/// </summary>
		private void TimeStart()
		{
			this._timer.Start();
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)((int)this._myAvImpl.GetDuration()));
			this.TextBlockTotalTime.Text = timeSpan.ToString();
			if (this._autoStart)
			{
				this.MediaThreadCallBack();
			}
			else
			{
				this.CurrentStatus = AudioPlayControl.MediaStatus.None;
			}
			this.RefeshTime = false;
		}

		/// <summary>
		/// Used by RefreshPlayer; takes the slider maximum from DbEndTime - DbBeginTime and rewinds
		/// the slider.
		/// </summary>
		private void ResetAll()
		{
			this.SliderTime.MaxValue = this.DbEndTime - this.DbBeginTime;
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)((int)this._myAvImpl.GetDuration()));
			this.TextBlockTotalTime.Text = timeSpan.ToString();
			this.SliderTime.Value = 0;
			this.RefeshTime = false;
		}

		/// <summary>
		/// Example: DbBeginTime 10, no end time and duration 100 give 90 s; with DbEndTime 40 it
		/// would be 30 s.
		/// </summary>
		private void MediaPlayControlBarMediaOpened()
		{
			if (this._myAvImpl != null)
			{
				this._realTotalTime = (this.DbEndTime <= 0 ? TimeSpan.FromSeconds(this._myAvImpl.GetDuration() - this.DbBeginTime) : TimeSpan.FromSeconds(this.DbEndTime - this.DbBeginTime));
			}
		}

		/// <summary>
		/// Clicks within 200 ms of the previous one are ignored. In Stopped a new AvImpl is opened,
		/// and _autoStart true makes TimeStart go on to Start.
		/// </summary>
		private void ButtonPlayClick(object sender, RoutedEventArgs e)
		{
			if (!this._canAgainClick)
			{
				return;
			}
			switch (this.CurrentStatus)
			{
				case AudioPlayControl.MediaStatus.None:
					{
						this.Start();
						break;
					}
				case AudioPlayControl.MediaStatus.Stopped:
					{
						this.Initialization();
						this._autoStart = true;
						this.TimeStart();
						this.SliderTime.IsEnabled = true;
						break;
					}
				case AudioPlayControl.MediaStatus.Running:
					{
						this.Pause();
						break;
					}
				case AudioPlayControl.MediaStatus.Paused:
					{
						this.Play();
						break;
					}
			}
			this._canAgainClick = false;
			this._clickTimer.Start();
		}

		private void ButtonStopClick(object sender, RoutedEventArgs e)
		{
			this.Stop();
		}

		/// <summary>
		/// Runs on a thread-pool thread and only sets the flag.
		/// </summary>
		private void ClickTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			this._canAgainClick = true;
		}

		/// <summary>
		/// Stops polling, cancels a running download, closes the player, then tells the host.
		/// </summary>
		public void ClosePlay()
		{
			this._timer.Stop();
			if (this._downLoad != null)
			{
				this._downLoad.StopHttp();
			}
			if (this._myAvImpl != null)
			{
				this._myAvImpl.Close(0);
			}
			if (CloseAudioPlayerEvent != null)
			{
				CloseAudioPlayerEvent();
			}
		}

		public string GetPlayUri()
		{
			return this.MediaUri;
		}

		/// <summary>
		/// Falls back to DbEndTime when GetDuration throws, for instance with no player.
		/// </summary>
		public double GetEndTime()
		{
			try
			{
				return this._myAvImpl.GetDuration();
			}
			catch
			{
				return this.DbEndTime;
			}
		}

		public double GetPlayTime()
		{
			return this._myAvImpl.GetCurrentPlayTime();
		}

		/// <summary>
		/// Positive times get 0.7 s added, so 12 becomes 12.7; 0 and negative times pass unchanged.
		/// Position takes seconds.
		/// </summary>
		public void SetPlayTime(double t)
		{
			if (t > 0)
			{
				t += 0.7;
			}
			if (this._myAvImpl != null)
			{
				this._myAvImpl.Position(t);
			}
		}

		/// <summary>
		/// Always returns 0.
		/// </summary>
		public double GetSpeedRatio()
		{
			return 0;
		}

		public void RefreshPlayer(string mediaUri, double beginTime, double endTime)
		{
			this.MediaUri = mediaUri;
			this.DbBeginTime = beginTime;
			this.DbEndTime = endTime;
			if (this.MediaUri.StartsWith("http://"))
			{
				this._localUri = AppDomain.CurrentDomain.BaseDirectory + "\\data\\mediaCache\\" + Md5Utils.GetMd5ValueByRemoteUrl(this.MediaUri) + Path.GetExtension(this.MediaUri.Replace('/', '\\'));
				if (!File.Exists(this._localUri))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(this._localUri));
					this._downLoad = BusinessFactory.GetInstance().GetDownloadService();
					// On a download error this returns without opening, so the player is not reset
					// or resumed.
					this._downLoad.OnReturnComplete += new Action<bool, string, object>((success, message, error) =>
					{
						this._downLoad = null;
						if (error != null)
						{
							this.Dispatcher.Invoke(new Action(() =>
							{
								this.TextBlockDownLoadProcess.Foreground = new SolidColorBrush(Colors.Red);
							}), new object[0]);
							Log.Write(Log.LogType.Info, error, "Http media download failed!", "HttpDownLoadCompleted");
							return;
						}
						this.Dispatcher.Invoke(new Action(() =>
						{
							this.GridDownLoadProcess.Visibility = Visibility.Collapsed;
							this._myAvImpl.SetAudioMode();
							this._myAvImpl.Open(this._localUri, 0, 0);
							this.ResetAll();
							this.Play();
							if (OpenPlayerEvent != null)
							{
								OpenPlayerEvent(this);
							}
						}), new object[0]);
					});
					this._downLoad.OnProcess += new Action<float, long, long>((percent, received, total) =>
					{
						this.Dispatcher.Invoke(new Action(() =>
						{
							this.TextBlockDownLoadProcess.Text = string.Format("{0:P}", percent);
						}), new object[0]);
					});
					this.GridDownLoadProcess.Visibility = Visibility.Visible;
					this._downLoad.DownFile(this.MediaUri, this._localUri, null, null, null, null, false);
					return;
				}
				// The cached file exists, so it is opened at once.
				this._myAvImpl.SetAudioMode();
				this._myAvImpl.Open(this._localUri, 0, 0);
			}
			this.ResetAll();
			this.Play();
			if (OpenPlayerEvent != null)
			{
				OpenPlayerEvent(this);
			}
		}

		public void SetTitle(string title)
		{
			this.txtAudioName.Text = title;
			this.txtAudioName.ToolTip = title;
		}

		/// <summary>
		/// Marks a volume drag so moves apply the volume live and TimerElapsed holds off its
		/// deferred volume.
		/// </summary>
		private void sldVolume_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				this._isVolumeMoveing = true;
			}
		}

		/// <summary>
		/// Applies the final value when the drag ends.
		/// </summary>
		private void sldVolume_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left && this._isVolumeMoveing)
			{
				this._isVolumeMoveing = false;
				if (this._myAvImpl != null)
				{
					this._myAvImpl.SetVolume(this.SliderVolume.Value);
				}
			}
		}

		private void sldVolume_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (this._isVolumeMoveing && this._myAvImpl != null)
			{
				this._myAvImpl.SetVolume(this.SliderVolume.Value);
			}
		}

		/// <summary>
		/// Ignored while Stopped or None. Clearing _isSliderMoveing makes the process timer wait
		/// one more tick, so a fresh change delays the seek.
		/// </summary>
		private void SliderTime_OnValueChange(object sender, RoutedEventArgs e)
		{
			if (!(sender is AudioVideoSlider) || this.CurrentStatus == AudioPlayControl.MediaStatus.Stopped || this.CurrentStatus == AudioPlayControl.MediaStatus.None)
			{
				return;
			}
			this._isSliderMoveing = false;
			this._timer.Stop();
			this._processTimer.Start();
		}

		/// <summary>
		/// The first tick only sets _isSliderMoveing; the next one stops the timer, seeks and
		/// restarts polling. Example: slider 20 with DbBeginTime 30 seeks to 50 s.
		/// </summary>
		private void CreateProcessTimer()
		{
			this._processTimer = new Timer(100);
			this._processTimer.Elapsed += new ElapsedEventHandler((o, args) =>
			{
				if (!this._isSliderMoveing)
				{
					this._isSliderMoveing = true;
					return;
				}
				this._processTimer.Stop();
				this.Dispatcher.Invoke(new Action(() =>
				{
					if (this.CurrentStatus == AudioPlayControl.MediaStatus.Paused || this.CurrentStatus == AudioPlayControl.MediaStatus.Running)
					{
						this._myAvImpl.Position(this.SliderTime.Value + this.DbBeginTime);
					}
				}), new object[0]);
				this._isSliderMoveing = false;
				this._timer.Start();
			});
		}

		public void PushVisible()
		{
			this.AudioButtonPush.Visibility = Visibility.Visible;
			this.AudioButtonAdvancedPush.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Width is saved only while _tempWidth is still 0, so a second UiMini does not store the
		/// 120 px mini width.
		/// </summary>
		public void UiMini()
		{
			this.MiniPanel.Visibility = Visibility.Visible;
			this.MaxPanel.Visibility = Visibility.Collapsed;
			this.MaxToolPanel.Visibility = Visibility.Collapsed;
			if (Math.Abs(this._tempWidth - 0) < 0.0000001)
			{
				this._tempWidth = base.ActualWidth;
			}
			base.Width = 120;
		}

		public void UiNomal()
		{
			this.MiniPanel.Visibility = Visibility.Collapsed;
			this.MaxPanel.Visibility = Visibility.Visible;
			this.MaxToolPanel.Visibility = Visibility.Visible;
			base.Width = this._tempWidth;
		}

		/// <summary>
		/// Raises OnbtnAudioNomal, not OnbtnAudioMax.
		/// </summary>
		private void ButtonMax_OnClick(object sender, RoutedEventArgs e)
		{
			this.UiNomal();
			if (this.OnbtnAudioNomal != null)
			{
				this.OnbtnAudioNomal(sender, e);
			}
		}

		/// <summary>
		/// OnLoad decodes the image at EndInit so the source is not kept open afterwards.
		/// </summary>
		private ImageSource GetImage(string imgPath, double imgWidth = -1, double imgHeight = -1)
		{
			new Image();
			BitmapImage bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
			bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
			bitmapImage.UriSource = new Uri(imgPath, UriKind.RelativeOrAbsolute);
			bitmapImage.EndInit();
			return bitmapImage;
		}

		private void AudioButtonAdvancedPush_OnClick(object sender, RoutedEventArgs e)
		{
			if (this.OnbtnAudioAdvancedPush != null)
			{
				this.OnbtnAudioAdvancedPush(sender, e);
			}
		}

		/// <summary>
		/// Muting saves the slider value, sets the volume to 0 and locks the slider; unmuting
		/// restores the saved value and unlocks it.
		/// </summary>
		private void ButtonMute_OnClick(object sender, RoutedEventArgs e)
		{
			this._isMute = !this._isMute;
			if (this._isMute)
			{
				this._volumeNum = this.SliderVolume.Value;
				if (this._myAvImpl != null)
				{
					this._myAvImpl.SetVolume(0);
				}
				this.SliderVolume.IsEnabled = false;
				return;
			}
			if (this._myAvImpl != null)
			{
				this._myAvImpl.SetVolume(this._volumeNum);
			}
			this.SliderVolume.IsEnabled = true;
		}
	}
}
