using System.Windows;
using AddinService.Enum.Business;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.TeacherCenter.View.ToolBar
{
    /// <summary>
    /// The class tools' state window at the top right: one line each for the student lock, the
    /// screen broadcast and the tablet sync while they run (each with its close button), and the
    /// memory warning. ToolsStateService shows and hides the lines.
    /// </summary>
    public partial class ToolsStateWin
    {
        public static ToolsStateWin GetInstance()
        {
            var win = new ToolsStateWin();
            win.Show();
            return win;
        }

        public ToolsStateWin()
        {
            InitializeComponent();
            LockState.OnClose = new RelayCommand(() => CloseSpecialFunc(ToolBarButtons.LockScreen));
            ScreenBroadcastState.OnClose = new RelayCommand(() => CloseSpecialFunc(ToolBarButtons.ScreenBroadCast));
            SyncBookPageState.OnClose = new RelayCommand(() => CloseSpecialFunc(ToolBarButtons.SyncBook));
            MemoryWarning.BtnClose.Click += (s, e) => SetLine(MemoryWarning, Visibility.Collapsed);
            // Clearing starts the memory clearer, as the prepare centre's memory warning does.
            MemoryWarning.BtnClear.Click += (s, e) =>
            {
                BusinessFactory.GetInstance().GetMemoryDetectService().ClearMemory();
                SetLine(MemoryWarning, Visibility.Collapsed);
            };
            ScreenBroadcastState.OnSetting = new RelayCommand(() => CoreFactory.GetInstance().GetMessangerService()
                .GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING));
        }

        public Visibility LockVisible
        {
            get { return DpLock.Visibility; }
            set { SetLine(DpLock, value); }
        }

        public Visibility ScreenBroadcastVisible
        {
            get { return DpScreenBroadcast.Visibility; }
            set { SetLine(DpScreenBroadcast, value); }
        }

        public Visibility SyncBookPageVisible
        {
            get { return DpSyncBookPage.Visibility; }
            set { SetLine(DpSyncBookPage, value); }
        }

        public void ShowMemWarningBtn(int usedPercent)
        {
            MemoryWarning.UsedMemoryPercent = usedPercent;
            SetLine(MemoryWarning, Visibility.Visible);
        }

        /// <summary>
        /// Ends a running tool: the lock and the broadcast are ended on the students' side, then
        /// "0" is announced under the tool's message, which resets its button, its flag and its line.
        /// The toolbar's lock button has already sent the end of the lock (StudentLock).
        /// </summary>
        public void CloseSpecialFunc(ToolBarButtons button)
        {
            var controlService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            switch (button)
            {
                case ToolBarButtons.Lock:
                    controlService.EndLockScreen();
                    messanger.NotifyColleagues(TeachCenterBookMsg.MSG_LOCKSCREEN, "0");
                    break;
                case ToolBarButtons.StudentLock:
                    messanger.NotifyColleagues(TeachCenterBookMsg.MSG_LOCKSCREEN, "0");
                    break;
                case ToolBarButtons.ScreenCast:
                    controlService.EndScreenBroadcast(true);
                    messanger.NotifyColleagues(TeachCenterBookMsg.MSG_SCREENBROADCAST, "0");
                    break;
                case ToolBarButtons.PadSync:
                    messanger.NotifyColleagues(TeachCenterBookMsg.MSG_SYNCPADTURN, "0");
                    break;
            }
        }

        /// <summary>The window shows while any line shows.</summary>
        private void SetLine(UIElement line, Visibility visibility)
        {
            line.Visibility = visibility;
            bool any = DpLock.Visibility == Visibility.Visible || DpScreenBroadcast.Visibility == Visibility.Visible
                       || DpSyncBookPage.Visibility == Visibility.Visible || MemoryWarning.Visibility == Visibility.Visible;
            if (any) Show(); else Hide();
        }

        public void Dispose()
        {
            LockState.Dispose();
            ScreenBroadcastState.Dispose();
            SyncBookPageState.Dispose();
            Close();
        }
    }
}
