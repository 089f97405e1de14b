/*
 * Runs the system settings dialog. It holds a set of tab headers plus a bottom button area whose
 * save, restore and dirty checks go to the child settings view of whichever tab is selected. Each
 * tab switch, and closing the window, first goes through QuitConfig, which can refuse. Cancel
 * reloads the stored configuration, while Apply saves and closes only on success.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.BusinessCommon;
using RalmeNix.PrepareCenter.Utils;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// SystemConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SystemConfig : SystemConfigBaseView, IResourceClose
    {
        public SystemConfig()
        {
            // The configuration is queried and stored in PrepareContext before
            // InitializeComponent, so it is in place when the XAML builds the child settings
            // views.
            IFunctionConfigService service = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService();
            service.QueryFunctionConfig();
            PrepareCenterBootstrapper.PrepareContext.SystemConfig = service.GetSystemConfig();
            InitializeComponent();
        }

        private void Close()
        {
            // Dispose runs only when a CloseEvent handler exists and returns true. The host window
            // is closed either way.
            if (OnCloseEvent())
            {
                Dispose();
            }
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                window.Close();
            }
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Undoes unsaved edits by reloading the configuration from the service. The reloaded
            // value is pushed into both PrepareContext and the context manager, so both hold the
            // stored settings again.
            RestoreSettings();
            Close();
        }

        private void Applay_Click(object sender, RoutedEventArgs e)
        {
            Save();
        }

        private void Save()
        {
            // A failed save keeps the dialog open so the user can correct the input.
            if (SaveConfig())
            {
                Close();
            }
        }

        /// <summary>
        /// 恢复设置
        /// </summary>
        private void RestoreSettings()
        {
            IFunctionConfigService service = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService();
            service.QueryFunctionConfig();
            PrepareCenterBootstrapper.PrepareContext.SystemConfig = service.GetSystemConfig();

            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateSystemConfig(service.GetSystemConfig());
        }

        /// <summary>
        /// 资源关闭事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 资源关闭事件
        /// </summary>
        protected virtual bool OnCloseEvent()
        {
            CloseEventHandler handler = CloseEvent;
            // With no subscriber this returns false, so Close then skips Dispose.
            return handler != null && handler(this);
        }

        /// <summary>
        /// 应用程序联网状态发生变化
        /// </summary>
        public override void OnlineStatusChanged(AddinService.Enum.RunType runType)
        {
            // The GroupItem tab is hidden while offline and shown for any other run type.
            if (GroupItem != null)
            {
                GroupItem.Visibility = runType == AddinService.Enum.RunType.Offline ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// 恢复设置
        /// </summary>
        public override void RecoveryConfig()
        {
            if (ReferenceEquals(TabTable.SelectedItem, SystemSet))
            {
                SystemSettings.RecoveryConfig();
            }
            if (ReferenceEquals(TabTable.SelectedItem, AdvaceItem))
            {
                personalSettings.RecoveryConfig();
            }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public override bool SaveConfig()
        {
            // With no changes, or with a tab that has no settings view selected, the result is
            // true, so Save still closes the dialog.
            if (IsDirty())
            {
                if (ReferenceEquals(TabTable.SelectedItem, SystemSet))
                {
                    return SystemSettings.SaveConfig();
                }
                if (ReferenceEquals(TabTable.SelectedItem, AdvaceItem))
                {
                    return personalSettings.SaveConfig();
                }
            }
            return true;
        }

        /// <summary>
        /// 是否脏数据
        /// </summary>
        public override bool IsDirty()
        {
            // Only the SystemSet and AdvaceItem tabs can be dirty. GroupItem and AboutItem always
            // report false.
            if (ReferenceEquals(TabTable.SelectedItem, SystemSet))
            {
                return SystemSettings.IsDirty();
            }
            if (ReferenceEquals(TabTable.SelectedItem, AdvaceItem))
            {
                return personalSettings.IsDirty();
            }
            return false;
        }

        public void Closing(object sender, CancelEventArgs e)
        {
            // A false result from QuitConfig cancels the window close, keeping the dialog open.
            if (!QuitConfig())
            {
                e.Cancel = true;
            }
        }

        private void GroupItem_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the tab that is already selected does nothing. Switching away first needs
            // QuitConfig, and a refusal marks the click handled so the selection stays.
            if (!ReferenceEquals(TabTable.SelectedItem, GroupItem))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                TabTable.SelectedItem = GroupItem;
                // The bottom buttons are hidden here, since this tab has no settings to save. Only
                // SystemSet and AdvaceItem show them.
                Btm.Visibility = Visibility.Collapsed;
            }
        }

        private void SystemSet_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!ReferenceEquals(TabTable.SelectedItem, SystemSet))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                TabTable.SelectedItem = SystemSet;
                Btm.Visibility = Visibility.Visible;
            }
        }

        private void AdvaceItem_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!ReferenceEquals(TabTable.SelectedItem, AdvaceItem))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                TabTable.SelectedItem = AdvaceItem;
                Btm.Visibility = Visibility.Visible;
            }
        }

        private void AboutItem_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!ReferenceEquals(TabTable.SelectedItem, AboutItem))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                TabTable.SelectedItem = AboutItem;
                Btm.Visibility = Visibility.Collapsed;
            }
        }

        private void SystemConfig_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Applies the current run type once on load, so GroupItem's visibility is right before
            // any later status change arrives.
            OnlineStatusChanged(PrepareCenterBootstrapper.PrepareContext.RunType);
        }
    }
}
