/*
 * Splits personal settings across teaching, preparation and application-center tabs, and routes
 * the base-class recovery, save and dirty checks to whichever tab is selected. A mouse switch to
 * another tab first calls QuitConfig, and a false result cancels the click so the current tab
 * stays. The application-center tab is handled here by comparing the live system config's
 * AppCenterConfig.IsLoad with the cached copy from the function-config service; saving writes the
 * live config and re-matches ribbon module settings. Going offline hides the application-center
 * tab and forces the preparation tab.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.Ribbon;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// PersonalizationSettings.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalizationSettings
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PersonalizationSettings()
        {
            InitializeComponent();

        }

        #endregion

        #region 实现基类

        /// <summary>
        /// 网络状态变更
        /// </summary>
        /// <param name="runType"></param>
        public override void OnlineStatusChanged(RunType runType)
        {
            if (AdvanceSettings != null)
            {
                // Passes true when offline so the advanced settings switch to their offline
                // behaviour, and false otherwise.
                AdvanceSettings.Offline(runType == RunType.Offline);
            }

            if (ApplicationCenterSet != null)
            {
                ApplicationCenterSet.Visibility = runType == RunType.Offline ? Visibility.Collapsed : Visibility.Visible;
            }

            // Selecting the preparation tab only when offline keeps the now-collapsed
            // application-center tab from staying selected; going online leaves the selection
            // alone.
            if (AiTabControl != null && runType == RunType.Offline)
            {
                AiTabControl.SelectedItem = PrepareSet;
            }
        }

        /// <summary>
        /// 恢复配置
        /// </summary>
        public override void RecoveryConfig()
        {
            // Only the selected tab is restored; the checks are separate ifs, but at most one can
            // match the single SelectedItem.
            if (Equals(AiTabControl.SelectedItem, TeachSet))
            {
                TeachSetView.RecoveryConfig();
            }

            if (Equals(AiTabControl.SelectedItem, PrepareSet))
            {
                AdvanceSettings.RecoveryConfig();
            }

            if (Equals(AiTabControl.SelectedItem, ApplicationCenterSet))
            {
                RecoveryConfigAppCenter();
            }
           
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <returns></returns>
        public override bool SaveConfig()
        {
            // When the selected tab has no change, saving succeeds without prompting or writing.
            if (!IsDirty())
            {
                return true;
            }

            // Each branch returns the tab's own result, so a false from its pre-save tips makes
            // the caller treat the save as failed; no matching tab counts as success.
            if (Equals(AiTabControl.SelectedItem, TeachSet))
            {
                return TeachSetView.BeforeSaveConfigTips();
            }
            else if (Equals(AiTabControl.SelectedItem, PrepareSet))
            {
                return AdvanceSettings.BeforeSaveConfigTipsForReborn();
            }
            else if (Equals(AiTabControl.SelectedItem, ApplicationCenterSet))
            {
                return SaveConfigAppCenter();
            }

            return true;
        }

        /// <summary>
        /// 是否修改 
        /// </summary>
        /// <returns></returns>
        public override bool IsDirty()
        {
            if (Equals(AiTabControl.SelectedItem, PrepareSet))
            {
                return AdvanceSettings.IsDirty();
            }
            else if (Equals(AiTabControl.SelectedItem, TeachSet))
            {
                return TeachSetView.IsDirty();
            }
            else if (Equals(AiTabControl.SelectedItem, ApplicationCenterSet))
            {
                return IsDirtyAppCenter();
            }

            return false;
        }
        #endregion

        #region 应用中心
        /// <summary>
        /// 恢复配置
        /// </summary>
        public void RecoveryConfigAppCenter()
        {
            // Copies the cached IsLoad back over the live config, which undoes the edit and makes
            // IsDirtyAppCenter return false.
            PrepareCenterBootstrapper.PrepareContext.SystemConfig.AppCenterConfig.IsLoad =
                BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().AppCenterConfig.IsLoad;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        public bool SaveConfigAppCenter()
        {
            // IsDirty dispatches on the selected tab, so here it equals IsDirtyAppCenter only
            // while the application-center tab is selected, which holds when SaveConfig calls this
            // method.
            if (!IsDirty())
            {
                return true;
            }

            bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().InsertFunctionConfig(PrepareCenterBootstrapper.PrepareContext.SystemConfig);
            if (isSuccess)
            {
                // Ribbon module settings are re-matched only after a successful write; on failure
                // the live config keeps the unsaved value.
                RibbonManager.MatchModuleSetting();
            }
            return isSuccess;
        }

        /// <summary>
        /// 是否修改 
        /// </summary>
        /// <returns></returns>
        public bool IsDirtyAppCenter()
        {
            bool curConfigIsLoad = PrepareCenterBootstrapper.PrepareContext.SystemConfig.AppCenterConfig.IsLoad;
            bool configCacheIsLoad =
                BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().AppCenterConfig.IsLoad;
            // Only IsLoad is compared; for example, live true against cached false counts as
            // dirty.
            return (curConfigIsLoad != configCacheIsLoad);
        }

        #endregion

        #region 事件

        private void PrepareSet_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!Equals(AiTabControl.SelectedItem, PrepareSet))
            {
                // Marking the event handled stops the tab control from switching when leaving the
                // current tab is refused.
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                AiTabControl.SelectedItem = PrepareSet;
            }
        }

        private void TeachSet_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!Equals(AiTabControl.SelectedItem, TeachSet))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                AiTabControl.SelectedItem = TeachSet;
            }
        }

        private void ApplicationCenterSet_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!Equals(AiTabControl.SelectedItem, ApplicationCenterSet))
            {
                if (!QuitConfig())
                {
                    e.Handled = true;
                    return;
                }
                AiTabControl.SelectedItem = ApplicationCenterSet;
            }
        }

        private void PersonalizationSettings_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Applies the run type in effect at load, so tab visibility and selection match it
            // from the start.
            OnlineStatusChanged(PrepareCenterBootstrapper.PrepareContext.RunType);
        }

        #endregion

    }
}
