/*
 * Shows the application's system-tray icon with an Open, Log out and Exit menu, and turns its
 * clicks into LoginOutEvent, ExitSystemEvent or restoring the main window. One instance comes from
 * GetInstance, but the icon, images, timer and closing flag are static and shared process-wide.
 * Init must run first: it loads the three icon files, builds the menu and creates a 200 ms
 * flashing timer. It also subscribes to messenger messages that track main-window closing and
 * dispose the icon. After DisposeIcon or LoginOut clears the icon, the null-checked members return
 * without effect.
 */
#region

using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.EventHandler.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class NotifyIconService : INotifyIconService
    {
        private static readonly string OnlineIconPath = SystemConstValue.CURRENT_PATH_RIGHT + "/Resources/NotifyIcon/Ol.ico";

        private static readonly string XmppOnlineIconPath = SystemConstValue.CURRENT_PATH_RIGHT +
                                                            "/Resources/NotifyIcon/XOline.ico";

        private static readonly string OffLineIconPath = SystemConstValue.CURRENT_PATH_RIGHT + "/Resources/NotifyIcon/Ofl.ico";
        private static NotifyIconService _instance;
        private static bool tick;
        private static System.Windows.Forms.NotifyIcon _notifyIcon;
        private static Icon _onlineIcon;
        private static Icon _xmppOnlineIcon;
        private static Icon _offlineIcon;
        private static Timer _timer;
        private static bool _isMainWindowClosing;
        public static NotifyIconService GetInstance()
        {
            // The instance is created on the first call and reused afterwards. The constructor is
            // private, so this is the only way to get one.
            return _instance ?? (_instance = new NotifyIconService());
        }

        private NotifyIconService()
        {
        }

        /// <summary>
        ///     登出事件
        /// </summary>
        public event LoginOutHandler LoginOutEvent;

        /// <summary>
        ///     退出系统事件
        /// </summary>
        public event EventHandler ExitSystemEvent;

        private void OnLoginOutEvent(LoginOutEventArgs arg)
        {
            // The handler is copied to a local before the null check so a subscriber removed in
            // between cannot cause a null call. Handlers receive a null sender.
            LoginOutHandler handler = LoginOutEvent;
            if (handler != null) handler(null, arg);
        }

        private void OnExitSystemEvent()
        {
            EventHandler handler = ExitSystemEvent;
            if (handler != null) handler(null, EventArgs.Empty);
        }
        private static void MainWindowClosing()
        {
            _isMainWindowClosing = true;
        }

        private static void MainWindowEndClosing()
        {
            _isMainWindowClosing = false;
        }
        private void SysOpen_Click(object sender, EventArgs e)
        {
            try
            {
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    mainWindow.Visibility = Visibility.Visible;
                    mainWindow.Activate();
                    if (mainWindow.WindowState == WindowState.Minimized)
                    {
                        mainWindow.WindowState = WindowState.Normal;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "系统托盘异常", "NotifyIconManager.SysOpen_Click");
            }
        }

        private void SysLogout_Click(object sender, EventArgs e)
        {
            if (LoginOutEvent != null)
            {
                // Subscribers get null in place of LoginOutEventArgs.
                OnLoginOutEvent(null);
            }
        }

        private void SysExit_Click(object sender, EventArgs e)
        {
            // Exit is ignored between the MAINWINDOWCLOSING and MAINWINDOWENDCLOSING messages,
            // which set and clear this flag.
            if (_isMainWindowClosing)
                return;
            if (ExitSystemEvent != null)
            {
                OnExitSystemEvent();
            }
            // The tray shuts the application down itself only while the main window's type name
            // contains "Bootstrap.Login". Otherwise, ending the program is left to ExitSystemEvent
            // subscribers.
            if (Application.Current.MainWindow.GetType().ToString().Contains("Bootstrap.Login"))
                Application.Current.Shutdown(0);
        }

        private void _notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            // Index 0 is the Open item, so a double-click restores the window only while Open is
            // enabled.
            if (_notifyIcon.ContextMenu.MenuItems[0].Enabled)
            {
                SysOpen_Click(sender, e);
            }
        }

        private static void timer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself once the icon has been disposed.
            if (_notifyIcon == null)
            {
                ((Timer)sender).Stop();
                return;
            }
            // Each tick swaps between the XMPP-online and offline icons; at 200 ms the icon
            // changes five times a second.
            _notifyIcon.Icon = tick ? _xmppOnlineIcon : _offlineIcon;
            tick = !tick;
        }

        public void ShowBalloonTip(string Title, string TipText, int timeout)
        {
            if (_notifyIcon != null)
            {
                _notifyIcon.ShowBalloonTip(timeout, Title, TipText, System.Windows.Forms.ToolTipIcon.None);
            }
        }

        public void IconButtonEnable(string enableStr)
        {
            if (_notifyIcon == null) return;
            // Character i sets menu item i, with '1' enabling it and anything else disabling it:
            // "101" enables Open and Exit and disables Log out. The string should be no longer
            // than the three items.
            for (var i = 0; i < enableStr.Length; i++)
            {
                if (_notifyIcon.ContextMenu.MenuItems[i] != null)
                {
                    _notifyIcon.ContextMenu.MenuItems[i].Enabled = enableStr[i] == '1';
                }
            }
        }

        public void ShowOnline()
        {
            // Unlike the other Show methods this has no null check, so it needs Init to have run
            // and the icon not yet disposed.
            _notifyIcon.Icon = _onlineIcon;
        }

        public void ShowOffline()
        {
            if (_notifyIcon != null) _notifyIcon.Icon = _offlineIcon;
        }

        public void ShowXmppOnline()
        {
            if (_notifyIcon != null) _notifyIcon.Icon = _xmppOnlineIcon;
        }

        /// <summary>
        /// Flashing keeps overwriting the icon until StopFlash, so any Show call made meanwhile is
        /// replaced on the next tick.
        /// </summary>
        public void ShowFlash()
        {
            if (_timer != null) _timer.Start();
        }

        public void StopFlash()
        {
            if (_timer != null) _timer.Stop();
        }

        public bool Init(out string errorMessage)
        {
            _offlineIcon = new Icon(OffLineIconPath);
            _onlineIcon = new Icon(OnlineIconPath);
            _xmppOnlineIcon = new Icon(XmppOnlineIconPath);
            var lang = LanguageService.GetInstance().LanguageType;
            Log.Write(Log.LogType.Debug, "初始话程序任务栏托盘图标;", "", "");

            var sysOpen = new System.Windows.Forms.MenuItem();
            sysOpen.Text = lang == AddinService.Enum.LanguageType.zh_CN ? "打开" : "Open";
            sysOpen.Click += SysOpen_Click;

            var sysLogout = new System.Windows.Forms.MenuItem();
            sysLogout.Text = lang == AddinService.Enum.LanguageType.zh_CN ? "登出" : "LogOut";
            sysLogout.Click += SysLogout_Click;

            var sysExit = new System.Windows.Forms.MenuItem();
            sysExit.Text = lang == AddinService.Enum.LanguageType.zh_CN ? "退出" : "Exit";
            sysExit.Click += SysExit_Click;

            _notifyIcon = new System.Windows.Forms.NotifyIcon();
            _notifyIcon.DoubleClick += _notifyIcon_DoubleClick;
            _notifyIcon.Text = lang == AddinService.Enum.LanguageType.zh_CN ? "教学中心" : "Teaching Center";
            _notifyIcon.Icon = _offlineIcon;
            _notifyIcon.Visible = true;
            // Item order fixes the indexes used by IconButtonEnable and the double-click handler:
            // 0 Open, 1 Log out, 2 Exit.
            _notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(new[] { sysOpen, sysLogout, sysExit });

            _timer = new Timer();
            _timer.Interval = 200;
            _timer.Tick += timer_Tick;
            // All three items start disabled until a caller enables them.
            IconButtonEnable("000");
            Log.Write(Log.LogType.Debug, "初始话程序任务栏托盘完成;", "", "");
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.Register(CurrentApplicationMsg.MAINWINDOWCLOSING, MainWindowClosing, _notifyIcon);
            messanger.Register(CurrentApplicationMsg.MAINWINDOWENDCLOSING, MainWindowEndClosing, _notifyIcon);
            messanger.Register(SystemMsg.MSG_DISPOSEICON, DisposeIcon, _notifyIcon);
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// This is reached through MSG_DISPOSEICON. Clearing the field is what lets the timer and
        /// the guarded methods notice disposal, and any error is discarded.
        /// </summary>
        private void DisposeIcon()
        {
            try
            {
                if (_notifyIcon != null)
                {
                    _notifyIcon.Dispose();
                    _notifyIcon = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the icon as DisposeIcon does but logs failures, and always reports success with
        /// an empty message.
        /// </summary>
        public bool LoginOut(out string errorMessage)
        {
            try
            {
                if (_notifyIcon != null)
                {
                    _notifyIcon.Dispose();
                    _notifyIcon = null;
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "登出异常：" + e.Message, e.ToString(), "");
            }
            errorMessage = string.Empty;
            return true;
        }
    }
}
