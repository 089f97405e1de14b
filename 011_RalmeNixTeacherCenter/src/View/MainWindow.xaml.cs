/*
 * Hosts the teaching-center main window. It sizes itself and a topmost AiDesktopWindow overlay to
 * the primary screen, registers itself as the ITeachCenterService, and turns resources, meta
 * types, user controls and course tasks into IResourcePanelView panels. Non-audio panels go into
 * ContentGrid, which is the normal or the desk grid depending on the current TeachState, and get a
 * z-index from LayerManagerService chosen by layer type. Audio panels instead float in a single
 * AiDropWin and are tracked in _audioResourcePanelView and _audioKey. Every loaded panel's
 * CloseEvent and ResourcePrepareComplete go to the two handlers below, which undo or finish that
 * layout. Window_Loaded starts licence checks, toolbars, XMPP and, outside offline and preview
 * modes, an IP watch timer; PartFinishClass tears all of it down when the class ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using NorteTra.AiPlayer.AvCore;
using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Runtime;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.TeachLayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.CustomControls.FakeLoading;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceUseRecord;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.Service;
using RalmeNix.TeacherCenter.View.ToolImpls;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using ResourceMetaType = AddinService.Model.ResourcePlayer.ResourceMetaType;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.TeacherCenter.Language;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;


namespace RalmeNix.TeacherCenter.View
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : WindowPartBase, IFinishClassPart, ITeachCenterService
    {
        #region 私有字段

        /// <summary>
        /// Created in LoadToolBar and disposed and cleared in PartFinishClass, so it is null before
        /// the window loads and after finish.
        /// </summary>
        private ToolsStateService _toolsStateService = null;
        /// <summary>
        /// Maps a task or child-task id to the last time a load of it was let through; read and
        /// written only under SyncRoot by HasLoadSecondAgo.
        /// </summary>
        private readonly Dictionary<string, DateTime> _taskLoadDictionary = new Dictionary<string, DateTime>();
        /// <summary>
        /// The one audio panel currently in use. A new audio panel pauses the previous one before
        /// replacing it, and the close handler clears it.
        /// </summary>
        private IResourcePanelView _audioResourcePanelView;
        /// <summary>
        /// Floating window that shows the current audio panel's UI; at most one exists, and it is
        /// closed and nulled before a new one is made or when the audio panel closes.
        /// </summary>
        private AiDropWin _teachAudioWin;
        /// <summary>
        /// Key of the last plain Audio resource loaded, so asking again for the same audio returns
        /// early instead of opening a second player; only FormatType.Audio sets or clears it,
        /// TeachAudio never does.
        /// </summary>
        private string _audioKey;

        #endregion 私有字段

        public MainWindow()
        {
            this.InitializeComponent();

            // The factory hands out this same window each time ITeachCenterService is requested;
            // MainWindow_OnClosed unregisters it again.
            CoreFactory.GetInstance().RegisterServiceFactory<ITeachCenterService>(() =>
            {
                return this;
            });
            LayerManagerService = new LayerManager(this);

            this.Left = ScreenUtils.PrimaryWorkArea.Left;
            this.Top = ScreenUtils.PrimaryWorkArea.Top;
            // Both sizes are divided by the system DPI factor to get device-independent units; for
            // example a 1080-pixel-high screen with SysDpiSize 1.25 gives a height of 864. Height
            // uses the full screen resolution while width uses the primary work area.
            this.Height = ScreenUtils.ScreenResolution.Height / ScreenUtils.SysDpiSize;
            this.Width = ScreenUtils.PrimaryWorkArea.Width / ScreenUtils.SysDpiSize;
            this.WindowState = WindowState.Normal;
            this.ShowActivated = false;
            // The overlay copies this window's position and size, but is then maximized and kept
            // topmost above it; it is created before the design-mode check, so it exists even in
            // the designer.
            EffectWindow = new AiDesktopWindow(this)
            {
                ShowInTaskbar = false,
                Width = this.Width,
                Height = this.Height,
                Left = this.Left,
                Top = this.Top,
                WindowState = WindowState.Maximized,
                Topmost = true
            };

            // Everything below needs the running teacher context and services, so the designer
            // stops here.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Normal)
            {
                // Only normal teaching starts the screen broadcast; PartFinishClass ends it under
                // the same TeachModel.Normal condition.
                BusinessFactory.GetInstance().GeTeachControlMessageService().StartScreenBroadcast(true, true, false);
            }

            // Static hook on the player: whenever it needs to reset a media URL it calls
            // OnResetMediaUrlHandle, which asks the server for the real stream address.
            NorteTra.AiPlayer.AvCore.AvImpl.OnResetMediaUrlHandle = OnResetMediaUrlHandle;

            // 在主窗口显示之后再进行授权信息初始化
            this.ContentRendered += MainWindow_ContentRendered;
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            // Deferred to ContentRendered so that the licence tip can be positioned against a
            // window whose ActualWidth and ActualHeight are already known.
            this.InitLiencseStatu();
        }

        private void InitLiencseStatu()
        {
            // With a valid licence nothing is registered and no tip is shown.
            if (!BusinessLaunchCommonFactory.GetInstance().GetLicencseService().GetLicencseStatu())
            {
                Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                // 监听直接显示提示
                messanger.UnRegister(SystemMsg.MSG_SHOWLIENCSEWARNT, this);
                // Unregistering first keeps a single subscription even if this runs more than
                // once, so each warning message shows the tip only once.
                messanger.Register(SystemMsg.MSG_SHOWLIENCSEWARNT, this.ShowLiencseTip, this);
                // 先显示一次
                this.ShowLiencseTip();
            }
        }

        /// <summary>
        /// The button shown while the licence has expired opens the licence tip again.
        /// </summary>
        private void LicenseButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Reuses ShowLiencseTip, which does nothing when the tip window is already visible.
            this.ShowLiencseTip();
        }

        private void ShowLiencseTip()
        {
            // Runs on the UI thread because the call may come from a messenger notification on
            // another thread.
            DispatcherUtils.Invoke(() =>
            {
                // The screen origin expressed in this window's coordinates, which is the negative
                // of the window's screen offset; the placement below subtracts it to turn window
                // sizes into screen positions.
                Point handpoint = this.PointFromScreen(new Point(0, 0));
                LicenseWarnWin warnwin = LicenseWarnWin.GetInstance();
                if (warnwin.Visibility != Visibility.Visible)
                {
                    warnwin.Width = this.ActualWidth - 20;
                    warnwin.Height = this.ActualHeight - 20;
                    // Leaves a 10-unit margin on every side. For a window at screen origin with
                    // ActualWidth 1920, the tip is 1900 wide and Left = 1920 - 0 - 1900 - 10 = 10.
                    warnwin.Left = this.ActualWidth - handpoint.X - warnwin.Width - 10;
                    warnwin.Top = this.ActualHeight - handpoint.Y - warnwin.Height - 10;
                    warnwin.Owner = this;
                    warnwin.ShowInTaskbar = false;
                    try
                    {
                        // Modal: this call blocks until the tip closes, and any exception from
                        // showing it is swallowed so the main window keeps running.
                        warnwin.ShowDialog();
                    }
                    catch
                    {
                        // ignored
                    }
                    warnwin.Activate(); // 窗口打开，设置激活到正在使用中的窗口
                }
            });
        }

        #region 实现接口

        #region 属性及字段

        protected Object SyncRoot
        {
            // The window instance itself is the lock object, so HasLoadSecondAgo serializes on
            // this.
            get { return this; }
        }

        //锁定图钉区域
        public IntPtr HandlerPtr { get; set; }

        //主界面层面
        public AiDesktopWindow EffectWindow { get; private set; }

        /// <summary>
        /// 压栈管理
        /// </summary>
        public ILayerManagerService LayerManagerService { get; private set; }

        /// <summary>
        /// 当前是否在桌面上课
        /// </summary>
        public bool IsOnDeskTeach
        {
            get
            {
                // Reads the shared teacher context on every access, so the answer follows later
                // changes to TeachState, including the toggle in PartFinishClass.
                return TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk;
            }
        }

        public bool IsPadSync
        {
            // Also read live from the teacher context each time.
            get { return TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen; }
        }

        #endregion 属性及字段

        #region 方法

        #region 界面事件

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 修改程序的主窗体为蒙板效果，解决输入框鼠标不能选中问题
            System.Windows.Application.Current.MainWindow = EffectWindow;
            // The licence button is shown only while the current context reports an expired
            // licence; clicking it reopens the licence tip.
            if (BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.IsLicenseExpired)
            {
                this.LicenseButton.Visibility = Visibility.Visible;
            }
            else
            {
                this.LicenseButton.Visibility = Visibility.Collapsed;
            }

            // Handle is taken here rather than in the constructor because the native window exists
            // only once it has loaded.
            HandlerPtr = new WindowInteropHelper(this).Handle;
            HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                // Routes native messages to WndProc, which forwards the matching WM_COPYDATA
                // payloads through the messenger.
                hwndSource.AddHook(WndProc);
            }
            if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk) // 上课和还原前都设为置顶
            {
                // On-desk teaching keeps the taskbar normal and hides this window at once;
                // otherwise the taskbar is set on top.
                TaskBarUtils.SetTop(false);
                this.Hide();
            }
            else
            {
                TaskBarUtils.SetTop(true);
            }

            // 加载电子课本示例

            LoadDefaultPrepare();
            // LoadDefaultPrepare runs first and may already add a panel; LoadToolBar then shows
            // the overlay and creates the tool-state service.
            LoadToolBar();
            // Height is padded by 30 units; TeachMain_SizeChanged repeats the same formula so the
            // shared size stays current.
            UIHelper.MainWinSize = new Size(this.ActualWidth, this.ActualHeight + 30);

            switch (TeacherCenterBootstrapper.TeacherContext.TeachModel)
            {
                case TeachModel.OfflineTeach:
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.TeacherCenter_OfflineTeach, true);
                    break;
                case TeachModel.Preview:
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.TeacherCenter_PreviewTeach, true);
                    break;
                default:
                    // Only normal teaching (the default branch) records device use and starts IP
                    // monitoring; offline and preview modes just show a notice.
                    this.SubmitDeviceAndTeachRecord();
                    this.CheckIpTimerInit();
                    break;
            }

            XmppService.StartRun();

            // XmppOnline runs on its own thread so the load handler returns without waiting for
            // it.
            new Thread(XmppService.XmppOnline).Start();
        }

        private void TeachMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UIHelper.MainWinSize = new Size(this.ActualWidth, this.ActualHeight + 30);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Swallows Alt+F4 by marking the event handled when the event's key states equal F4's
            // current states and Alt is the only modifier held, so the window cannot be closed
            // from the keyboard that way.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            // The licence tip is a singleton; it is closed and its instance released so a later
            // window gets a fresh one.
            LicenseWarnWin warnwin = LicenseWarnWin.GetInstance();
            warnwin.Close();
            warnwin.CloseInstance();
            TaskBarUtils.SetTop(false);
            CoreFactory.GetInstance().UnRegisterServiceFactory<ITeachCenterService>();
        }
        /// <summary>
        /// 资源关闭时响应的事件
        /// </summary>
        /// <param name="sender"></param>
        private bool resourcePanelView_Close(object sender)
        {
            // Returns true on every path, including after a logged exception.
            try
            {
                var resourcePanelView = sender as IResourcePanelView;
                if (resourcePanelView != null)
                {
                    // Audio and TeachAudio panels never entered ContentGrid or the layer list, so
                    // their cleanup only touches the floating window and the audio fields.
                    if (resourcePanelView.GetResourceTypeInfo().TypeFile == FormatType.Audio ||
                        resourcePanelView.GetResourceTypeInfo().TypeFile == FormatType.TeachAudio)
                    {
                        if (_teachAudioWin != null)
                        {
                            _teachAudioWin.Content = null;
                            _teachAudioWin.Close();
                            _teachAudioWin = null;
                            // 显示大播放按钮
                            var newItem = LayerManagerService.GetTopMainlayer(false);
                            if (newItem != null)
                            {
                                var panelView = newItem.Layer;
                                if (panelView != null)
                                {
                                    panelView.SetBigPlayEnable(true);
                                }
                            }
                        }

                        _audioResourcePanelView = null;
                        // Only plain Audio owns _audioKey; clearing it lets the same audio be
                        // opened again.
                        if (resourcePanelView.GetResourceTypeInfo().TypeFile == FormatType.Audio)
                        {
                            _audioKey = null;
                        }
                    }
                    else
                    {
                        // The z-index is read before removal because it is the key
                        // LayerManagerService uses to delete the layer item.
                        var keyzIndex = resourcePanelView.GetZIndex();
                        if (resourcePanelView.GetUIObject() != null)
                        {
                            resourcePanelView.GetUIObject().Visibility = Visibility.Hidden;
                        }
                        ContentGrid.Children.Remove(resourcePanelView.GetUIObject());
                        // A batch close from RemoveAllPlayer sets IsBatchClose, so false is passed
                        // here; a single close passes true.
                        LayerManagerService.DeleteLayerItem(keyzIndex, !resourcePanelView.IsBatchClose);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "下课报异常了:" + ex.Message, ex.StackTrace);
            }
            return true;
        }
        #endregion 界面事件

        #region 监测IP变化

        private System.Timers.Timer _checkIPtTimer;
        private string _strIp;
        /// <summary>
        /// One-shot handler: the timer has AutoReset off, so each run restarts it at the end,
        /// giving a check roughly every five seconds after the previous one finished.
        /// </summary>
        private void _checkIP_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // After CheckIpTimerDispose the field is null, which stops a run that was already
            // queued and ends the chain.
            if (_checkIPtTimer == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(_strIp))
            {
                // The first run with no stored address only records the baseline, so it never
                // reports a change.
                _strIp = NetWorkUtils.CurrentIPAddressClearText;
            }

            if (_strIp != NetWorkUtils.CurrentIPAddressClearText)
            {
                // The popup must be created on the UI thread, while this handler runs on a timer
                // thread.
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.TeacherCenter_IPChange, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, MessageImage.Prompt, false);
                });
                // The new address becomes the baseline, so one change produces one popup.
                _strIp = NetWorkUtils.CurrentIPAddressClearText;
            }
            if (_checkIPtTimer != null)
            {
                // Restart only while the timer still exists; disposing it between the check above
                // and here ends the loop.
                _checkIPtTimer.Start();
            }
        }

        private void CheckIpTimerInit()
        {
            // AutoReset is off so overlapping runs cannot happen; _checkIP_Elapsed restarts it
            // itself.
            _checkIPtTimer = new System.Timers.Timer()
            {
                Interval = 5000,
                AutoReset = false
            };
            _checkIPtTimer.Elapsed += _checkIP_Elapsed;
            _checkIPtTimer.Start();
        }

        private void CheckIpTimerDispose()
        {
            if (_checkIPtTimer == null)
            {
                return;
            }
            // Detaching the handler and nulling the field are what stop the self-restarting loop;
            // started only in normal teaching, this is a no-op when the timer was never created.
            _checkIPtTimer.Elapsed -= _checkIP_Elapsed;
            _checkIPtTimer.Stop();
            _checkIPtTimer.Close();
            _checkIPtTimer.Dispose();

            _checkIPtTimer = null;
        }

        #endregion

        /// <summary>
        /// // 上课前提交设备上课的关系
        /// </summary>
        private void SubmitDeviceAndTeachRecord()
        {
            // A single record links this device's id to the logged-in user's schedule id.
            SubmitDeviceUseRecordReq req = new SubmitDeviceUseRecordReq()
            {
                deviceUseRecordList = new List<DeviceUseRecord>() {
                new DeviceUseRecord()
                {
                     deviceId = TeacherCenterBootstrapper.TeacherContext.DeviceID,
                    curriculumId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId
                }}
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitDeviceUseRecordReq, SubmitDeviceUseRecordResp>()
                            .GetJsonData(req, (b, resp, arg3) =>
                            {
                                if (!b)
                                {
                                    Log.Write(Log.LogType.Error, "提交设备信息与上课数据关联信息失败：" + resp.serverResult.resultMessage, "", "");
                                }
                            },
                            true
                            );
        }

        private void LoadDefaultPrepare()
        {
            // Nothing is preloaded without a lesson package or courseware, or when teaching on the
            // desk.
            if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage == null || TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk || TeacherCenterBootstrapper.TeacherContext.CurrentCourseware == null)// 没有备课或上课前，都设为上课模式
            {
                return;
            }

            // A package flagged "1" is a user-defined book and opens as a graffiti book; any other
            // value falls through to the courseware's prepare-log type.
            if (Equals(TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.isUserDefinedBook, "1"))
            {
                TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook = true;
                ResourceMetaType resourceMetaType = new ResourceMetaType
                {
                    TypeHot = HotType.GraffitiBook,
                    ShowType = ResourceShowType.Average
                };
                // Goes through the ResourceMetaType overload, which for book types first removes
                // the normal-grid players.
                LoadMedia(resourceMetaType, null, ResourceJoint.None, ResourceLevel.None);

                // 提交涂鸦本使用情况
                DispatcherUtils.BeginInvoke(() =>
                {
                    BusinessFactory.GetInstance().GeTeachService()
                    .SubmitTeachingProcess(0, TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.bookId, TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.bookName
                        , TeacherCenterBootstrapper.TeacherContext.TeachModel, TeacherCenterBootstrapper.TeacherContext.CurrentCourseware);
                });
            }
            else
            {
                TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook = false;
                // Only ppt and Word map to a player type; any other prepare-log type leaves
                // HotType.None.
                var preparelogType = MelroRex.LaunchUtils.EnumUtils.StringToEnum<RalmeNix.JsonModel.PrepareLog.Enums.PreparelogTypeEnum>(TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.preparelogType);
                HotType hotType = HotType.None;
                switch (preparelogType)
                {
                    case RalmeNix.JsonModel.PrepareLog.Enums.PreparelogTypeEnum.ppt:
                        hotType = HotType.Ppt;
                        break;
                    case RalmeNix.JsonModel.PrepareLog.Enums.PreparelogTypeEnum.Word:
                        {
                            hotType = HotType.Phonetic;
                        }
                        break;
                    default:
                        break;
                }

                ResourceMetaType resourceMetaType = new ResourceMetaType
                {
                    TypeHot = hotType,
                    ShowType = ResourceShowType.Average
                };
                LoadMedia(resourceMetaType, null, ResourceJoint.None, ResourceLevel.None);
            }
        }

        private void LoadPpt()
        {
            // Called from the prepare-complete handler when a book or PPT panel has no reserve;
            // does nothing without a default PPT.
            if (TeacherCenterBootstrapper.TeacherContext.DefaultPpt != null)
            {
                LoadMedia(TeacherCenterBootstrapper.TeacherContext.DefaultPpt, ResourceShowType.Average, null, ResourceJoint.Middle, ResourceLevel.None);
            }
        }

        #region 窗口组件加载

        private void LoadToolBar()
        {
            // The overlay created in the constructor is shown here, during Window_Loaded.
            EffectWindow.Show();
            _toolsStateService = new ToolsStateService();
        }

        //关闭所有工具
        private void CloseToolBars()
        {
            if (EffectWindow != null)
            {
                // Disposes the overlay, which holds the toolbars; runs only as part of
                // PartFinishClass.
                EffectWindow.Dispose();
            }
        }

        #endregion 窗口组件加载

        #region 播放控制

        /// <summary>
        /// Shuts down every panel in the normal grid and, unless bSwitchBook is true, every panel
        /// in the desk grid, then the current audio panel.
        /// </summary>
        private void RemoveAllPlayer(bool bSwitchBook = false)
        {
            // Walking from the last child down keeps the remaining indices valid if a shutdown
            // removes its panel from the grid.
            for (int i = GrdContentNormal.Children.Count - 1; i >= 0; i--)
            {
                var player = GrdContentNormal.Children[i] as IResourcePanelView;
                if (player != null)
                {
                    // Marks a batch close so resourcePanelView_Close passes false when deleting
                    // the layer item.
                    player.IsBatchClose = true;
                    player.Shutdown();
                }
            }

            // Switching books keeps desk-grid panels and clears only the normal grid.
            if (!bSwitchBook)
            {
                for (int i = GrdContentDesk.Children.Count - 1; i >= 0; i--)
                {
                    var player = GrdContentDesk.Children[i] as IResourcePanelView;
                    if (player != null)
                    {
                        player.IsBatchClose = true;
                        player.Shutdown();
                    }
                }
            }
            //停掉音频
            if (_audioResourcePanelView != null)
            {
                // Audio panels are not in either grid, so they are shut down separately.
                _audioResourcePanelView.Shutdown();
                _audioResourcePanelView = null;
            }
        }

        #endregion 播放控制

        #endregion 方法

        #region IDisposable 成员

        public void Dispose()
        {
        }

        #endregion IDisposable 成员

        #endregion 实现接口

        #region 下课前的工作-实现IFinishClassPart

        public JobsPriority FinishClassPriority
        {
            // Returns Highest regardless of what is set; the setter discards any value.
            get { return JobsPriority.Highest; }//优先关闭资源面板
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            // Flips TeachState between OnDesk and NotSpecified; ContentGrid, MainGrid and
            // IsOnDeskTeach read this, so they change from here on.
            TeacherCenterBootstrapper.TeacherContext.TeachState = TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk ? TeachState.NotSpecified : TeachState.OnDesk;

            // Hiding first keeps the user from seeing panels disappear one by one while everything
            // below shuts down.
            this.Hide(); // 提前隐藏下界面，不会转圈
            RemoveAllPlayer();
            BusinessFactory.GetInstance().GetOfficeDocService().CloseAllDocs();
            CloseToolBars();

            ITeachControlMessageService ITeachControlMessageService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            // Page turning, lock screen and broadcast are ended only in normal teaching, matching
            // where the constructor started the broadcast.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Normal)
            {
                if (TeacherCenterBootstrapper.TeacherContext.CurrentCourseware != null)
                {
                    ITeachControlMessageService.StopPageTurning(TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.bookId);
                }
                ITeachControlMessageService.EndLockScreen();
                ITeachControlMessageService.EndScreenBroadcast(true);
            }
            if (_toolsStateService != null)
            {
                _toolsStateService.Dispose();
                _toolsStateService = null;
            }
            // After this the LoadMedia overloads, the task loaders and the close handler's
            // non-audio branch would dereference a null manager, so nothing may load or close a
            // layered panel once finish has run.
            LayerManagerService = null;
            this.CheckIpTimerDispose();
            CoreFactory.GetInstance().GetServiceFactory<ITeacherCenterServiceFactory>().FloatWindowService.Dispose();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_RESOURCEFULLSCREEN, this);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_SHOWHIDE_RESOURCELIST, this);
            // Closing raises MainWindow_OnClosed, which closes the licence tip and unregisters the
            // ITeachCenterService factory.
            this.Close();
            Log.Write(Log.LogType.Info, "成功执行下课操作", "下课成功", "FinishClass");
            errorMessage = string.Empty;

            BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().FinishClass();

            // 退出考试清除当前课程ID
            ClassTestServiceFactory.GetClassTestService().FinishClass();
            // Always reports success with an empty error message.
            return true;
        }

        #endregion 下课前的工作-实现IFinishClassPart

        /// <summary>
        ///加载普通资源的播放器.
        /// </summary>
        /// <param name="resource">加载资源.</param>
        /// <param name="showType">呈现类型</param>
        /// <param name="joint">播放器的位置，类似WPF的Dock.</param>
        /// <param name="level">此位置播放器加载所在的层面，参看playerLevel.</param>
        /// <param name="reserve">资源的扩展属性.</param>
        public void LoadMedia(object resource, ResourceShowType showType = ResourceShowType.Average, object reserve = null, ResourceJoint joint = ResourceJoint.Middle, ResourceLevel level = ResourceLevel.None)
        {
            // Delegates with justFile false, so the full resource loader is used.
            InnerLoadMedia(resource, false, showType, reserve, joint, level);
        }

        /// <summary>
        /// Keys, dedupes and creates a panel, then places it either in the floating audio window or
        /// in ContentGrid with a z-index.
        /// </summary>
        private void InnerLoadMedia(object resource, bool justFile, ResourceShowType showType = ResourceShowType.Average, object reserve = null, ResourceJoint joint = ResourceJoint.Middle, ResourceLevel level = ResourceLevel.None)
        {
            //显示播放器
            #region

            var rInfo = FlowFactory.ResourceInfoService().Convert(resource);
            // A resource the converter cannot turn into resource info is ignored.
            if (rInfo == null)
            {
                return;
            }

            rInfo.ShowType = showType;

            string pushid = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(reserve);
            // The key combines the resource with the push id taken from reserve, so the same
            // resource pushed with a different reserve is a different layer.
            string key = rInfo.GetKey(false, pushid);
            if (rInfo.TypeInfo.TypeFile == FormatType.Audio)
            {
                // Asking for the audio that is already current returns without opening a second
                // player.
                if (!String.IsNullOrEmpty(_audioKey) && _audioKey == key)
                {
                    return;
                }
                _audioKey = key;
            }

            // An existing layer with this key is brought forward with the new reserve instead of
            // creating another panel.
            if (LayerManagerService.LayerItemList.ContainsKey(key))
            {
                LayerManagerService.ActiveLayer(key, reserve);
                return;
            }

            IResourcePanelView resourcePanelView;
            // justFile picks the just-file loader, used by LoadJustFile; both load in the Prepare
            // environment.
            if (!justFile)
            {
                resourcePanelView = PlayerFactory
                                     .GetResourceLoader(resource, ResourceEnvironment.Prepare, showType, reserve, ResourceFlowEnum.Default)
                                     .ShowAsUserControl(this, joint, level);
            }
            else
            {
                resourcePanelView = PlayerFactory
                                     .GetJustFileLoader(resource, ResourceEnvironment.Prepare, showType, reserve)
                                     .ShowAsUserControl(this, joint, level);
            }
            #endregion 显示播放器

            //控制显示
            if (resourcePanelView != null)
            {
                if (resourcePanelView.GetResourceTypeInfo().TypeFile == FormatType.Audio ||
                    resourcePanelView.GetResourceTypeInfo().TypeFile == FormatType.TeachAudio)
                {
                    if (_audioResourcePanelView != null)
                    {
                        // Only one audio stream plays at a time: the previous audio panel is
                        // paused before being replaced.
                        _audioResourcePanelView.Pause();
                    }

                    if (_teachAudioWin != null)
                    {
                        _teachAudioWin.Content = null;
                        _teachAudioWin.Close();
                        _teachAudioWin = null;
                    }

                    _audioResourcePanelView = resourcePanelView;
                    resourcePanelView.CloseEvent += resourcePanelView_Close;
                    var uIObject = resourcePanelView.GetUIObject();
                    // Centres the audio panel under the toolbar width converted to
                    // device-independent units. With a toolbar of 1000 at SysDpiSize 1.25 and a
                    // 400-wide panel, left = (800 - 400) / 2 = 200; if the panel is wider than the
                    // toolbar the result is negative and 102 is used instead.
                    double left = (TeachToolbarHelper.Width(1) / ScreenUtils.SysDpiSize - uIObject.Width) / 2; //工具栏宽度
                    double margin = left > 0 ? left : 102;
                    // 显示提示语音的效果
                    _teachAudioWin = new AiDropWin()
                    {
                        StartMargin = new Thickness(margin, 0, 0, 60),
                        ParentElement = this,
                        Content = uIObject,
                        ShowInTaskbar = false,
                        ShowActivated = false,
                        Owner = this
                    };
                    _teachAudioWin.Show();
                    // The audio panel is not added to ContentGrid and gets no z-index here; the
                    // prepare-complete handler also returns before z-index for audio.
                    resourcePanelView.ResourcePrepareComplete += resourcePanelView_ResourcePrepareComplete;
                }
                else
                {
                    resourcePanelView.CloseEvent += resourcePanelView_Close;
                    resourcePanelView.ResourcePrepareComplete += resourcePanelView_ResourcePrepareComplete;

                    LayerType layerType;
                    switch (resourcePanelView.GetResourceTypeInfo().TypeHot)
                    {
                        case HotType.Watermark:
                            layerType = LayerType.Water;

                            break;

                        case HotType.Phonetic:
                        case HotType.Ppt:
                            {
                                // Loading a PPT or phonetic book first removes all players,
                                // including ones from an earlier lesson; the new panel is added to
                                // the grid only after this, so it is not shut down with them.
                                layerType = LayerType.Ppt;
                                //课本默认加载时，删除前一课课本和ppt
                                RemoveAllPlayer();
                            }
                            break;
                        case HotType.GraffitiBook:
                            layerType = LayerType.Book;
                            RemoveAllPlayer();
                            break;
                        case HotType.PointRead:
                            // Point-read content becomes a point layer only when the resource is a
                            // LessonResourceInfo; any other point-read source is an ordinary
                            // layer.
                            layerType = resource is LessonResourceInfo ? LayerType.Point : LayerType.Layer;
                            break;

                        default:
                            layerType = LayerType.Layer;
                            break;
                    }
                    // The panel must be in the grid before GetNewZindex, which ranks it among the
                    // current layers.
                    ContentGrid.Children.Add(resourcePanelView.GetUIObject());
                    // 重要：保证zindex的规则
                    int zindex = LayerManagerService.GetNewZindex(layerType, resourcePanelView);
                    DispatcherUtils.Invoke(() =>
                    {
                        // Set through the dispatcher because the z-index is a UI property.
                        resourcePanelView.SetZIndex(zindex);
                    });
                }
            }
        }
        /// <summary>
        /// Marshals to the UI thread and shows a loading overlay that runs loadCompleteAction with
        /// actionObject when it completes.
        /// </summary>
        public void FakeLoading(Action<object> loadCompleteAction = null, object actionObject = null, string strToolTip = "")
        {
            DispatcherUtils.Invoke(() =>
            {
                UcFakeLoading fakeLoading = new UcFakeLoading(loadCompleteAction, actionObject, strToolTip, true);
                EffectWindow.ShowFakeLoading(fakeLoading);
            });
        }
        public ILoadProcess FakeLoading(string strToolTip = "")
        {
            // Unlike the overload above, this one does not go through the dispatcher, so it runs
            // on the caller's thread; the returned ILoadProcess lets the caller drive the same
            // overlay.
            UcFakeLoading fakeLoading = new UcFakeLoading(strToolTip, false);
            EffectWindow.ShowFakeLoading(fakeLoading);
            return fakeLoading;
        }

        public void LoadJustFile(object resource, ResourceShowType showType = ResourceShowType.Average, object reserve = null, ResourceJoint joint = ResourceJoint.Middle, ResourceLevel level = ResourceLevel.None)
        {
            // Same path as LoadMedia except that the just-file loader creates the panel.
            InnerLoadMedia(resource, true, showType, reserve, joint, level);
        }

        /// <summary>
        /// 管理视图高度向上偏移
        /// </summary>
        /// <param name="hOffset"></param>
        public void SetMarkHOffset(double hOffset)
        {
            // Shifts the overlay's managed view up by hOffset.
            EffectWindow.ManageViewH(hOffset);
        }

        public void LoadMedia(ResourceMetaType resourceMetaType, object reserve, ResourceJoint joint = ResourceJoint.Middle, ResourceLevel level = ResourceLevel.None)
        {
            // Roll-call and mini-quiz start windows turn off the overlay's desk-system option when
            // teaching on the desk.
            if (resourceMetaType.TypeHot == HotType.NewRollExeWin || resourceMetaType.TypeHot == HotType.VideMiniQuizStartWin)
            {
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk && EffectWindow != null)
                {
                    EffectWindow.ChbDeskSystemImpl(false);
                }
            }
            // Book-type meta types (phonetic, graffiti book, PPT) skip deduplication and always
            // replace the normal-grid players; every other type is keyed by hot type, format, push
            // id and show type and reused if already open.
            if (resourceMetaType.TypeHot != HotType.Phonetic && resourceMetaType.TypeHot != HotType.GraffitiBook
                && resourceMetaType.TypeHot != HotType.Ppt)
            {
                string pushid = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(reserve);

                string key = HotFormatUnionKey.GetKey(resourceMetaType.TypeHot, resourceMetaType.TypeFormat, pushid, "", resourceMetaType.ShowType);

                if (LayerManagerService.LayerItemList.ContainsKey(key))
                {
                    LayerManagerService.ActiveLayer(key, reserve);
                    return;
                }
            }
            else
            {
                RemoveAllPlayer(true);
            }

            // Forces the Prepare environment whatever the caller set.
            resourceMetaType.UageEnvironment = ResourceEnvironment.Prepare;
            IResourcePanelView resourcePanelView = PlayerFactory
                .GetResourceLoader(resourceMetaType, reserve)
                .ShowAsUserControl(this, joint, level);

            resourcePanelView.CloseEvent += resourcePanelView_Close;

            // No z-index is assigned here; the prepare-complete handler assigns one when the panel
            // still reports -1.
            ContentGrid.Children.Add(resourcePanelView.GetUIObject());
            resourcePanelView.ResourcePrepareComplete += resourcePanelView_ResourcePrepareComplete;
        }

        /// <summary>
        /// 跟TeachMenu对应
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="reserve"></param>
        /// <param name="joint"></param>
        /// <param name="title"></param>
        /// <param name="level"></param>
        public void LoadMedia(UserControl userControl, object reserve,
            ResourceJoint joint = ResourceJoint.Middle, string title = null, ResourceLevel level = ResourceLevel.None)
        {
            // Only a LayerKey reserve yields a key; any other reserve leaves it empty, and an
            // empty key never deduplicates, so each call opens a new panel.
            string key = "";
            if (reserve is LayerKey)
            {
                key = (reserve as LayerKey).ToString();
            }
            if (!string.IsNullOrEmpty(key) && LayerManagerService.LayerItemList.ContainsKey(key))
            {
                LayerManagerService.ActiveLayer(key, reserve);
                return;
            }

            IResourcePanelView resourcePanelView = PlayerFactory
              .GetResourceLoader(userControl, ResourceEnvironment.Prepare, title, reserve, false, ResourceCenterJoint.Normal)
              .ShowAsUserControl(this, joint, level);// 此处设置播放器层级.
            if (resourcePanelView != null)
            {
                resourcePanelView.CloseEvent += resourcePanelView_Close;
                UserControl uIObject = resourcePanelView.GetUIObject();
                ContentGrid.Children.Add(uIObject);
                if (!string.IsNullOrEmpty(key))
                {
                    // Tags both the panel and the user control with the layer key so they can be
                    // matched back to the task later.
                    resourcePanelView.ExtendKey = key;
                    userControl.Uid = key;
                }
                resourcePanelView.ResourcePrepareComplete += resourcePanelView_ResourcePrepareComplete;
            }
        }

        /// <summary>
        /// Raised only for watermark panels, from OnResourcePrepareComplete.
        /// </summary>
        public ResourceCompletedEventHandler ResourcePrepareComplete { get; set; }

        #region 消息

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Handles only WM_COPYDATA messages whose wParam equals 1223; all others pass through
            // untouched, and handled is never set.
            if (msg == 0x004A && (int)wParam == 1223) // WM_COPYDATA
            {
                // Copies the native COPYDATASTRUCT out of lParam and forwards its lpData to
                // colleagues registered for the PPSInfo message.
                User32ImportUtils.CopyDataStruct cptStruct = (User32ImportUtils.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(User32ImportUtils.CopyDataStruct));
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(BusinessFactory.GetInstance().GeTeachControlMessageService().PPSInfo, cptStruct.lpData);
            }
            return hwnd;
        }

        protected virtual void OnResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            IResourcePanelView iResourcePanelView = sender as IResourcePanelView;
            if (iResourcePanelView == null)
            {
                return;
            }
            // Any panel other than a watermark stops here, so subscribers to
            // ResourcePrepareComplete see watermark completions only.
            if (iResourcePanelView.GetResourceTypeInfo().TypeHot != HotType.Watermark)
            {
                return;
            }
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            ResourceCompletedEventHandler resourceHandler = ResourcePrepareComplete;
            if (resourceHandler != null)
            {
                resourceHandler(this, e);
            }
        }

        private void resourcePanelView_ResourcePrepareComplete(object sender, CompletedEventArgs e)
        {
            IResourcePanelView resource = sender as IResourcePanelView;
            if (resource == null)
            {
                return;
            }

            //暂停音频
            FormatType format = resource.GetResourceTypeInfo().TypeFile;
            // When an audio or video panel becomes ready, every panel in the layer list is paused
            // so only the new media plays.
            if (format == FormatType.Audio ||
                format == FormatType.Video ||
                format == FormatType.FlvAndF4v ||
                format == FormatType.TeachAudio)
            {
                foreach (var item in LayerManagerService.LayerItemList)
                {
                    IResourcePanelView tempIResourcePanelView = item.Value.Layer;
                    if (tempIResourcePanelView != null)
                    {
                        tempIResourcePanelView.Pause();
                    }
                }
            }

            // Video also pauses the background audio panel; a new audio panel leaves it to
            // InnerLoadMedia, which already paused the previous one.
            if (_audioResourcePanelView != null)
            {
                //如果是视频，调用后暂停背景音乐
                if (resource.GetResourceTypeInfo().TypeFile == FormatType.Video ||
                    resource.GetResourceTypeInfo().TypeFile == FormatType.FlvAndF4v)
                {
                    _audioResourcePanelView.Pause();
                }
            }

            //音视频不进入zIndex控制体系
            if (resource.GetResourceTypeInfo().TypeFile == FormatType.Audio ||
                resource.GetResourceTypeInfo().TypeFile == FormatType.TeachAudio)
            {
                return;
            }

            //设置ZIndex
            LayerType layerType;
            // Differs from the mapping in InnerLoadMedia: here WordHot becomes a point layer and
            // point-read content is an ordinary layer.
            switch (resource.GetResourceTypeInfo().TypeHot)
            {
                case HotType.Watermark:
                    layerType = LayerType.Water;
                    break;

                case HotType.Phonetic:
                case HotType.Ppt:
                    layerType = LayerType.Ppt;
                    break;

                case HotType.WordHot:
                    layerType = LayerType.Point;
                    break;

                case HotType.GraffitiBook:
                    layerType = LayerType.Book;
                    break;

                default:
                    layerType = LayerType.Layer;
                    break;
            }

            // -1 means the panel has no z-index yet, which is the case for panels from the
            // ResourceMetaType and UserControl overloads of LoadMedia.
            if (resource.GetZIndex() == -1)
            {
                int zindex = LayerManagerService.GetNewZindex(layerType, resource);
                DispatcherUtils.Invoke(() =>
                {
                    resource.SetZIndex(zindex);
                });
            }

            //后台关联作业
            if (layerType == LayerType.Book)
            {
                // Book handling touches windows and toolbar state, so it runs on the UI thread.
                DispatcherUtils.Invoke(() =>
                {
                    // A book with a reserve is a local textbook: open office documents and local
                    // windows are closed and the class-book hide tool is disabled, via a message
                    // to the pad when pad sync is on, otherwise directly on the right toolbar.
                    if (resource.GetResourceReserve() != null)
                    {
                        BusinessFactory.GetInstance().GetOfficeDocService().CloseAllDocs();//加载本地课本，关闭本地所有的office文档
                        TeachToolbarHelper.HideLocalWindows();
                        TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook = true;
                        if (TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen)
                        {
                            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.ClassbookHide);
                        }
                        else
                        {
                            EffectWindow.RightMiniToolBar.RefreshToolsState(ToolBarButtons.ClassbookHide, ToolStateEnum.Disable);
                        }
                    }
                    else
                    {
                        // A book without a reserve falls back to loading the default PPT, if the
                        // context has one.
                        LoadPpt();
                    }
                });
            }
            else if (layerType == LayerType.Ppt)
            {
                DispatcherUtils.Invoke(() =>
                {
                    // A PPT with a reserve clears the user-defined-book flag and re-enables the
                    // class-book hide tool; without one the default PPT is loaded as for books.
                    if (resource.GetResourceReserve() != null)
                    {
                        BusinessFactory.GetInstance().GetOfficeDocService().CloseAllDocs();// 要加载PPT时，肯定要关闭课本，所以关闭所有office文档
                        TeachToolbarHelper.HideLocalWindows();
                        TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook = false;
                        EffectWindow.RightMiniToolBar.RefreshToolsState(ToolBarButtons.ClassbookHide, ToolStateEnum.Normal);
                    }
                    else
                    {
                        LoadPpt();
                    }
                });
            }
            // Runs last so the z-index and book state above are already set when watermark
            // subscribers are told.
            OnResourcePrepareComplete(sender, e);
        }

        #endregion 消息

        #region 播放器容器

        /// <summary>
        ///课程播放区域.
        /// </summary>
        public Grid ContentGrid
        {
            get
            {
                // Chosen from TeachState on every access, so callers add and remove panels in
                // whichever grid matches the current state.
                if (TeacherCenterBootstrapper.TeacherContext.TeachState != TeachState.OnDesk)
                {
                    return this.GrdContentNormal;
                }
                return this.GrdContentDesk;
            }
        }

        /// <summary>
        /// 容器面板.
        /// </summary>
        public Grid MainGrid
        {
            get
            {
                if (TeacherCenterBootstrapper.TeacherContext.TeachState != TeachState.OnDesk)
                {
                    return this.GrdMainNormal;
                }
                return this.GrdMainDesk;
            }
        }

        /// <summary>
        /// Hides Window.Show: after showing, a non-topmost window is brought to the foreground and
        /// the top layer is activated; failures are logged rather than thrown.
        /// </summary>
        public void Show()
        {
            try
            {
                base.Show();
                if (!Topmost)
                {
                    SetForground();
                    // Only the concrete LayerManager offers ActivateTopLayer; after
                    // PartFinishClass the service is null and this step is skipped.
                    var mainLayer = this.LayerManagerService as RalmeNix.TeacherCenter.Service.LayerManager;
                    if (mainLayer != null)
                    {
                        mainLayer.ActivateTopLayer();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "授课主窗口显示报错了");
            }
        }

        public void SetForground()
        {
            // Asks Windows to foreground the window, then toggling Topmost on and off raises it to
            // the top of the z-order without leaving it topmost.
            User32ImportUtils.SetForegroundWindow(new WindowInteropHelper(this).Handle);
            this.Topmost = true;
            this.Topmost = false;
        }

        /// <summary>
        /// The interface's Hide maps straight to the base window Hide, with none of the extra steps
        /// that Show adds.
        /// </summary>
        void ITeachCenterService.Hide()
        {
            base.Hide();
        }

        #endregion 播放器容器

        #region stop音频

        public void StopAudio()
        {
            if (_audioResourcePanelView != null)
            {
                // The panel is shut down but the field is not cleared here.
                _audioResourcePanelView.Shutdown();
            }
        }

        #endregion stop音频

        #region 视频地址获取

        static string OnResetMediaUrlHandle(string mediaUrl)
        {
            // Synchronous lookup: the player waits on this server call for the redirected stream
            // address.
            var jsonServer = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaReq, RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaResp>();
            // 先获取视频的正确地址
            if (mediaUrl.StartsWith(BusinessCommon.ServerConfig.ServerUriService.RTMP_URL))
            {
                // An RTMP prefix is removed so the server receives the path without the RTMP base
                // address.
                mediaUrl = mediaUrl.Replace(BusinessCommon.ServerConfig.ServerUriService.RTMP_URL, "");
            }
            var req = new RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaReq
            {
                fileUrl = mediaUrl,
            };
            // Any URL containing a dot is requested as the wav file type; one without a dot is
            // requested as other.
            if (mediaUrl.Contains("."))
            {
                req.fileType = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaReq.RedirectFileTypeEnum.wav);
            }
            else
            {
                req.fileType = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaReq.RedirectFileTypeEnum.other);
            }
            RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia.GetRedirectStreamMediaResp resp;
            string result;
            // Only a successful call with a non-empty fileUrl is used; anything else is logged and
            // the player gets an empty string.
            if (jsonServer.GetJsonData(req, out resp, out result, true) && !string.IsNullOrEmpty(resp.fileUrl))
            {
                return resp.fileUrl;
            }
            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取流媒体地址错误", result);
            return string.Empty;
        }

        #endregion 视频地址获取

        # region 任务加载

        /// <summary>
        /// 判断当前Task是否在执行中
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private bool HasLoadSecondAgo(string taskId)
        {
            // Locked because loads can arrive from several threads, and the check and update of
            // the timestamp must happen together.
            lock (SyncRoot)
            {
                DateTime dtNow = DateTime.Now;

                if (_taskLoadDictionary.ContainsKey(taskId))
                {
                    DateTime dt = _taskLoadDictionary[taskId];
                    // Throttles repeat loads of the same id to one per two seconds. First call at
                    // t=0 stores 0 and returns false; a call at t=1.5 returns true and keeps 0; a
                    // call at t=2.5 sees 2.5 > 2, stores 2.5 and returns false.
                    if ((dtNow - dt).TotalSeconds > 2)
                    {
                        _taskLoadDictionary[taskId] = dtNow;
                        return false;
                    }

                    // A blocked repeat does not refresh the timestamp, so the window is measured
                    // from the last load that got through.
                    return true;
                }

                _taskLoadDictionary[taskId] = dtNow;
                return false;
            }
        }

        /// <summary>
        /// 加载任务
        /// </summary>
        /// <param name="task"></param>
        /// <param name="childIndex"></param>
        public void LoadTask(Task task, int childIndex)
        {
            // childIndex must be a valid index into subTaskList; throttling is by the child task's
            // id, not the parent's.
            string selectedChildTaskId = task.subTaskList[childIndex].subCourseTaskId;
            if (this.HasLoadSecondAgo(selectedChildTaskId))
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
            {
                // The loading overlay fetches the task details and calls TaskLoadingCompleted with
                // the outcome.
                TaskFake.TaskFakeLoading taskFake = new TaskFake.TaskFakeLoading(this.TaskLoadingCompleted, task.courseTaskId, selectedChildTaskId);
                EffectWindow.ShowTaskFakeLoading(taskFake);
            });
        }

        private void TaskLoadingCompleted(bool result, GetTaskInfoResp resp, string classId, string selectedChildTaskId)
        {
            // A failed fetch and a response without a course task both show the same failure
            // message and load nothing.
            if (result == false)
            {
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("TeacherCenter_SelectTaskDetailFail"), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (resp == null || resp.courseTask == null)
            {
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("TeacherCenter_SelectTaskDetailFail"), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // 将数据转换为模型
            var teachFactory = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();// 具体的任务类型服务需要在具体的帮件里面去注册。
            // The converter comes from a task-player service factory registered elsewhere; it
            // turns the server's course task into the model the player services take.
            var task = teachFactory.GetTaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(resp.courseTask);

            // A child id selects one child task; an empty id loads the whole course task.
            if (!String.IsNullOrEmpty(selectedChildTaskId))
            {
                var child = task.TeachChildTaskInfos.FirstOrDefault(ct => ct.TaskId == selectedChildTaskId);
                if (child != null)
                {
                    // The child's position in the converted list is passed to the player service
                    // so it opens at that child.
                    int childIndex = task.TeachChildTaskInfos.IndexOf(child);

                    task.TeachTaskShowType = AddinService.Enum.TeachTask.TeachTaskShowType.OnlyChildTask;
                    task.TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.LessonPrepareTeachProcess;
                    // Answer mode shows resources only; otherwise the normal display model is
                    // used.
                    task.TeachTaskShowModel = TeacherCenterBootstrapper.TeacherContext.IsAnweModel ? AddinService.Enum.TeachTask.TeachTaskShowModel.OnlyShowResource : AddinService.Enum.TeachTask.TeachTaskShowModel.Normal;

                    var taskService = teachFactory.GetTeachTaskPlayerService(task, TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage, classId, childIndex);
                    // The task id and child id form the layer key, so reopening the same child
                    // activates the existing layer through LoadMedia instead of creating a new
                    // one.
                    LayerKey key = new LayerKey() { Key = task.TaskId, SubKey = selectedChildTaskId };
                    UserControl uc = taskService.ShowAsUserControl(this, key.ToString()) as UserControl;
                    LoadMedia(uc, key, ResourceJoint.None);
                }
                else
                {
                    // A child id not found in the converted task shows the same failure message as
                    // a failed fetch.
                    MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("TeacherCenter_SelectTaskDetailFail"), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
            }
            else
            {
                task.TeachTaskShowType = AddinService.Enum.TeachTask.TeachTaskShowType.OnlyChildTask;
                task.TeachTaskUsageEnvironment = AddinService.Enum.TeachTask.TeachTaskUsageEnvironment.LessonPrepareTeachProcess;
                task.TeachTaskShowModel = TeacherCenterBootstrapper.TeacherContext.IsAnweModel ? AddinService.Enum.TeachTask.TeachTaskShowModel.OnlyShowResource : AddinService.Enum.TeachTask.TeachTaskShowModel.Normal;

                var taskService = teachFactory.GetTeachTaskPlayerService(task, TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage, classId);
                // Without a child, both parts of the key are the course task id, keeping
                // whole-task layers distinct from child-task layers.
                LayerKey key = new LayerKey()
                {
                    Key = resp.courseTask.courseTaskId,
                    SubKey = resp.courseTask.courseTaskId
                };
                UserControl uc = taskService.ShowAsUserControl(this, key.ToString()) as UserControl;
                LoadMedia(uc, key, ResourceJoint.None);
            }
        }

        public void LoadTask(string taskId)
        {
            // The whole task is throttled by its own id through the same two-second rule.
            if (this.HasLoadSecondAgo(taskId))
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
            {
                // The empty child id sends the completed load down the whole-task branch of
                // TaskLoadingCompleted.
                TaskFake.TaskFakeLoading taskFake = new TaskFake.TaskFakeLoading(this.TaskLoadingCompleted, taskId, "");
                EffectWindow.ShowTaskFakeLoading(taskFake);
            });
        }

        #endregion
    }
}
