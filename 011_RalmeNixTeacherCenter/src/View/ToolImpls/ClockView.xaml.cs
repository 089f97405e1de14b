/*
 * Implements a desktop countdown-timer tool hosted on a WPF Canvas. The user picks minutes and
 * seconds, and the start toggle moves the timer through Stop, Running and Pause. While it runs, a
 * one-second DispatcherTimer asks a CountdownHelper to advance and copies its minute and second
 * back into the pickers and the mini label. Tick audio, last-seconds sounds, a flash-timer phase
 * under 30 seconds and a final SetTimerOver hang off that tick. The same actions can arrive as
 * messenger messages registered in the constructor. The view switches between a centred 350x206
 * normal layout, a full-screen layout sized to OwnerWidth/OwnerHeight and a 68x68 mini button,
 * animated between normal and mini and draggable within bounds. Init must run (on Loaded or
 * ShowAndActive) before any timer field is used, and CloseClock tears those timers down again.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ClockState = RalmeNix.TeacherCenter.Enum.ClockState;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CustomControls.CountDown;
using RalmeNix.CustomControls.NumberInput;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.Models;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using System.Windows.Input;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// ClockView.xaml 的交互逻辑
    /// </summary>
    public partial class ClockView : UserControlPartBase, IFinishClassPart, IDesktopTool
    {
        /// <summary>
        /// Hooks both settings panels to OnIsSettingsChanged and subscribes the five remote clock
        /// messages with this control as recipient. PartFinishClass unregisters them. Only the
        /// start message carries a payload: a time string later split on ':' by SetCustomTime.
        /// </summary>
        public ClockView()
        {
            InitializeComponent();
            BorderSettings.IsSettingsChanged = OnIsSettingsChanged;
            BorderSettings2.IsSettingsChanged = OnIsSettingsChanged;

            Messanger messanger = (CoreFactory.GetInstance().GetMessangerService().GetMessanger());
            messanger.Register<string>(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_START, StartByMsg, this);
            messanger.Register(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_PAUSE, PauseByMsg, this);
            messanger.Register(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CONTINUE, ContinuByMsg, this);
            messanger.Register(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_STOP, StopByMsg, this);
            messanger.Register(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CLOSE, CloseByMsg, this);
        }

        /// <summary>
        /// Host size used three ways: SetFullScreen copies it, SetNormalScreen and the expand
        /// animation centre inside it, and title-bar dragging clamps against it. Default metadata
        /// gives 0 until the host sets it.
        /// </summary>
        private static readonly DependencyProperty OwnerWidthProperty = DependencyProperty.Register("OwnerWidth", typeof(double), typeof(ClockView), new PropertyMetadata());
        private static readonly DependencyProperty OwnerHeightProperty = DependencyProperty.Register("OwnerHeight", typeof(double), typeof(ClockView), new PropertyMetadata());

        public double OwnerWidth
        {
            get { return (double)GetValue(OwnerWidthProperty); }
            set { SetValue(OwnerWidthProperty, value); }
        }

        public double OwnerHeight
        {
            get { return (double)GetValue(OwnerHeightProperty); }
            set { SetValue(OwnerHeightProperty, value); }
        }

        #region
        /// <summary>
        /// 倒计时事件
        /// </summary>
        public event CountDownHandler CountDown;

        /// <summary>
        /// 倒计时结束，返回值代表绘制优先级，true可绘制
        /// </summary>
        /// <returns></returns>
        public bool OnCountDown()
        {
            // Returns false when no handler is attached, which makes timer_Tick stop the timer.
            // With several handlers, the multicast call yields only the last handler's result.
            // Init attaches processCount.ProcessCountDown.
            return null != CountDown && CountDown();
        }

        /// <summary>
        /// 倒计时方式发生改变
        /// </summary>
        /// <param name="clockSettings"></param>
        public void OnIsSettingsChanged(ClockSettingsMode clockSettings)
        {
            // The settings are always kept in memory, but they are persisted only after the first
            // Loaded has finished Init. Changes arriving earlier are not saved. The save passes
            // empty minute and second strings.
            _clockSettings = clockSettings;

            if (_isLoaded)
            {
                CountDownRecord.SaveTime(_clockSettings, "", "");
            }
        }
#endregion

        #region 基本窗体事件
        /// <summary>
        /// Set at the end of the first Loaded, after Init; it gates persistence in
        /// OnIsSettingsChanged.
        /// </summary>
        private bool _isLoaded = false;
        private bool _isFullScreen = false;
        private ClockSettingsMode _clockSettings = new ClockSettingsMode();
        /// <summary>
        /// Drives the Start state machine: Stop to Running, Running to Pause, Pause to Running.
        /// Only SetTimerOver returns it to Stop.
        /// </summary>
        private ClockState _currentClockState = ClockState.Stop;
        private readonly AvImpl _audioImpl = new AvImpl();
        /// <summary>
        /// One-second countdown tick; created by Init and nulled by CloseClock.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Polls audio every 150 ms to loop or silence the background tick sound.
        /// </summary>
        private DispatcherTimer _musicTimer;
        private CountdownHelper processCount;
        /// <summary>
        /// Runs at 500 ms, or 250 ms in the last 10 seconds. Its tick only checks for zero.
        /// </summary>
        private DispatcherTimer timerChangeColor;
        /// <summary>
        /// True between starting the flash timer under 30 seconds and speeding it up at 10 seconds.
        /// This keeps each of those steps from repeating.
        /// </summary>
        private bool IsShaking;
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClockView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Cached once; all drag handlers read pointer positions relative to this Canvas, and
            // mini-mode dragging clamps to its Width and Height.
            if (null == _clientArea)
            {
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this);
            }
            Init();
            this._isLoaded = true;
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Stops any active countdown, detaches the timers and hides the control; it is not
            // removed from the messenger.
            CloseClock();
        }

        private void BtnMini_OnClick(object sender, RoutedEventArgs e)
        {
            SetMiniScreen();
        }
        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            // A stopped timer is reset without isByHand, so the picker values stay. A running or
            // paused one is stopped with isByHand, which restores the last saved time. Both paths
            // notify the teach-control service because isByMsg is false.
            if (_currentClockState == ClockState.Stop)
                SetTimerOver();
            else
                SetTimerOver(false, true);

            // Each layout owns its own settings popup, so the toggle targets the one matching the
            // current mode.
            if (!this._isFullScreen)
            {
                PopupSetting.IsOpen = !PopupSetting.IsOpen;
            }
            else
            {
                PopSetting2.IsOpen = !PopSetting2.IsOpen;
            }
        }
        private Storyboard _sbExpand;//计时器展开动画
        private Storyboard _sbCollapse;//折叠动画
        private const double MidWidth = 350;//初始大小
        private const double MidHeight = 206;//初始大小
        private Point? _ptNormal;//全屏时的原始位置(计时器收缩时将使用该点)
        private Point? _ptMini;//小窗的上次拖动位置

        private void BtnNormalize_OnClick(object sender, RoutedEventArgs e)
        {
            SetNormalScreen(false);
        }

        private void BtnFullScreen_OnClick(object sender, RoutedEventArgs e)
        {
            SetFullScreen();
        }

        private void ACbStart_OnClick(object sender, RoutedEventArgs e)
        {
            // The single toggle button relies on Start to choose start, pause or resume from
            // _currentClockState.
            Start();
        }

        private void AbtnStop_OnClick(object sender, RoutedEventArgs e)
        {
            SetTimerOver(false, true);
        }

        private void BtnMiniState_OnClick(object sender, RoutedEventArgs e)
        {
            // Content is shown again before the expand animation so it is visible while growing
            // from the 68x68 button.
            this.ViewBoxContent.Visibility = Visibility.Visible;
            this.BtnMiniState.Visibility = Visibility.Collapsed;
            SetNormalScreen(true);
        }

        //全屏时设置页是否可用
        private void SettingsEnable(bool isEnabled)
        {
            this.BorderSettings.IsEnabled = isEnabled;
            this.BorderSettings2.IsEnabled = isEnabled;
        }

        //倒计时结束停止背景音
        private void StopBackGroundMusic()
        {
            // Requires Init to have created _musicTimer; stopping it also stops the loop restart
            // in MusicTimerOnTick.
            _audioImpl.Stop(0);
            _musicTimer.Stop();
        }

        /// <summary>
        /// Returns everything to Stop: unlocks the pickers, stops all three timers and unchecks the
        /// start toggle. isByHand reloads the last saved minute and second into the pickers;
        /// without it the pickers keep the current (possibly zero) values. isByMsg skips the
        /// StopTimer notification when the stop itself came in as a message.
        /// </summary>
        private void SetTimerOver(bool isByMsg=false, bool isByHand=false)
        {
            this.BtnSetting.IsEnabled = true;
            this.BtnSettings2.IsEnabled = true;

            SetCalcRunFlagToFalse();
            timer.Stop();
            this.StopBackGroundMusic();
            this.timerChangeColor.Stop();
            this.timerChangeColor.IsEnabled = false;
            IsShaking = false;
            // Resets the flash interval so the next run starts at 500 ms even if the last one
            // ended at 250 ms.
            this.timerChangeColor.Interval = new TimeSpan(0, 0, 0, 0, 500);
            this.ACbStart.IsChecked = false;
            //时间设置重置为上次设置的值
            if (isByHand)
                InitNumber();
            if (!isByMsg)
                BusinessFactory.GetInstance().GeTeachControlMessageService().StopTimer();
            this._currentClockState = ClockState.Stop;
        }
        /// <summary>
        /// 重置渲染上一次的倒计时时间
        /// </summary>
        private void InitNumber()
        {
            // Stored values are strings; int.Parse throws if they are not numeric.
            MinuteLimitMinCtr.SelectedNum = int.Parse(CountDownRecord.GetMinute());
            SecondLimitMinCtr.SelectedNum = int.Parse(CountDownRecord.GetSecond());
        }
        private void SetCalcRunFlagToFalse()
        {
            // Releases the lock set by Start so the user can edit the time again.
            MinuteLimitMinCtr.IsLocked = false;
            SecondLimitMinCtr.IsLocked = false;
        }
        private string GetClickTickAudioPath()
        {
            // Looping tick played in the background for countdowns longer than five seconds.
            return AppDomain.CurrentDomain.BaseDirectory + "\\Sounds\\clockTick.wav";
        }
        private string GetCountAuditPath()
        {
            // Played on each of seconds 5 to 1.
            return AppDomain.CurrentDomain.BaseDirectory + "\\Sounds\\de001.WAV";
        }
        private string GetEndAuditPath()
        {
            // Played when the countdown reaches 0.
            return AppDomain.CurrentDomain.BaseDirectory + "\\Sounds\\ding001.wav";
        }
        #endregion

        #region 倒计时计算

        /// <summary>
        /// 初始化窗体集计时器
        /// </summary>
        public void Init()
        {
            // Reloads saved settings and time, resets to Stop and lays out normal size without
            // animation. It builds new timers on every call, so a control closed by CloseClock
            // works again after ShowAndActive.
            _clockSettings = CountDownRecord.GetSettings();
            BorderSettings.SetSettings(_clockSettings);
            BorderSettings2.SetSettings(_clockSettings);
            InitNumber();
            ACbStart.IsChecked = false;
            this._currentClockState = ClockState.Stop;
            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            timer.Tick += timer_Tick;

            _musicTimer = new DispatcherTimer();
            _musicTimer.Interval = new TimeSpan(0, 0, 0, 0, 150);
            _musicTimer.Tick += MusicTimerOnTick;

            timerChangeColor = new DispatcherTimer();
            timerChangeColor.Interval = new TimeSpan(0, 0, 0, 0, 500);
            timerChangeColor.Tick += timerChangeColor_Tick;
            timerChangeColor.IsEnabled = false;
            
            this.BtnMiniState.Visibility = Visibility.Collapsed;
            this.ViewBoxContent.Visibility = Visibility.Visible;

            SetNormalScreen(false);

            // Seeds the helper with the stored total; for example a stored minute "2" and second
            // "30" give 2*60+30 = 150 seconds. Start overwrites this on every fresh run.
            processCount = new CountdownHelper(Convert.ToInt32(CountDownRecord.GetMinute()) * 60 + Convert.ToInt32(CountDownRecord.GetSecond()), _clockSettings.IsSequence);
            CountDown += processCount.ProcessCountDown;
        }

        /// <summary>
        /// 关闭倒计时
        /// </summary>
        private void CloseClock(bool isByMsg = false)
        {
            // SetTimerOver runs only for a running or paused countdown; a stopped one needs no
            // reset. isByMsg is passed on so a remote close is not reported back.
            if (_currentClockState != ClockState.Stop && null != timer)
            {
                SetTimerOver(isByMsg);
            }
            if (null != timer)
            {
                // Handlers are detached and fields nulled, so every later use of a timer depends
                // on Init creating it again.
                timer.Tick -= timer_Tick;
                timer.Stop();
                timer = null;
            }

            if (null != timerChangeColor)
            {
                timerChangeColor.Tick -= timerChangeColor_Tick;
                timerChangeColor.Stop();
                timerChangeColor = null;
            }

            if (null != _musicTimer)
            {
                
                _musicTimer.Tick -= MusicTimerOnTick;
                _musicTimer.Stop();
                _musicTimer = null;
            }

            if (processCount != null)
            {
                processCount = null;
            }
            this.BtnSetting.IsEnabled = true;
            this.BtnSettings2.IsEnabled = true;
            this.Visibility = Visibility.Collapsed;
        }


        private void SetCustomTime(string totalTime)
        {
            // Accepts "m:s". Fewer than two parts or non-numeric parts leave the pickers
            // unchanged, and any parts after the second are ignored. More than 59 minutes replaces
            // the whole time with 59:59; for example "75:10" becomes 59 and 59. Seconds are not
            // range-checked here.
            string[] resArr = totalTime.Split(':');
            if (resArr.Length > 1 && StringUtils.isNumberic(resArr[0]) && StringUtils.isNumberic(resArr[1]))
            {
                if (int.Parse(resArr[0]) > 59)
                {
                    resArr[0] = "59";
                    resArr[1] = "59";
                }
                this.MinuteLimitMinCtr.SelectedNum = int.Parse(resArr[0]);
                this.SecondLimitMinCtr.SelectedNum = int.Parse(resArr[1]);
            }
        }
        //播放背景音
        private void PlayBackGroundMusic(int totalSecond)
        {
            // Only countdowns longer than five seconds get the tick loop, and only when voice is
            // enabled. Starting _musicTimer lets MusicTimerOnTick restart the loop when playback
            // ends.
            if ((totalSecond > 5) && _clockSettings.IsVoiceOn)
            {
                _audioImpl.InitVol = 8;
                _audioImpl.Open(GetClickTickAudioPath(), 0, 0);
                _audioImpl.Play(0, 0);
                _musicTimer.Start(); 
            }
        }
        //倒计时最后几秒播放提示音
        private void PlayFiveCountMusic(int totalSecond)
        {
            if (_clockSettings.IsFlashOn)
            {
                // The animation request carries the remaining seconds; which listener draws it is
                // outside this control.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ClockMsg.MSG_CLOCK_START_ANIMATION, totalSecond);
            }

            string filePath = GetEndAuditPath();
            // totalSecond 0 keeps the end sound; any value from 1 upward switches to the count
            // sound.
            if (totalSecond >= 1)
            {
                filePath = GetCountAuditPath();
            }
            SoundPlayer soundPlayer = new SoundPlayer(filePath);

            soundPlayer.Load();
            // SoundPlayer.Play is asynchronous, so the UI tick is not blocked while the short
            // sound plays.
            soundPlayer.Play();
            // Restarted here so MusicTimerOnTick can silence the tick loop in these final seconds.
            _musicTimer.Start();
        }
        private void SubmitRecord()
        {
            //提交计时器数据
            var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            // Requests a TOOL usage record and marks its first entry with action type "1". It
            // relies on the returned list holding at least one entry.
            SubmitUseRecordCommonReq req = recordCommonService.GetReq(RecordCommonType.TOOL);
            req.useRecordList[0].actionType = "1";

            recordCommonService.SubmitRecordCommon(RecordCommonType.TOOL, req);
        }
        private void Start()
        {
            // Only a fresh start reads the pickers; for example 2 minutes 5 seconds gives
            // TotalSecond and MaxSecond of 125. Pause and resume keep the helper's remaining
            // count.
            if (_currentClockState == ClockState.Stop)
            {
                processCount.TotalSecond = MinuteLimitMinCtr.SelectedNum * 60 + SecondLimitMinCtr.SelectedNum;
                processCount.MaxSecond = MinuteLimitMinCtr.SelectedNum * 60 + SecondLimitMinCtr.SelectedNum;
            }
            // The pickers are locked in every branch, including pause, so the shown time cannot be
            // edited until SetTimerOver unlocks them.
            MinuteLimitMinCtr.IsLocked = true;
            SecondLimitMinCtr.IsLocked = true;
            // Saving the time, submitting the usage record and starting the tick loop happen on
            // each fresh start, before the zero check below.
            if (this._currentClockState == ClockState.Stop)
            {
                //开启倒计时，将上一次倒计时时间记录下来
                CountDownRecord.SaveTime(this._clockSettings, MinuteLimitMinCtr.SelectedNum.ToString(), SecondLimitMinCtr.SelectedNum.ToString());
                SubmitRecord();
                //开启背景音乐
                PlayBackGroundMusic(this.processCount.MaxSecond);
            }
            this.AbtnStop.IsEnabled = true;
            if (this._currentClockState == ClockState.Stop)//开始
            {
                // A zero total cannot count down. SetTimerOver returns to Stop and stops the tick
                // loop just started, and a popup asks for a longer time.
                if (processCount.TotalSecond == 0)
                {
                    SetTimerOver();
                    MsgBoxService.ShowPopupMsg("请选择大于1秒的时间进行计时", true);
                    return;
                }
                this.ACbStart.IsChecked = true;
                // The order setting is copied just before the timer starts, so a change made while
                // stopped applies to this run.
                processCount.IsQueue = _clockSettings.IsSequence;
                timer.Start();
                this._currentClockState = ClockState.Running;
            }
            else if (this._currentClockState == ClockState.Running)//暂停
            {
                this.ACbStart.IsChecked = false;
                // The audio is paused rather than stopped, so resuming continues the same loop.
                this._audioImpl.Pause();
                this._currentClockState = ClockState.Pause;
                timer.Stop();
                // The flash timer also halts so a paused countdown does not keep checking for
                // zero.
                this.timerChangeColor.Stop();

            }
            else if (this._currentClockState == ClockState.Pause)//继续
            {
                this.ACbStart.IsChecked = true;
                this._audioImpl.Resume(true);
                this._currentClockState = ClockState.Running;
                // Uses the same 30-second threshold as timer_Tick, restarting flashing that the
                // pause had halted.
                if (processCount.TotalSecond <= 30)
                    this.timerChangeColor.Start();
                timer.Start();
            }
        }
        private void SetFullScreen()
        {
            // Takes over the whole host area at 0,0 with large pickers and the full-screen button
            // grid. There is no animation, and title-bar dragging is disabled while _isFullScreen
            // is true.
            this.Width = OwnerWidth;
            this.Height = OwnerHeight;
            this.bdclock.Width = OwnerWidth;
            this.bdclock.Height = OwnerHeight;
            BorderSettings2.SetSettings(_clockSettings);
            this.GridBtns2.Visibility = Visibility.Visible;
            this.SpNormalOperator.Visibility = Visibility.Collapsed;
            MinuteLimitMinCtr.IsLargeModel = true;
            SecondLimitMinCtr.IsLargeModel = true;
            this.BorderSettings2.Width = 269;
            this.BorderSettings2.Height = MidHeight;
            Canvas.SetLeft(this, 0);
            Canvas.SetTop(this, 0);
            _isFullScreen = true;
        }
        private void SetNormalScreen(bool bAnimate)
        {
            // The animated path applies its layout in SbExpandOnCompleted, returning early here so
            // both paths do not apply it at once.
            if (bAnimate)
            {
                ShowExpandStoryboard();
                return;
            }
            this.bdclock.Width = MidWidth;
            this.bdclock.Height = MidHeight;
            this.Width = MidWidth;
            this.Height = MidHeight;
            this.GridBtns2.Visibility = Visibility.Collapsed;
            this.SpNormalOperator.Visibility = Visibility.Visible;
            BorderSettings.SetSettings(_clockSettings);
            MinuteLimitMinCtr.IsLargeModel = false;
            SecondLimitMinCtr.IsLargeModel = false;

            // Centres inside the host; for example a 1920x1080 host gives left 1920/2-175 = 785
            // and top 1080/2-103 = 437.
            var left = OwnerWidth / 2 - Width / 2;
            var top = OwnerHeight / 2 - Height / 2;
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
            _isFullScreen = false;
        }
        private void SetMiniScreen()
        {
            // The mini layout is applied only when the collapse animation completes.
            ShowCollapseStoryboard();
        }

        private bool _mouseDown;

        #endregion

        #region DispatcherTimer步进
        /// <summary>
        /// 倒计时结束，更新状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void timer_Tick(object sender, EventArgs e)
        {

            // Each second the helper advances through OnCountDown. Its minute and second strings
            // are parsed back into the pickers and mirrored in the mini button.
            if (OnCountDown())
            {
                this.MinuteLimitMinCtr.SelectedNum = Int32.Parse(processCount.GetMinute());
                this.SecondLimitMinCtr.SelectedNum = Int32.Parse(processCount.GetSecond());
                this.BtnMiniState.Content = processCount.GetMinute() + ":" + processCount.GetSecond();
                int totalSecond = processCount.TotalSecond;
                //最后五秒调用windows自带api播放声音
                if (totalSecond <= 5)
                    PlayFiveCountMusic(totalSecond);//倒计时结束播放音频

                if (totalSecond > 0 && totalSecond <= 60)
                {
                    // Flashing starts once, the first time 30 or fewer seconds remain; if that is
                    // already 10 or fewer, it starts at 250 ms. Trace: at 30 it starts at 500 ms;
                    // at 10 the else branch speeds it to 250 ms and clears IsShaking. At 9,
                    // IsEnabled is already true, so it is not restarted.
                    if (!IsShaking && totalSecond <= 30 && !timerChangeColor.IsEnabled)
                    {
                        IsShaking = true;
                        if (totalSecond <= 10)
                            timerChangeColor.Interval = new TimeSpan(0, 0, 0, 0, 250);
                        timerChangeColor.Start();
                    }
                    else if (IsShaking && totalSecond <= 10)
                    {
                        IsShaking = false;
                        timerChangeColor.Interval = new TimeSpan(0, 0, 0,0, 250);
                    }
 
                }
                else if (totalSecond == 0)
                {
                    // Reaching 0 resets without isByHand, so the pickers stay at 00:00 until the
                    // user or a stop restores them.
                    SetTimerOver();
                }
            }
            else
            {
                
                // A false result from the helper, or no handler at all, ends the ticking without a
                // full SetTimerOver reset.
                this.timer.Stop();
            }
        }
        void timerChangeColor_Tick(object sender, EventArgs e)
        {
            // This tick only ends a countdown that has reached zero; it does not change any
            // visuals itself.
            if (processCount.TotalSecond == 0)
            {
                SetTimerOver();
            }
        }

        //循环播放背景音乐
        private void MusicTimerOnTick(object sender, EventArgs eventArgs)
        {
            int playState = _audioImpl.GetPlayState();
            int totalSecond = this.processCount.TotalSecond;
            // In the last five seconds the tick loop is stopped. Calling PlayBackGroundMusic with
            // 5 or less plays nothing and leaves _musicTimer stopped, so the loop stays silent.
            if (totalSecond > 0 && totalSecond <= 5)
            {
                StopBackGroundMusic();
                PlayBackGroundMusic(totalSecond);
                return;
            }
            // When GetPlayState reports 3 or 4, the loop is reopened from the start. MaxSecond is
            // passed so the more-than-five-seconds check uses the full duration.
            if (playState == 3 || playState == 4)
            {
                StopBackGroundMusic();
                PlayBackGroundMusic(this.processCount.MaxSecond);
            }
            
        }
        #endregion

        #region 教师端控制学生端计时器
        public void StartByMsg(string totalTime)
        {
            // Messages may arrive off the UI thread, so the work is marshalled through
            // DispatcherUtils. A start is ignored unless the clock is stopped and visible. A
            // non-empty payload sets the pickers before Start reads them.
            DispatcherUtils.Invoke(() =>
            {
                if (_currentClockState != ClockState.Stop)
                    return;
                if (this.Visibility != Visibility.Visible)
                    return;
                if (!string.IsNullOrEmpty(totalTime))
                {
                    if(_currentClockState == ClockState.Stop)
                        SetCustomTime(totalTime);
                }
                Start();
            });
        }

        public void PauseByMsg()
        {
            // Reuses the Start toggle; the Running guard makes it always take the pause branch.
            DispatcherUtils.Invoke(() =>
            {
                if (_currentClockState != ClockState.Running)
                    return;
                if (this.Visibility != Visibility.Visible)
                    return;
                Start();
            });
        }

        public void ContinuByMsg()
        {
            // Reuses the Start toggle; the Pause guard makes it always take the resume branch.
            DispatcherUtils.Invoke(() =>
            {
                if (_currentClockState != ClockState.Pause)
                    return;
                if (this.Visibility != Visibility.Visible)
                    return;
                Start();
            });
        }

        public void StopByMsg()
        {
            // isByMsg suppresses the StopTimer notification, and isByHand restores the last saved
            // time into the pickers.
            DispatcherUtils.Invoke(() =>
            {
                if (this.Visibility != Visibility.Visible)
                    return;
                SetTimerOver(true, true);
            });
        }

        public void CloseByMsg()
        {
            // Unlike the other handlers there is no visibility check; closing a hidden clock still
            // tears down its timers.
            DispatcherUtils.Invoke(() => CloseClock(true));
        }
        #endregion
        #region TitleBar管理窗体拖动

        private double _canvasLeft;
        private double _canvasTop;
        private Canvas _clientArea;

        private void TitleBar_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the control's current Canvas position and the pointer as the base point. The
            // first mouse-move then measures from here.
            _canvasLeft = Canvas.GetLeft(this);
            _canvasTop = Canvas.GetTop(this);
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);

            _mouseDown = true;
        }

        private Point _basePoint;
        private Point _movePoint;
        private bool _moved;
        private void TitleBar_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Full screen fills the host, so dragging is disabled there.
            if (_isFullScreen) return;

            var mv = e.GetPosition(_clientArea);

            if (mv == _movePoint)
                return;

            if (!_mouseDown || e.MouseDevice.LeftButton != MouseButtonState.Pressed)
                return;
            // Capturing the mouse keeps move events arriving when the pointer leaves the title bar
            // during a fast drag.
            TitleBar.CaptureMouse();
            _movePoint = e.GetPosition(_clientArea);
            // The position moves by the pointer delta since the last event, clamped to [0,
            // OwnerWidth-ActualWidth]. For example, left 100 with the pointer going from 400 to
            // 430 becomes 130. A stored left already past the right limit snaps to 0 instead.
            if (_canvasLeft <= OwnerWidth - this.ActualWidth)
            {
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                {
                    _moved = true;
                }
                _canvasLeft += (_movePoint.X - _basePoint.X);
                if (_canvasLeft < 0.0)
                {
                    _canvasLeft = 0.0;
                }
                if (_canvasLeft > OwnerWidth - ActualWidth)
                {
                    _canvasLeft = OwnerWidth - ActualWidth;
                }

                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }

            // Vertical movement follows the same rule, clamped to [0, OwnerHeight-ActualHeight]; a
            // negative stored top snaps to 0.
            if (_canvasTop >= 0)
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                {
                    _moved = true;
                }
                _canvasTop += (_movePoint.Y - _basePoint.Y);
                if (_canvasTop < 0.0)
                {
                    _canvasTop = 0.0;
                }
                if (_canvasTop > OwnerHeight - ActualHeight)
                {
                    _canvasTop = OwnerHeight - ActualHeight;
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }
            // Rebasing makes the next delta incremental rather than measured from the drag start.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        private void TitleBar_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture was taken only during a real move, and e.Handled swallows the release so a
            // drag does not also act as a click. The drop point becomes the normal position used
            // by the expand animation.
            if (_moved)
            {
                TitleBar.ReleaseMouseCapture();
            }
            e.Handled = _moved;
            if (_moved)
            {
                RefreshUserLastDropPoint(false);
            }
            _moved = false;

            _mouseDown = false;
        }
        #endregion

        #region 迷你窗口拖动
        private void BtnMiniState_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same drag setup as the title bar, for the 68x68 mini button.
            _canvasLeft = Canvas.GetLeft(this);
            _canvasTop = Canvas.GetTop(this);
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);

            _mouseDown = true;
        }
        private void BtnMiniState_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var mv = e.GetPosition(_clientArea);
            if (mv == _movePoint)
                return;

            if (!_mouseDown || e.MouseDevice.LeftButton != MouseButtonState.Pressed)
                return;
            BtnMiniState.CaptureMouse();
            _movePoint = e.GetPosition(_clientArea);
            // Clamps against the parent Canvas's Width rather than OwnerWidth; otherwise the delta
            // and snapping rules match the title-bar drag.
            if (_canvasLeft <= _clientArea.Width - this.ActualWidth)
            {
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                {
                    _moved = true;
                }
                _canvasLeft += (_movePoint.X - _basePoint.X);
                if (_canvasLeft < 0.0)
                {
                    _canvasLeft = 0.0;
                }
                if (_canvasLeft > _clientArea.Width - ActualWidth)
                {
                    _canvasLeft = _clientArea.Width - ActualWidth;
                }

                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }

            if (_canvasTop >= 0)
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                {
                    _moved = true;
                }
                _canvasTop += (_movePoint.Y - _basePoint.Y);
                if (_canvasTop < 0.0)
                {
                    _canvasTop = 0.0;
                }
                // Vertical clamp uses the Canvas Height, keeping the mini button inside the client
                // area.
                if (_canvasTop > _clientArea.Height - ActualHeight)
                {
                    _canvasTop =_clientArea.Height - ActualHeight;
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }
        private void BtnMiniState_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a real drag is swallowed, so a plain click on the mini button still reaches
            // BtnMiniState_OnClick and restores the normal view. The drop point is remembered for
            // the next collapse.
            if (_moved)
            {
                BtnMiniState.ReleaseMouseCapture();
            }
            e.Handled = _moved;
            if (_moved)
            {
                RefreshUserLastDropPoint(true);
            }
            _moved = false;

            _mouseDown = false;
        }
        #endregion

        public void Dispose()
        {
        }

        #region 窗体动作

        public JobsPriority FinishClassPriority
        {
            // Fixed at Normal; assignments are ignored.
            get { return JobsPriority.Normal; }
            set { }
        }

        /// <summary>
        /// Closes the clock, then removes this control's messenger registrations. It always reports
        /// success with an empty error message.
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            errorMessage = string.Empty;
            //关闭倒计时窗体
            this.CloseClock();
            Messanger messanger = (CoreFactory.GetInstance().GetMessangerService().GetMessanger());
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CLOSE, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_START, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_PAUSE, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CONTINUE, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_STOP, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_CLOSE, this);

            return true;
        }

        public void Collapse(bool? bVisable)
        {
            // Does nothing when hidden, already mini, or passed null; any non-null value, true or
            // false, collapses to mini.
            if (Visibility == Visibility.Collapsed)
            {
                return;
            }
            if (BtnMiniState.Visibility == Visibility.Visible)
            {
                return;
            }
            if (!bVisable.HasValue)
            {
                return;
            }
            SetMiniScreen();
        }

        public void ShowAndActive(object param)
        {
            // Already visible means already initialised, so a repeat call does not reset a running
            // countdown.
            if (Visibility == Visibility.Visible) return;
            var canvas = VisualHelper.GetParentObject<Canvas>(this, "");
            var left = canvas.ActualWidth / 2 - this.Width / 2;
            var top = canvas.ActualHeight / 2 - this.Height / 2;
            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
            // Init rebuilds the timers torn down by CloseClock and resets the layout before the
            // control is shown.
            Init();
            this.Visibility = Visibility.Visible;
        }
        private void RefreshUserLastDropPoint(bool bMini)
        {
            // Keeps separate remembered positions, so mini and normal modes each return to where
            // the user last dropped them.
            if (bMini)
            {
                _ptMini = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }
            else
            {
                _ptNormal = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }
        }

        /// <summary>
        /// 执行全屏动画
        /// </summary>
        private void ShowExpandStoryboard()
        {
            // Canvas.GetLeft and GetTop give NaN when unset, so 0 is used as the start. The target
            // is the remembered normal point, or the host centre; for example 1920x1080 gives
            // (785, 437).
            var duration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));

            var position = Canvas.GetLeft(this);
            var curLeft = double.IsNaN(position) ? 0 : position;
            position = Canvas.GetTop(this);
            var curTop = double.IsNaN(position) ? 0 : position;

            _canvasLeft = _ptNormal.HasValue ? _ptNormal.Value.X : (OwnerWidth  - MidWidth) / 2;
            _canvasTop = _ptNormal.HasValue ? _ptNormal.Value.Y : (OwnerHeight - MidHeight) / 2;

            // Pausing the previous storyboard stops it from fighting the new one;
            // SnapshotAndReplace then hands over from the current animated values.
            if (null != _sbExpand)
                _sbExpand.Pause(this);
            _sbExpand = new Storyboard();

            #region 坐标
            var daX = new DoubleAnimation
            {
                From = curLeft,
                To = _canvasLeft,
                Duration = duration
            };
            Storyboard.SetTarget(daX, this);
            Storyboard.SetTargetProperty(daX, new PropertyPath(Canvas.LeftProperty));
            _sbExpand.Children.Add(daX);

            var daY = new DoubleAnimation
            {
                From = curTop,
                To = _canvasTop,
                Duration = duration
            };
            Storyboard.SetTarget(daY, this);
            Storyboard.SetTargetProperty(daY, new PropertyPath(Canvas.TopProperty));
            _sbExpand.Children.Add(daY);
            #endregion
            #region 大小

            // Width and height animate from the actual mini size to the 350x206 normal size
            // together with the position, so the clock grows while it moves.
            var daWidth = new DoubleAnimation
            {
                From = ActualWidth,
                To = MidWidth,
                Duration = duration
            };
            Storyboard.SetTarget(daWidth, this);
            Storyboard.SetTargetProperty(daWidth, new PropertyPath(Canvas.WidthProperty));
            _sbExpand.Children.Add(daWidth);

            var daHeight = new DoubleAnimation
            {
                From = ActualHeight,
                To = MidHeight,
                Duration = duration
            };
            Storyboard.SetTarget(daHeight, this);
            Storyboard.SetTargetProperty(daHeight, new PropertyPath(Canvas.HeightProperty));
            _sbExpand.Children.Add(daHeight);

            #endregion

            _sbExpand.Completed += SbExpandOnCompleted;

            // Begun as controllable, so the completion handler can call Remove on it.
            _sbExpand.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        private void SbExpandOnCompleted(object sender, EventArgs e)
        {
            // Animations hold their final values after completing, so both storyboards are removed
            // first; otherwise the local values set below would stay hidden behind them.
            if (null != _sbExpand)
                _sbExpand.Remove(this);
            if (null != _sbCollapse)
                _sbCollapse.Remove(this);

            this.GridBtns2.Visibility = Visibility.Collapsed;
            this.SpNormalOperator.Visibility = Visibility.Visible;
            BorderSettings.SetSettings(_clockSettings);
            MinuteLimitMinCtr.IsLargeModel = false;
            SecondLimitMinCtr.IsLargeModel = false;

            // Applies the target position and normal size as local values, matching what the
            // non-animated SetNormalScreen does.
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            this.Width = MidWidth;
            this.Height = MidHeight;

            bdclock.Width = MidWidth;
            bdclock.Height = MidHeight;
            _isFullScreen = false;
        }

        /// <summary>
        /// 执行缩小动画
        /// </summary>
        private void ShowCollapseStoryboard()
        {
            var duration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));
            if (null != _sbCollapse)
                _sbCollapse.Pause(this);

            _sbCollapse = new Storyboard();

            // The target is the remembered mini point, or the host size minus fixed offsets; for
            // example 1920x1080 gives (1384, 1002).
            _canvasLeft = _ptMini.HasValue ? _ptMini.Value.X : OwnerWidth - 536;
            _canvasTop = _ptMini.HasValue ? _ptMini.Value.Y : OwnerHeight - 78;

            #region 坐标
            var daX = new DoubleAnimation
            {
                From = Canvas.GetLeft(this),
                To = _canvasLeft,
                Duration = duration
            };
            Storyboard.SetTarget(daX, this);
            Storyboard.SetTargetProperty(daX, new PropertyPath(Canvas.LeftProperty));
            _sbCollapse.Children.Add(daX);

            var daY = new DoubleAnimation
            {
                From = Canvas.GetTop(this),
                To = _canvasTop,
                Duration = duration
            };
            Storyboard.SetTarget(daY, this);
            Storyboard.SetTargetProperty(daY, new PropertyPath(Canvas.TopProperty));
            _sbCollapse.Children.Add(daY);
            #endregion
            #region 大小

            // Both dimensions shrink to the 68x68 mini button size, matching the values set in
            // SbCollapseOnCompleted.
            var daWidth = new DoubleAnimation
            {
                From = ActualWidth,
                To = 68,
                Duration = duration
            };
            Storyboard.SetTarget(daWidth, this);
            Storyboard.SetTargetProperty(daWidth, new PropertyPath(WidthProperty));
            _sbCollapse.Children.Add(daWidth);

            var daHeight = new DoubleAnimation
            {
                From = ActualHeight,
                To = 68,
                Duration = duration
            };
            Storyboard.SetTarget(daHeight, this);
            Storyboard.SetTargetProperty(daHeight, new PropertyPath(HeightProperty));
            _sbCollapse.Children.Add(daHeight);

            #endregion

            _sbCollapse.Completed += SbCollapseOnCompleted;

            // Controllable, like the expand storyboard, so either completion handler can remove
            // it.
            _sbCollapse.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        private void SbCollapseOnCompleted(object sender, EventArgs e)
        {
            // Removing both storyboards releases the animated properties before the final local
            // values are written.
            if (null != _sbExpand)
                _sbExpand.Remove(this);
            if (null != _sbCollapse)
                _sbCollapse.Remove(this);
            ViewBoxContent.Visibility = Visibility.Collapsed;
            this.BtnMiniState.Visibility = Visibility.Visible;
            // Zero-pads the picker values; for example 5 minutes 7 seconds shows "05:07".
            // timer_Tick keeps this label updated while running.
            this.BtnMiniState.Content = string.Format("{0:D2}", MinuteLimitMinCtr.SelectedNum) + ":" + string.Format("{0:D2}", SecondLimitMinCtr.SelectedNum);
            Width = 68;
            Height = 68;
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);

        }
        #endregion
    }
}
