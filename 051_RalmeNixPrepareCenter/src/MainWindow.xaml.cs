/*
 * Runs the main ribbon window of the preparation module. The constructor sizes the window to the
 * monitor work area and binds a MainWindowViewModel; Loaded subscribes to class-lifecycle,
 * memory-warning and score messages on the shared messenger, hooks a Win32 message procedure and
 * starts environment detection, whose result may open an unread-notice popup. StartClass saves the
 * window state and hides the window, FinishClassCompleted brings it back, and the _classState
 * field they share tells the display-settings handler whether a display change follows a finished
 * class. Child windows are placed against the main window's bottom-right corner and moved again on
 * every size or location change. Closing broadcasts notices, prompts about unpublished lessons and
 * stops detection, then disposes subscriptions and exits the bootstrapper unless the Tag marks an
 * auto-save exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using AddinService.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using ConstValue = RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QRCodeControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Message.getSystemPublishMessage;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.Utils;
using Log = MelroRex.LaunchUtils.Log;
using MathUtils = MelroRex.LaunchUtils.MathUtils;
using Messanger = RalmeNix.LaunchMVVM.Utils.Messanger;
using Microsoft.Win32;
using RalmeNix.BusinessCommon.Ribbon;
using RalmeNix.Core;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using RalmeNix.PrepareCenter.Business;
using RalmeNix.PrepareCenter.Controls;
using RalmeNix.PrepareCenter.View.EnviromentDetect;
using RalmeNix.PrepareCenter.View.HistoryLesson;
using RalmeNix.PrepareCenter.ViewModel;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.CommonUIControl;
using WinformWebControl;
using WinformWebControl.Utils;


namespace RalmeNix.PrepareCenter
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : RibbonControl.RibbonWindow, IScreenshotImage
    {
        #region 私有成员

        /// <summary>
        /// 用于判断两屏幕是否发生变化
        /// </summary>
        private Point LastPointLoc = new Point();

        /// <summary>
        /// 帮助文档URL
        /// </summary>
        private string _helpUrl = null;
        /// <summary>
        /// Identifier passed to the constructor and copied into the view model; it stays null when
        /// the window is built with no argument.
        /// </summary>
        public string Appid;
        /// <summary>
        /// 实时获取到的屏幕分辨率宽度
        /// </summary>
        private readonly Size _currentScreenSize;

        /// <summary>
        /// WndProc compares this value with the wParam of a WM_COPYDATA message to pick the
        /// import-question path.
        /// </summary>
        public const int MessageImportPaper = 0x834;

        /// <summary>
        /// Standard Win32 WM_COPYDATA message number; for this message lParam points to a
        /// COPYDATASTRUCT that is valid only while the message is being processed.
        /// </summary>
        public const int WmCopydata = 0x004A;

        /// <summary>
        /// Custom message number that WndProc treats as a request to show, restore and activate
        /// this window.
        /// </summary>
        public const int MessageShowMainWindow = 10000;

        /// <summary>
        /// Static, so every instance shares it: StartClass stores the WindowState here before
        /// hiding, and FinishClassCompleted restores it. Before StartClass has run it holds the
        /// enum default, Normal.
        /// </summary>
        private static WindowState _odlState;

        /// <summary>
        /// Guide reminder dialog that is currently open, or null. The display-settings handler
        /// resizes it only while it is non-null, and its Closed handler sets it back to null.
        /// </summary>
        private GuideReminderWindow _reminderWin;

        /// <summary>
        /// Robot web window, non-null while it is open. BtnRobot_OnClick activates the existing
        /// window instead of creating a second one, and BrowserCloseEvent clears the field.
        /// </summary>
        private WebkitWindow _robotWindow;

        /// <summary>
        /// Notice popup created by PopUpMsgComplete. It is kept here so MainWin_SizeChanged can
        /// move it while it is visible.
        /// </summary>
        private View.PopUpMsg.PopUpMsg _window;

        /// <summary>
        /// Class-cycle phase written by StartClass, FinishStart, FinishClassCompleted and the
        /// display-settings handler. It starts as Prepare, the enum default of 0.
        /// </summary>
        private ClassState _classState;

        /// <summary>
        /// Set at the end of Dispose(bool), so a second Dispose call returns at once and does not
        /// unregister again.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Guide-preference file under the user path. Each line has the form "True,account,portal"
        /// or "False,account,portal"; ReadIsShowGuideFile reads it and WriteIsShowGuideFile
        /// rewrites it.
        /// </summary>
        private readonly string _isShowGuideFile = ConstValue.SystemConstValue.USER_PATH + "\\IsShowGuide.lgg";

        /// <summary>
        /// Controls the unread-notice icon. Its default is Collapsed; PopUpMsgComplete makes it
        /// Visible when unread messages exist, and MyMsgBtn_OnClick collapses it again.
        /// </summary>
        public static readonly DependencyProperty MsgIconVisibilityProperty = DependencyProperty.Register("MsgIconVisibility", typeof(Visibility), typeof(MainWindow), new PropertyMetadata(Visibility.Collapsed));

        public Visibility MsgIconVisibility
        {
            get { return (Visibility)GetValue(MsgIconVisibilityProperty); }
            set { SetValue(MsgIconVisibilityProperty, value); }
        }
        #endregion

        #region 属性

        /// <summary>
        /// The optional appid is forwarded to the view model before DataContext is set, so bindings
        /// see it from the start.
        /// </summary>
        public MainWindow(string appid = null)
        {

            InitializeComponent();
            _currentScreenSize.Width = ScreenUtils.ScreenWorkPlace.Width;
            _currentScreenSize.Height = ScreenUtils.ScreenWorkPlace.Height;
            // The size band comes from the work area, so the first layout already fits the monitor
            // before Loaded runs.
            SetWinHeightByMonitor();
            Appid = appid;
            var mainWindowViewModel = new MainWindowViewModel();
            mainWindowViewModel.Appid = Appid;
            DataContext = mainWindowViewModel;
            // The license check waits for ContentRendered so the warning dialog is positioned
            // against a window whose ActualWidth and ActualHeight are already real.
            this.ContentRendered += MainWindow_ContentRendered;
        }

        /// <summary>
        /// Each raise repeats the check. Because InitLiencseStatu unregisters before it registers,
        /// the recipient keeps a single subscription to the warning message.
        /// </summary>
        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
            //检查授权信息
           InitLiencseStatu();
        }

        /// <summary>
        /// 主窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The exam tab's content is created lazily: this handler builds it on the first
            // selection and then detaches itself.
            var exam = RibbonManager.GetTab(Tabs.S_Exam);
            exam.SelectChanging += tabExem_SelectChanging;
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Every Register is preceded by an UnRegister for the same message and recipient, so
            // running Loaded again does not add duplicate handlers.
            messanger.UnRegister(SystemProcessMsg.MSG_FINISHCLASS_COMPLETED, this);
            messanger.Register(SystemProcessMsg.MSG_FINISHCLASS_COMPLETED, FinishClassCompleted, this);
            messanger.UnRegister(SystemProcessMsg.MSG_STARTCLASS_PREPARE, this);
            messanger.Register(SystemProcessMsg.MSG_STARTCLASS_PREPARE, StartClass, this);
            messanger.UnRegister(SystemProcessMsg.MSG_FINISHCLASS_START___, this);
            messanger.Register(SystemProcessMsg.MSG_FINISHCLASS_START___, FinishStart, this);
            messanger.UnRegister(SystemMsg.MSG_SHOWMEMORYWARNING, this);
            messanger.Register<int>(SystemMsg.MSG_SHOWMEMORYWARNING, ShowMemoryWarnning, this);
            messanger.UnRegister(SystemMsg.MSG_REFRESH_USER_SCORE, this);
            messanger.Register<string>(SystemMsg.MSG_REFRESH_USER_SCORE, RefreshUserScoreCallback, this);

            // An HwndSource exists only once the window has a native handle. If the source is not
            // an HwndSource, the null-conditional skips the hook and WndProc never runs.
            var windowHandle = PresentationSource.FromVisual(this) as HwndSource;
            windowHandle?.AddHook(WndProc);

            HelpSetting();
            // Raised when resolution or monitor layout changes; the handler re-sizes the window
            // and the guide reminder.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            // Applies the current run type once, so the exam tab starts enabled or disabled
            // correctly; later changes arrive through RunTypeChanged.
            RunTypeChanged(PrepareCenterBootstrapper.PrepareContext.RunType);
            // UIHelper.MainWinSize is shared state that Loaded, the size, state, display and class
            // handlers all keep in step with the actual window size.
            UIHelper.MainWinSize = new Size(ActualWidth, ActualHeight);

            var m_MainWindowViewModel = DataContext as MainWindowViewModel;
            if (m_MainWindowViewModel != null)
            {
                m_MainWindowViewModel.InitUserInfo();
                // PopUpMsgComplete receives the detection's published-message result and decides
                // whether the notice popup appears.
                m_MainWindowViewModel.StartDetect(PopUpMsgComplete);
                LocalDownloadManager.GetInstance().InitData();
                m_MainWindowViewModel.RefreshLocalDownloadNumber();
            }
        }

        /// <summary>
        /// WM_COPYDATA carrying MessageImportPaper in wParam: its payload string is forwarded as an
        /// import-question message. MessageShowMainWindow (posted by a second start of the program)
        /// brings this window to the front. handled is never set, so every message still reaches
        /// the default processing.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == MessageShowMainWindow)
            {
                Show();
                // Show alone would leave a minimized window minimized, so it is restored to Normal
                // before Activate brings it to the front.
                if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
                Activate();
            }
            if (msg == WmCopydata)
            {
                // wParam selects the payload kind. Only MessageImportPaper is handled; any other
                // value is ignored.
                var msgType = wParam.ToInt32();
                switch (msgType)
                {
                    case MessageImportPaper:  //组卷
                        // Marshals lParam into CopyDataStruct and forwards its lpData string to
                        // subscribers of MSG_IMPORTQUESTION. This happens inside the message call
                        // because the sender's buffer is valid only during processing.
                        MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.CopyDataStruct cds = (MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.CopyDataStruct));
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(QuestionMessage.MSG_IMPORTQUESTION, cds.lpData);
                        break;
                }
            }
            return IntPtr.Zero;
        }

        private void PopUpMsgComplete(bool result, GetSystemPublishMessageRsp resp, Exception ex)
        {
            // The popup opens only when the list is non-null and totalNoReciptNum is above zero. A
            // null response, a null list or a zero count collapses the icon instead.
            if (resp != null && resp.noReciptMessageList != null && resp.totalNoReciptNum > 0)
            {
                
                // The result may arrive from the detection callback, so all UI work here goes
                // through DispatcherUtils.Invoke.
                DispatcherUtils.Invoke(() =>
                {
                    MsgIconVisibility = Visibility.Visible;
                    // PointFromScreen(0,0) is minus the window's screen position, so ActualWidth -
                    // point.X is the right edge in screen units. Example: Left 100 and ActualWidth
                    // 1220 give point.X -100 and a popup Left of 1220 + 100 - 354 = 966.
                    var point = PointFromScreen(new Point(0, 0));
                    _window = new View.PopUpMsg.PopUpMsg
                    {
                        Left = ActualWidth - point.X - 354 ,
                        Top = ActualHeight - point.Y - 276 ,
                        Owner = this,
                        ShowInTaskbar = false
                    };
                    _window.SetData(resp.totalNoReciptNum,resp.recentMessageInfo);
                    _window.Show();
                    _window.Activate();
                });
                
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgIconVisibility = Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// 选择考试页签
        /// </summary>
        /// <param name="canChange"></param>
        /// <param name="setValue"></param>
        private void tabExem_SelectChanging(ref bool canChange, bool setValue)
        {
            // While FrameContent is still a string, the exam center control has not been built. It
            // is created once here, and the handler then detaches so later selections keep the
            // same control. canChange is never modified, so the selection always proceeds.
            if (RibbonManager.GetTab(Tabs.S_Exam).FrameContent is string)
            {
               var userControl = ExamCenterFactory.GetExamCenterService().ShowExamCenterControl();
                RibbonManager.GetTab(Tabs.S_Exam).FrameContent = userControl;
                RibbonManager.GetTab(Tabs.S_Exam).SelectChanging -= tabExem_SelectChanging;
            }
        }
        /// <summary>
        /// 开始授课 上课 课间结束
        /// </summary>
        private void FinishStart()
        {
            // Marks the step between StartClass and FinishClassCompleted; no other code here
            // reacts to FinishClassing.
            _classState = ClassState.FinishClassing;
        }
        /// <summary>
        /// 获取最小尺寸
        /// </summary>
        public void GetMinSize()
        {
            // Sizing applies only in the Normal state; RibbonWindow_StateChanged calls this on
            // every state change.
            if (WindowState == WindowState.Maximized || WindowState == WindowState.Minimized) return;
            double h = ScreenUtils.ScreenWorkPlace.Width;
            double v = ScreenUtils.ScreenWorkPlace.Height;

            MaxHeight = v;
            MaxWidth = h;

            // Width and MinWidth are set to the same value, so a normal window cannot be narrowed
            // below it. Example: a 1366x728 work area gives 1220x728, t2 = 73 and t1 = 0, so Left
            // is 73 and Top is 0; either offset is capped at 100.
            if (h >= 1220)
            {
                Width = 1220;
                MinWidth = 1220;
            }
            else
            {
                Width = h;
                MinWidth = h;
            }
            if (v >= 760)
            {
                Height = 760;
                MinHeight = 760;
            }
            else
            {
                Height = v;
                MinHeight = v;
            }

            var t1 = (v - Height) / 2;
            var t2 = (h - Width) / 2;
            Top = t1 > 100 ? 100 : t1;
            Left = t2 > 100 ? 100 : t2;

            UIHelper.MainWinSize = new Size(ActualWidth, ActualHeight);
        }
        /// <summary>
        /// 根据显示器DPI 设置窗口大小
        /// </summary>
        private void SetWinHeightByMonitor()
        {
            // The band is chosen from the work-area width only. A width of 1280 or more gives
            // 1220x760; 1024 to 1279 gives 1020x735; anything narrower fills the work area minus
            // Round(10/dpi), which is 8 at a dpi factor of 1.25.
            double dpi = ScreenUtils.SysDpiSize;
            Size size = ScreenUtils.ScreenWorkPlace;
            if (size.Width >= 1280)
            {
                MainWin.Width = 1220;
                MainWin.Height = 760;
            }
            else if (size.Width >= 1024)
            {
                MainWin.Width = 1020;
                MainWin.Height = 735;
            }
            else
            {
                MainWin.Width = size.Width -  MathUtils.Round(10 / dpi);
                MainWin.Height = size.Height - MathUtils.Round(10 / dpi);
            }
        }

        private void MainWin_OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();

        }
        /// <summary>
        /// 主窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Subscribers hear about the close before the unpublished-lesson prompt appears and
            // before detection stops.
            messanger.NotifyColleagues(CurrentApplicationMsg.MAINWINDOWCLOSING);
            // Runs while the window is still open, so the prompt can use it as owner.
            CheckTaskIsPublished();
            var mainWindowViewModel = DataContext as MainWindowViewModel;
            if (mainWindowViewModel != null)
            {
                mainWindowViewModel.StopDetect();
            }
            // Both paths leave the close allowed. The only difference is that MAINWINDOWENDCLOSING
            // is broadcast when the Lesson tab is not selected.
            if (!RibbonManager.GetTab(Tabs.Lesson).IsSelected)
            {
                e.Cancel = false;
                messanger.NotifyColleagues(CurrentApplicationMsg.MAINWINDOWENDCLOSING);
                return;
            }
            e.Cancel = false;
        }
        /// <summary>
        /// 主窗体关闭后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            // The analyze center's web control is disposed explicitly after the window has closed.
            View.AnalyzeCenter.AnalyzeCenterView analyzeCenterView = RibbonManager.GetTab(Tabs.S_AnalyzeCenter).FrameContent as View.AnalyzeCenter.AnalyzeCenterView;
            if (analyzeCenterView != null)
            {
                analyzeCenterView.WebKit.Dispose();
            }

            var w = sender as Window;
            // A Tag of "autoSaveExitCallbackFlag" skips both Dispose and
            // PrepareCenterBootstrapper.Exit in this handler.
            if (w != null && !Equals(w.Tag, "autoSaveExitCallbackFlag"))
            {
                Dispose();
                PrepareCenterBootstrapper.Exit();
            }
        }

        /// <summary>
        /// 检查未上传
        /// </summary>
        private void CheckTaskIsPublished()
        {
            // Runs only when unpublished packages exist and a current lesson package id is set. It
            // prefers the package whose id matches the current lesson and otherwise falls back to
            // the first entry in the list.
            if (PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Count > 0 && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
            {
                var model =
                    PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.FirstOrDefault(
                        o =>
                            o.lessonPackageId.Equals(
                                ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId)) ??
                    PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages[0];
                UnpublishedInfo content = new UnpublishedInfo(model);
                AiPopupWin.Show(this, content,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ModelStatus.Normal, true,
                        false, false, false, false, false, true);
            }
        }
        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TbLogOut1_Click(object sender, RoutedEventArgs e)
        {
            var ret = MsgBoxService.ShowMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_CheckLogOut, MsgButton.YesNo,
                LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            // Only an explicit No cancels; any other result continues to the unpublished check and
            // logout.
            if (ret == MsgResult.No)
            {
                return;
            }

            CheckTaskIsPublished();
            // The user-name toggle is unchecked before logout so its dropdown does not stay open.
            ExUserName.IsChecked = false;
            PrepareCenterBootstrapper.LoginOut();
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnOnSettingButtonClick(object sender, RoutedEventArgs e)
        {
            var systemConfig = new View.Systems.SystemConfig();
            // The dialog is owned by Application.Current.MainWindow, which FinishClassCompleted
            // resets to this window.
            AiPopupWin.Show(Application.Current.MainWindow, systemConfig, RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_SystemSettings, ModelStatus.Normal, true, false, false, false, false, true, true);
        }

        public void FinishClassCompleted()
        {
            // Makes this window the application's main window again, so dialogs owned by
            // Application.Current.MainWindow attach here.
            Application.Current.MainWindow = this;
            // The state passes through Normal, a Win32Support.Flush call and Minimized before the
            // state saved by StartClass is restored; the window is then shown and activated.
            WindowState = WindowState.Normal;
            Win32Support.Flush();
            WindowState = WindowState.Minimized;
            WindowState = _odlState;
            Visibility = Visibility.Visible;
            Show();
            Activate();
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            _classState = ClassState.FinishClassed;
            UIHelper.MainWinSize = new Size(ActualWidth, ActualHeight);
            // After the state becomes FinishClassed, subscribers are told to refresh courseware.
            messanger.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECOURSEWARE);
        }
        public void StartClass()
        {
            // The state is captured before Hide so FinishClassCompleted can restore it exactly.
            _odlState = WindowState;
            Hide();
            _classState = ClassState.StartClass;
        }

        #endregion
        private void HelpSetting()
        {
            string requestUrl = String.Empty;
            try
            {
                // The EduCloudTeacher run type reads a different help-URL key; every other run
                // type reads the standard one.
                if (PrepareCenterBootstrapper.PrepareContext.RunType == RunType.EduCloudTeacher)
                {
                    requestUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.InteractiveClassHelpOnlineUrl, false);
                }
                else
                {
                    requestUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.InteractiveHelpOnlineUrl, false);
                }
            }
            catch (Exception ex)
            {
                // A configuration failure is logged and requestUrl stays empty, so _helpUrl keeps
                // its previous value, null on first use.
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, ex, "");
            }
            if (!string.IsNullOrEmpty(requestUrl))
            {
                // Appends the query to the configured base, producing base?moduleid=<module
                // id>&language=<language type>; this assumes the base carries no query of its own.
                _helpUrl = requestUrl + "?moduleid=" + ConstValue.SystemConstValue.CurrentModule.ID + "&language=" + RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
            }
        }

        private void RibbonWindow_OnHelpButtonClick(object sender, RoutedEventArgs e)
        {
            // Passes _helpUrl as it is; it stays null when HelpSetting found no URL.
            ProcessUtils.OpenUrl(_helpUrl, true);
        }

        private void ExUserName_Click(object sender, RoutedEventArgs e)
        {
            var mwm = DataContext as MainWindowViewModel;
            if (mwm != null)
            {
                // Called each time the user-name toggle is clicked; the returned flag is not used
                // here.
                mwm.GetHasMessage();
            }
        }

        private void RibbonWindow_StateChanged(object sender, EventArgs e)
        {
            // GetMinSize returns early when the window is maximized or minimized, so it only
            // resizes after a restore.
            GetMinSize();

            if (WindowState == WindowState.Minimized)
            {
                // Minimizing hides every player window and raises AfterStateChanged; any other
                // state shows them all again.
                PlayerFactory.GetWindowMangerService().HideAll();
                OnAfterStateChanged();
            }
            else
            {
                PlayerFactory.GetWindowMangerService().ShowAll();
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            //下课后，预备页面显示大小为主窗口
            var state = WindowState;
            // Only right after a finished class is the window minimized during the resize and then
            // returned to its saved state. Resetting to Prepare confines this to the first display
            // change after the class.
            if (_classState == ClassState.FinishClassed)
            {
                WindowState = WindowState.Minimized;
            }

            UIHelper.MainWinSize = new Size(ActualWidth, ActualHeight);
            SetWinHeightByMonitor();

            if (_reminderWin != null)
            {
                // The reminder is inset 10 units on each side, matching its placement in
                // ShowGuideReminder.
                _reminderWin.Width = ActualWidth - 20;
                _reminderWin.Height = ActualHeight - 20;
                _reminderWin.Left = Left + 10;
                _reminderWin.Top = Top + 10;
            }

            if (_classState == ClassState.FinishClassed)
            {
                WindowState = state;
                _classState = ClassState.Prepare;
            }
        }

        private void BtnSync_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 机器人窗口是否可用
        /// </summary>
        /// <returns></returns>
        public static bool CheckRobotWebSiteVisit()
        {
            try
            {
                // The check issues a synchronous GET on the calling thread, so a button click
                // waits until the response arrives or the request times out.
                string url = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.RobotWebSiteUrl, false);
                // Adds TLS 1.0 and removes SSL 3 while keeping the other flags;
                // ServicePointManager is process-wide, so every later request inherits this
                // setting.
                ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls) & ~SecurityProtocolType.Ssl3;
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url); // 将Url地址定位到需要获取数据的站点
                request.UserAgent= "Mozilla/5.0 (Windows NT 6.1; WOW64; Trident/7.0; rv:11.0) like Gecko"; 
                // GetResponse throws WebException for error statuses, and that ends in false. A
                // success code other than 200 also returns false. Exceptions of any other type
                // propagate to the caller.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse(); // 获取响应，即发送请求
                if (response.StatusCode == HttpStatusCode.OK) // 如果返回信息正常
                {
                    response.Close();// 关闭Response响应对象，因为只需要判断连接是否正常
                    return true;
                }
            }
            catch (WebException ex)
            {
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, ex.StackTrace);
                return false;
            }
            return false;
        }

        private void BtnRobot_OnClick(object sender, RoutedEventArgs e)
        {
            // Reachability is checked on every click, before an existing robot window is activated
            // as well.
            if (!CheckRobotWebSiteVisit())
            {
                MsgBoxService.ShowMsg("网络连接失败，请确认可正常访问互联网后再试。", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            
            var pos = PointFromScreen(new Point(0, 0));
            // Wraps the native handle of this window so the Forms-based robot window can be shown
            // with it as owner.
            var win32Help = new RalmeNix.Utils.CommonDlgUtils.Win32WindowHelper(new WindowInteropHelper(this).Handle);
            

            if (_robotWindow == null)
            {
                var url = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.RobotWebSiteUrl, false);
                RuntimeUtils.Trust(url);
                var dpi = ScreenUtils.SysDpiSize;
                // The robot window is a Forms window measured in device pixels, so sizes given in
                // WPF units are multiplied by the dpi factor. At 1.5, w is 543 and h is 645; w/dpi
                // gives back 362, so the right edge sits 28 units inside the main window's right
                // edge.
                var w = (int) (362*dpi);
                var h = (int) (430*dpi);
                _robotWindow = new WebkitWindow
                {
                    Height = h,
                    Width = w,
                    ShowInTaskbar = false,
                    StartPosition = System.Windows.Forms.FormStartPosition.Manual,
                    BackColor = System.Drawing.Color.White,
                    Left = (int) ((ActualWidth - pos.X - w/dpi - 28)*dpi),
                    Top = (int) ((ActualHeight - pos.Y - h/dpi - 28)*dpi),
                    Url = url,
                    ForbidPopupEvent = RobotWindowForbidPopupEvent,
                    BrowserCloseEvent = BrowserCloseEvent
                };
                _robotWindow.Show(win32Help);
            }
            else
            {
                // An existing window is only activated here; RefreshSubWindowLocation keeps its
                // position in step with the main window.
                _robotWindow.Activate();
            }

        }

        private void BrowserCloseEvent(object sender, WinformWebControl.Args.BrowserCloseEventArgs e)
        {
            // Detaches the callback and clears the field, so the next click creates a fresh robot
            // window.
            _robotWindow.BrowserCloseEvent = null;
            _robotWindow = null;
        }

        private bool RobotWindowForbidPopupEvent(object sender, WinformWebControl.Args.ForbidPopupEventArgs e)
        {
            // An empty URL returns false. Any other URL opens through ProcessUtils.OpenUrl and
            // returns true.
            if (string.IsNullOrEmpty(e.Url))
                return false;
            ProcessUtils.OpenUrl(e.Url, true);
            return true;
        }

        /// <summary>
        /// 教学云盘管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCloud_OnClick(object sender, RoutedEventArgs e)
        {
            //云盘管理的界面显示大小问题
            double width = ScreenUtils.ScreenWorkPlace.Width;
            double height = ScreenUtils.ScreenWorkPlace.Height;
            // Work-area width of 1200 or more becomes 1180, and height above 700 becomes 680.
            // Example: 1366x728 gives 1180x680, while 1024x690 stays as it is.
            if (width >= 1200) width = 1180;
            if (height > 700) height = 680;
            View.Systems.MyCloudDisk mcd = new View.Systems.MyCloudDisk()
            {
                Height = height,
                Width = width,
            };
            // Closes the user-menu popup before the modal content opens.
            PopupLogOut.IsOpen = false;
            AiPopupWin.Show(this, mcd, LanguageFactory.GetStringByKey("GlobalLanguage_MyDisk"), ModelStatus.Normal, true, false, false, false, false, true, true);
        }

        private void BtnDetectInfo_OnClick(object sender, RoutedEventArgs e)
        {
            var point = PointFromScreen(new Point(0, 0));
            // DetectInfoWindow is a shared instance, placed 360 units wide and 14 units in from
            // the main window's bottom-right corner; the same math appears in
            // ButtonDetectInfo_OnClick and RefreshSubWindowLocation.
            var w = DetectInfoWindow.GetInstance();
            w.Width = 360;
            w.Height = GetDetectInfoWindowHeight();
            w.Left = ActualWidth - point.X - w.Width - 14;
            w.Top = ActualHeight - point.Y - w.Height - 14;
            w.Owner = this;
            w.ShowInTaskbar = false;
            w.Show();
            w.Activate();
        }

        private void HistoryLesson_OnClick(object sender, RoutedEventArgs e)
        {
            var view = new TeachHistoryListView();
            var viewModel = view.DataContext as TeachHistoryListViewModel;
            // The list data is loaded before the dialog opens, and only when the view's
            // DataContext has the expected view-model type.
            if (viewModel != null) viewModel.InitData();
            PlayerFactory.GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter,
                LanguageFactory.GetStringByKey("GlobalLanguage_TeachingRecords"),null,false).ShowAsDialog(Application.Current.MainWindow,
                   AddinService.Enum.ResourcePlayer.ResourceJoint.AppCenter);


        }
        private void InitLiencseStatu()
        {
            // Only an invalid license registers for later warning messages and shows the warning
            // at once.
            if (!RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetLicencseService().GetLicencseStatu())
            {
                Messanger messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                messanger.UnRegister(AddinService.Message.SystemMsg.MSG_SHOWLIENCSEWARNP, this);
                messanger.Register(AddinService.Message.SystemMsg.MSG_SHOWLIENCSEWARNP, ShowLiencseTip, this);
                ShowLiencseTip();
            }
        }
        private void ShowLiencseTip()
        {
            // The whole body runs through the dispatcher inside a catch-all block, so any failure
            // while placing or showing the warning is discarded with no message.
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    var point = PointFromScreen(new Point(0, 0));
                    double rate = ScreenUtils.SysDpiSize;
                    //不能每次都重算，避免两次操作同一个屏幕出错致授权界面错乱
                    if (point.X > ActualWidth && point.Y > ActualHeight)
                    {
                        point = LastPointLoc;
                    }
                    // The accepted point is remembered so the next call can fall back to it.
                    LastPointLoc = point;
                    var w = RalmeNix.PrepareCenter.View.LiencseWarn.LiencseWarnWin.GetInstance();
                    // The dialog opens only when it is not already visible, so repeated warning
                    // messages do not stack. ShowDialog blocks until it closes, and Activate runs
                    // afterwards.
                    if (w.Visibility != Visibility.Visible)
                    {
                        System.Windows.Forms.Screen[] sarry = System.Windows.Forms.Screen.AllScreens;
                        // The warning is made 20 units smaller than the main window and placed at
                        // the main window's Left and Top.
                        w.Width = ActualWidth - 20;
                        w.Height = ActualHeight - 20;
                        foreach (var item in sarry)
                        {
                            if (item.WorkingArea.Width == (int) ActualWidth)
                            {
                                point.X = 0;
                                point.Y = 0;
                                break;
                            }
                        }
                        w.Left = Left;
                        w.Top = Top;
                        w.Owner = this;
                        w.ShowInTaskbar = false;
                        w.ShowDialog();
                        w.Activate();
                    }
                }
                catch
                {
                }
            });
        }

        #region 联机连接状态变化

        protected void RegisterOnlineStatusChanged()
        {
            // Subscribes RunTypeChanged to run-type changes and SyncFailed to sync failures.
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<RunType>(AddinService.Message.SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(AddinService.Message.SystemMsg.MSG_SYNC_FAILD, SyncFailed,this);
        }

        void SyncFailed()
        {
        }

        protected void UnRegisterOnlineStatusChanged()
        {
            // Removes only the run-type subscription; the sync-failure subscription stays
            // registered.
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(AddinService.Message.SystemMsg.MSG_RUNTYPE_CHANGED, this);
        }
        protected void RunTypeChanged(RunType runType)
        {
            // Run-type messages may come from any thread, so the tab update is dispatched to the
            // UI.
            MelroRex.LaunchUtils.DispatcherUtils.Invoke(() => OnlineStatusChanged(runType));
        }
        public void OnlineStatusChanged(RunType runType)
        {
            // The exam tab is disabled only for Offline; every other run type enables it.
            RibbonManager.GetTab(Tabs.S_Exam).IsEnabled = !(runType == RunType.Offline);
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // MainWindow_OnClosed calls this before PrepareCenterBootstrapper.Exit.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes the method idempotent: the unregister calls run at most once per instance.
            if (_disposed)
                return;

            if (disposing)
            {
                UnRegisterOnlineStatusChanged();
                // Only the run-type, memory-warning and score subscriptions are removed here.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_SHOWMEMORYWARNING, this);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_REFRESH_USER_SCORE, this);
                
            }

            _disposed = true;
        }

        #endregion

        private void MainWin_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UIHelper.MainWinSize = new Size(ActualWidth, ActualHeight);
            // The background height is the window height minus 110 (90 + 20); for example, 760
            // gives 650.
            MainBackgrund.Height = MainWin.Height - 90 - 20;
            // Child windows follow the new size; the notice popup is then moved with the same
            // 354/276 offsets that PopUpMsgComplete uses.
            RefreshSubWindowLocation();
            if (_window != null && _window.Visibility == Visibility.Visible)
            {
                var point = PointFromScreen(new Point(0, 0));
                _window.Left = ActualWidth - point.X - 354;
                _window.Top = ActualHeight - point.Y - 276;
            }
        }

        private void ButtonDetectInfo_OnClick(object sender, RoutedEventArgs e)
        {
            var point = PointFromScreen(new Point(0, 0));
            var w = DetectInfoWindow.GetInstance();
            w.Width = 360;
            w.Height = GetDetectInfoWindowHeight();
            w.Left = ActualWidth - point.X - w.Width - 14;
            w.Top = ActualHeight - point.Y - w.Height - 14;
            w.Owner = this;
            w.ShowInTaskbar = false;
            w.Show();
            w.Activate();
        }

        private void MyTeachPlanBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var view = TeachPlanServiceFactory.GetTeachPlanService().GetMyPlanListView();
            // Uses the same popup owner as the settings dialog, Application.Current.MainWindow.
            AiPopupWin.Show(Application.Current.MainWindow, view, LanguageFactory.LanguageKeys.GlobalLanguage_MyTechPlan, ModelStatus.Normal, true, false, false, false, false, true, true);
        }

        private void MyDownLoad_OnClick(object sender, RoutedEventArgs e)
        {
            View.Systems.MyDownloadView view = new View.Systems.MyDownloadView();
            PopupLogOut.IsOpen = false;
            // Closes the user-menu popup first, then shows the download view owned by this window.
            AiPopupWin.Show(this, view, LanguageFactory.GetStringByKey("PrepareCenter_MyDownload"), ModelStatus.Normal, true, true, false, false, false, true, true);
        }

        private void ButtonPoint_OnClick(object sender, RoutedEventArgs e)
        {
            double width = ScreenUtils.ScreenWorkPlace.Width;
            double height = ScreenUtils.ScreenWorkPlace.Height;
            if (width >= 1200) width = 1180;
            // Unlike the cloud-disk handler, a height of exactly 700 is also reduced to 680 here.
            if (height >= 700) height = 680;
            View.MembershipPoint.MembershipPointView view = new View.MembershipPoint.MembershipPointView()
            {
                Height = height,
                Width = width,
            };
            PopupLogOut.IsOpen = false;
            // Uses the AiPopupWin overload that takes an explicit size and a zero margin.
            AiPopupWin.Show(this, view, new Size(width, height), new Thickness(0),LanguageFactory.GetStringByKey("PrepareCenter_MyScore"), ModelStatus.Normal, true, false, false, false);
        }

        private void MyMsgBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var m_MainWindowViewModel = DataContext as MainWindowViewModel;
            // The notice list opens only when GetHasMessage reports messages; otherwise a "no
            // notifications" message box appears.
            if (m_MainWindowViewModel != null && m_MainWindowViewModel.GetHasMessage())
            {
                var wd = new View.PopUpMsg.MyNoticeView();
                AiPopupWin.Show(Application.Current.MainWindow, wd, LanguageFactory.LanguageKeys.GlobalLanguage_Notices,
                    ModelStatus.Normal, true, false, false, false, false, true, true);
            }
            else
            {
                MsgBoxService.ShowMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_NullNotification, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            PopupLogOut.IsOpen = false;
            // In both cases the unread icon is collapsed and the user-menu popup is closed.
            DispatcherUtils.Invoke(() =>
            {
                MsgIconVisibility = Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Scans the digits 1 to 9 in order and stops at the first one found anywhere in
        /// DetectInfo, giving 220 + (j - 1) * 40. Example: text containing "3" gives 300, "12"
        /// matches 1 and gives 220, and no digit or empty text gives the default 300.
        /// </summary>
        private int GetDetectInfoWindowHeight()
        {
            var result = 300;
            var model = DataContext as MainWindowViewModel;
            if (model == null) return result;
            var message = model.DetectInfo;
            if (string.IsNullOrEmpty(message)) return result;
            var j = 1;
            for (; j < 10; j++)
            {
                if (message.Contains(j.ToString(CultureInfo.InvariantCulture)))
                    break;
            }
            if (j < 10)
            {
                result = 220 + (j - 1) * (40);
            }
            return result;
        }

        private void ShowMemoryWarnning(int usedPecent)
        {
            //当前是备课中心
            if (BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter)
            {
                var w = RalmeNix.PrepareCenter.View.EnviromentDetect.MemoryWarningWindow.GetInstance();
                w.UsedPecent = usedPecent;
                w.Show();
            }
        }

        /// <summary>
        /// Raised only when the window becomes minimized, from RibbonWindow_StateChanged.
        /// </summary>
        public event EventHandler AfterStateChanged;

        public void SetStartLocation()
        {
            double left, top;
            // When the window manager reports no top window position, startup location and
            // coordinates stay untouched.
            if (PlayerFactory.GetWindowMangerService().GetTopWindowPosition(out left, out top))
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = left;
                Top = top;
            }
        }

        protected virtual void OnAfterStateChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = AfterStateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void RefreshUserScoreCallback(string s)
        {
            // The score text from MSG_REFRESH_USER_SCORE is stored unchanged in UserIntegral.
            if (DataContext is MainWindowViewModel)
            {
                (DataContext as MainWindowViewModel).UserIntegral = s;
            }
        }

        private void ImageQRCode_OnClick(object sender, RoutedEventArgs e)
        {
            var mdl = DataContext as MainWindowViewModel;
            if (mdl != null)
            {
                // The QR dialog is modal and centered on this window; nothing opens when
                // DataContext is not a MainWindowViewModel.
                Window w = new QRCodeControl(mdl.QuestionQRCode);
                w.Owner = this;
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                w.ShowInTaskbar = false;
                w.ShowDialog();
            }
            

            
        }

        private void ShowGuideReminder(object sender, EventArgs eventArgs)
        {
            // The reminder opens only when the preference file does not hold a False line for the
            // current user.
            if (ReadIsShowGuideFile())
            {
                _reminderWin = new GuideReminderWindow
                {
                    Width = ActualWidth - 20,
                    Height = ActualHeight - 20,
                    Left = Left + 10,
                    Top = Top + 10,
                    ShowInTaskbar = false,
                    Owner = this,
                };
                _reminderWin.Closed += _reminderWin_Closed;
                // WriteIsShowGuideFile is handed to the reminder as the callback that records the
                // user's choice; ShowDialog then blocks until it closes.
                _reminderWin._writeIsShowGuideFile += WriteIsShowGuideFile;
                _reminderWin.ShowDialog();
            }


        }

        void _reminderWin_Closed(object sender, EventArgs e)
        {
            if (_reminderWin != null)
            {
                // Drops the callback and the field, so the display-settings handler stops resizing
                // a closed window.
                _reminderWin._writeIsShowGuideFile = null;
            }
            _reminderWin = null;
        }
        /// <summary>
        /// 从文件中读取是否展示操作指导页面
        /// </summary>
        /// <returns></returns>
        public bool ReadIsShowGuideFile()
        {
            // The key is account and portal URL joined by a comma. For account a1 and portal p the
            // method looks for the line "False,a1,p".
            var key = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount + "," +
                      PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.PortalUrl;
            var record = "True," + key;
            var isShowGuideFile = _isShowGuideFile;
            var isShow = true;
            // A missing or empty file is seeded with a True line for the current user, so the
            // guide shows by default.
            if (!File.Exists(isShowGuideFile))
            {
                WriteIsShowGuideFile(record);
            }
            try
            {
                var tempArray = new List<string>(File.ReadAllLines(isShowGuideFile));
                if (tempArray.Count == 0)
                {
                    WriteIsShowGuideFile(record);
                }
                else
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        if (tempArray.Contains("False," + key))
                            isShow = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Read errors are logged and the method returns true, so the guide still shows.
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, ex, "读取是否展示指导提示页面配置文件失败!");
            }
            return isShow;
        }
        /// <summary>
        /// 写入是否展示操作指导页面的配置文件
        /// </summary>
        /// <param name="isShowGuideInfo"></param>
        /// <returns></returns>
        public bool WriteIsShowGuideFile(string isShowGuideInfo)
        {
            // Null or empty input returns false without creating or touching the file.
            if (string.IsNullOrEmpty(isShowGuideInfo))
            {
                return false;
            }
            try
            {
                var key = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount + "," +
                          PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.PortalUrl;
                if (!File.Exists(_isShowGuideFile))
                {
                    FileInfo f = new FileInfo(_isShowGuideFile);
                    var fs = f.Create();
                    fs.Close();
                }
                // Removes the current user's True line if present, otherwise the False line.
                // List.Remove drops only the first match, and the file is rewritten before the new
                // line is appended.
                var tempArray = new List<string>(File.ReadAllLines(_isShowGuideFile));
                if (tempArray.Contains("True," + key))
                {
                    tempArray.Remove("True," + key);
                    File.WriteAllLines(_isShowGuideFile, tempArray.ToArray());
                }
                else if (tempArray.Contains("False," + key))
                {
                    tempArray.Remove("False," + key);
                    File.WriteAllLines(_isShowGuideFile, tempArray.ToArray());
                }

                using (var fs = new FileStream(_isShowGuideFile, FileMode.Append))
                {
                    // Appends the caller's line in Encoding.Default. Example: file lines
                    // "True,a1,p" and "True,b2,q" plus user a1,p and input "False,a1,p" leave
                    // "True,b2,q" then "False,a1,p".
                    using (StreamWriter sw = new StreamWriter(fs, Encoding.Default))
                    {
                        sw.WriteLine(isShowGuideInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Error, ex, " 写入是否展示指导提示页面配置文件失败!");
                // Any IO or user-context failure is logged and reported as false.
                return false;
            }
            return true;
        }

        private void MainWindowOnActivated(object sender, EventArgs e)
        {
            // Every activation sends a server-time request.
            OnActiveRefresh();
        }

        private void OnActiveRefresh()
        {
            var reqJson = new GetCurrentTimeReq();
            RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetCurrentTimeReq, GetCurrentTimeResp>().GetJsonData(reqJson, TestServerCallback, true);
        }

        private void TestServerCallback(bool isSuccess, GetCurrentTimeResp getCurrentTimeResp, Exception arg3)
        {
            // Only the success flag is used: success broadcasts MSG_REFUSHTASKESINPROGRESS on the
            // dispatcher, and failure does nothing.
            if (isSuccess)
            {
                DispatcherUtils.Invoke(() =>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHTASKESINPROGRESS);
                });
            }
        }
        /// <summary>
        ///  相关子窗体随主窗体位置调整
        /// </summary>
        private void RefreshSubWindowLocation()
        {
            // Called on both size and location changes, so child windows follow the main window.
            var dpi = ScreenUtils.SysDpiSize;
            if (_robotWindow != null && _robotWindow.Visible)
            {
                var point = PointFromScreen(new Point(0, 0));
                var w = _robotWindow.Width;
                var h = _robotWindow.Height;
                // Same formula as creation, applied to the robot window's current pixel size.
                _robotWindow.Left = (int)((ActualWidth - point.X - w / dpi - 28) * dpi);
                _robotWindow.Top = (int)((ActualHeight - point.Y - h / dpi - 28) * dpi);
            }

            var robotStart = DetectInfoWindow.GetInstance();
            // The detect-info window is repositioned only while visible, with its height
            // recomputed from the current DetectInfo text.
            if (robotStart.IsVisible)
            {
                var point = PointFromScreen(new Point(0, 0));
                robotStart.Width = 360;
                robotStart.Height = GetDetectInfoWindowHeight();
                robotStart.Left = ActualWidth - point.X - robotStart.Width - 14;
                robotStart.Top = ActualHeight - point.Y - robotStart.Height - 14;
            }
        }

        private void MainWindow_OnLocationChanged(object sender, EventArgs e)
        {
            RefreshSubWindowLocation();
        }

        /// <summary>
        /// Cycle: StartClass sets StartClass, FinishStart sets FinishClassing, FinishClassCompleted
        /// sets FinishClassed, and the next display-settings change returns it to Prepare.
        /// </summary>
        private enum ClassState
        {
            Prepare = 0,
            StartClass = 1,
            FinishClassing = 2,
            FinishClassed = 3,
        }
    }

}
