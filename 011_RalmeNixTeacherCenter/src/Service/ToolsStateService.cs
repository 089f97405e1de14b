/*
 * Shows and hides indicators on a tool-state window when messenger broadcasts arrive: lock screen,
 * screen broadcast, synced page turning, closing a special tool, and memory warnings. The
 * constructor registers the handlers, and the handlers fetch the window lazily through
 * GetInstance. Dispose unregisters the messages and disposes the window, and PartFinishClass calls
 * Dispose when the class finishes. The memory-warning handler is registered in every teaching
 * mode, while the other four are registered only in Interactive mode.
 */
namespace RalmeNix.TeacherCenter.Service {
    public class ToolsStateService : RalmeNix.BusinessCommon.PropcessControl.ClassBase.PartBase, AddinService.Interface.Runtime.IFinishClassPart, AddinService.Interface.Runtime.IPart, System.IDisposable {
        private RalmeNix.TeacherCenter.View.ToolBar.ToolsStateWin _stateWin;
        /// <summary>
        /// Holds the most recently constructed service, so that a new construction can dispose the
        /// previous one first.
        /// </summary>
        private static ToolsStateService _instance;

        public ToolsStateService() {
            // Disposing the earlier instance releases its messenger registrations and window
            // before this instance registers its own, so each message is not handled twice.
            if (_instance != null) {
                _instance.Dispose();
            }
            _instance = this;
            RalmeNix.Core.Interface.Message.IMessangerService messangerService = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register<int>(AddinService.Message.SystemMsg.MSG_SHOWMEMORYWARNING, new System.Action<int>(ShowMemoryWarning), this);
            // Outside Interactive mode the constructor stops here, which leaves only the
            // memory-warning handler active.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != AddinService.Enum.TeachModel.Interactive) {
                return;
            }
            // Each lambda passes its own message key along with the payload, so a single handler
            // can branch on which message arrived.
            messangerService.GetMessanger().Register<string>(AddinService.Message.TeachCenterBookMsg.MSG_LOCKSCREEN, new System.Action<string>(type => OnTeachStateChanged(type, AddinService.Message.TeachCenterBookMsg.MSG_LOCKSCREEN)), this);
            messangerService.GetMessanger().Register<string>(AddinService.Message.TeachCenterBookMsg.MSG_SCREENBROADCAST, new System.Action<string>(type => OnTeachStateChanged(type, AddinService.Message.TeachCenterBookMsg.MSG_SCREENBROADCAST)), this);
            messangerService.GetMessanger().Register<string>(AddinService.Message.TeachCenterBookMsg.MSG_SYNCPADTURN, new System.Action<string>(type => OnTeachStateChanged(type, AddinService.Message.TeachCenterBookMsg.MSG_SYNCPADTURN)), this);
            messangerService.GetMessanger().Register<AddinService.Enum.Business.ToolBarButtons>(AddinService.Message.TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, new System.Action<AddinService.Enum.Business.ToolBarButtons>(CallOnCloseSpecialTool), this);
        }

        /// <summary>
        /// When no window has been created yet, this does nothing.
        /// </summary>
        private void CallOnCloseSpecialTool(AddinService.Enum.Business.ToolBarButtons button) {
            if (_stateWin != null) {
                _stateWin.CloseSpecialFunc(button);
            }
        }

        /// <summary>
        /// An opType of "0" hides the matching indicator, and any other value shows it. Hiding
        /// never creates a window. Showing gets a new one from GetInstance when the field is null
        /// or the window is not loaded. For example, MSG_SYNCPADTURN with "1" fetches a window if
        /// needed and sets SyncBookPageVisible to Visible.
        /// </summary>
        private void OnTeachStateChanged(string opType, string msgType) {
            if (msgType == AddinService.Message.TeachCenterBookMsg.MSG_LOCKSCREEN) {
                if (opType == "0") {
                    if (_stateWin != null) {
                        _stateWin.LockVisible = System.Windows.Visibility.Collapsed;
                    }
                } else {
                    if (_stateWin == null || !_stateWin.IsLoaded) {
                        _stateWin = RalmeNix.TeacherCenter.View.ToolBar.ToolsStateWin.GetInstance();
                    }
                    _stateWin.LockVisible = System.Windows.Visibility.Visible;
                }
            } else if (msgType == AddinService.Message.TeachCenterBookMsg.MSG_SCREENBROADCAST) {
                if (opType == "0") {
                    if (_stateWin != null) {
                        _stateWin.ScreenBroadcastVisible = System.Windows.Visibility.Collapsed;
                    }
                } else {
                    if (_stateWin == null || !_stateWin.IsLoaded) {
                        _stateWin = RalmeNix.TeacherCenter.View.ToolBar.ToolsStateWin.GetInstance();
                    }
                    _stateWin.ScreenBroadcastVisible = System.Windows.Visibility.Visible;
                }
            } else if (msgType == AddinService.Message.TeachCenterBookMsg.MSG_SYNCPADTURN) {
                if (opType == "0") {
                    if (_stateWin != null) {
                        _stateWin.SyncBookPageVisible = System.Windows.Visibility.Collapsed;
                    }
                } else {
                    if (_stateWin == null || !_stateWin.IsLoaded) {
                        _stateWin = RalmeNix.TeacherCenter.View.ToolBar.ToolsStateWin.GetInstance();
                    }
                    _stateWin.SyncBookPageVisible = System.Windows.Visibility.Visible;
                }
            }
            // The window is anchored to the right top after every message whenever a window
            // exists. This includes hide requests and unmatched message keys.
            if (_stateWin != null) {
                _stateWin.StartLocation = RalmeNix.UIResources.Enums.StartLocation.RightTop;
            }
        }

        private void ShowMemoryWarning(int usedPecent) {
            // In the Preview environment, memory warnings are dropped before any window is
            // created.
            if (RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Preview) {
                return;
            }
            if (_stateWin == null || !_stateWin.IsLoaded) {
                _stateWin = RalmeNix.TeacherCenter.View.ToolBar.ToolsStateWin.GetInstance();
            }
            if (_stateWin != null) {
                _stateWin.ShowMemWarningBtn(usedPecent);
                _stateWin.StartLocation = RalmeNix.UIResources.Enums.StartLocation.RightTop;
            }
        }

        public override void Dispose() {
            RalmeNix.Core.Interface.Message.IMessangerService messangerService = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            // All five keys are unregistered, including the three Interactive-only keys and the
            // close-tool key, even when they were never registered.
            messangerService.GetMessanger().UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            messangerService.GetMessanger().UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            messangerService.GetMessanger().UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            messangerService.GetMessanger().UnRegister(AddinService.Message.TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, this);
            messangerService.GetMessanger().UnRegister(AddinService.Message.SystemMsg.MSG_SHOWMEMORYWARNING, this);
            // A window is disposed only while it is loaded; a reference to an unloaded window is
            // simply cleared.
            if (_stateWin != null && _stateWin.IsLoaded) {
                _stateWin.Dispose();
            }
            _stateWin = null;
            _instance = null;
        }

        /// <summary>
        /// The priority reported is always Normal, and the setter discards any value assigned.
        /// </summary>
        public AddinService.Enum.JobsPriority FinishClassPriority {
            get {
                return AddinService.Enum.JobsPriority.Normal;
            }
            set {
            }
        }

        /// <summary>
        /// Teardown happens through Dispose, after which the method always reports success with an
        /// empty error message.
        /// </summary>
        public bool PartFinishClass(AddinService.Interface.Context.IContext context, out string errorMessage) {
            Dispose();
            errorMessage = "";
            return true;
        }
    }
}
