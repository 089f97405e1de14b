/*
 * View model for the prepare-side task panel. It adds window commands and a licence notice to the
 * shared panel base. Load sets LicenseVisibility from the add-in's licence-expiry flag and then
 * hands off to the base Loaded, which builds the task view. Minimize, maximize and restore each
 * change a real window and the bound WindowState together. Minimize also registers for a messenger
 * message whose handler copies the owning window's state back into the bound property.
 */
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.TeachTaskPlayer.ViewModel.Panel
{
    /// <summary>
    /// 备课面板教学任务操作
    /// </summary>
    class TeachTaskPanelForPrepareViewModel : TeachTaskPanelViewModelBase
    {
        #region privatefiled
        /// <summary>
        /// License有效性提示
        /// </summary>
        private Visibility _licenseVisibility;
        /// <summary>
        /// Bound visibility of the licence notice. Load shows it when the licence has expired and
        /// collapses it otherwise.
        /// </summary>
        public Visibility LicenseVisibility
        {
            get { return _licenseVisibility; }
            set
            {
                _licenseVisibility = value;
                RaisePropertyChanged(() => LicenseVisibility);
            }
        }
        /// <summary>
        /// 窗口状态
        /// </summary>
        private WindowState _windowState;
        /// <summary>
        /// Bound copy of the window state. It is set only by the window commands and by WindowShow,
        /// not read from the window on each access.
        /// </summary>
        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                _windowState = value;
                RaisePropertyChanged(() => WindowState);
            }
        }
        #endregion

        #region method

        #region command
        ICommand _closeCommand;

        ICommand _minCommand;

        ICommand _maxCommand;

        ICommand _restoreCommand;

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Each command is created on the first get and cached. Later gets return the same
                // RelayCommand instance.
                return _closeCommand ??
                    (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }
        /// <summary>
        /// 最小化按钮命令
        /// </summary>
        public ICommand MinCommand
        {
            get
            {
                return _minCommand ??
                    (_minCommand = new RelayCommand(MinCommand_Execute));
            }
        }
        /// <summary>
        /// 最大化命令
        /// </summary>
        public ICommand MaxCommand
        {
            get
            {
                return _maxCommand ??
                    (_maxCommand = new RelayCommand(MaxCommand_Execute));
            }
        }
        /// <summary>
        /// 还原命令
        /// </summary>
        public ICommand RestoreCommand
        {
            get
            {
                return _restoreCommand ??
                    (_restoreCommand = new RelayCommand(RestoreCommand_Execute));
            }
        }
        private void CloseCommand_Execute()
        {
            // 关闭教学任务
            this.OnClose(this);
        }
        private void MinCommand_Execute()
        {
            // Minimize acts on the application's main window, whereas maximize and restore use
            // OwnWindowService's window. If there is no main window, nothing changes and no
            // message handler is registered.
            Window mainwindow = Application.Current.MainWindow;
            if (mainwindow != null)
            {
                mainwindow.WindowState = WindowState.Minimized;
                WindowState = WindowState.Minimized;
                //在子窗口关闭的时候恢复main窗口的样式
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(ResourcePlayerMsg.MSG_ALLWINDOWVISIABLE, new Action(WindowShow), this);
            }
        }

        /// <summary>
        /// Handler for the message registered in MinCommand_Execute. It copies the owning window's
        /// current state into the bound property, then unregisters. Later messages therefore leave
        /// this panel alone until the next minimize registers it again.
        /// </summary>
        private void WindowShow()
        {
            if (OwnWindowService != null)
            {
                Window window = OwnWindowService.GetOwnWindow();
                // 还原页面显示状态
                WindowState = window.WindowState;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ResourcePlayerMsg.MSG_ALLWINDOWVISIABLE, this);
        }
        private void MaxCommand_Execute()
        {
            // If OwnWindowService is not set, the command does nothing. Otherwise the owning
            // window and the bound WindowState are given the same value.
            if (OwnWindowService != null)
            {
                Window window = OwnWindowService.GetOwnWindow();
                window.WindowState = WindowState.Maximized;
                // 还原页面显示状态
                WindowState = WindowState.Maximized;
            }
        }
        /// <summary>
        /// Mirrors MaxCommand_Execute with Normal. It also does nothing when OwnWindowService is
        /// missing.
        /// </summary>
        private void RestoreCommand_Execute()
        {
            if (OwnWindowService != null)
            {
                Window window = OwnWindowService.GetOwnWindow();
                window.WindowState = WindowState.Normal;
                // 还原页面显示状态
                WindowState = WindowState.Normal;
            }
        }
        #endregion
      
        /// <summary>
        /// 装载公共方法
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        /// <param name="classId"></param>
        /// <param name="childTaskIndex"></param>
        public void Load(TeachTaskInfo teachTaskInfo, string classId, int childTaskIndex = 0)
        {
            // The notice state is set before Loaded builds the task view. The same panel shows or
            // hides the notice according to the add-in's current licence flag.
            if (ContextService.AddInDataCtx.IsLicenseExpired)
            {
                LicenseVisibility = Visibility.Visible;
            }
            else
            {
                LicenseVisibility = Visibility.Collapsed;
            }
            // childTaskIndex defaults to 0 and is passed unchanged to the view's SetOpenChildIndex
            // through Loaded.
            Loaded(teachTaskInfo, classId, childTaskIndex);
        }
        #endregion
    }
}
