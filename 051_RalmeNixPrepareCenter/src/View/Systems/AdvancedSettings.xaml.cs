/*
 * Settings page for the preparation configuration. Its check boxes edit the PreparationConfig in
 * PrepareCenterBootstrapper.PrepareContext.SystemConfig, and the function config service's system
 * config cache holds the saved copy. IsDirty compares the edited copy with the cache by module and
 * by function. SaveConfig writes the edited config only when IsDirty reports a change.
 * RecoveryConfig drops edits by copying the cached PreparationConfig back into the context. The
 * check box handler stops the paper module's resubmit and auto send-back from both being on, and
 * the default button resets the whole context config.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.Ribbon;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.PrepareCenter.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.LaunchMVVM;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// AdvancedSettings.xaml 的交互逻辑
    /// </summary>
    public partial class AdvancedSettings : SystemConfigBaseView
    {
        /// <summary>
        /// Registered so XAML can bind IsOnline; it starts as false until Offline or a binding sets
        /// it.
        /// </summary>
        public static readonly DependencyProperty IsOnlineProperty = DependencyProperty.Register(
            "IsOnline", typeof (bool), typeof (AdvancedSettings), new PropertyMetadata(false, IsOnlinePropertyChanged));

        public AdvancedSettings()
        {
            InitializeComponent();
        }

        public bool IsOnline
        {
            get { return (bool)GetValue(IsOnlineProperty); }
            set { SetValue(IsOnlineProperty, value); }
        }

        /// <summary>
        /// Runs after each change of IsOnline and writes the new value back onto the same view.
        /// </summary>
        public static void IsOnlinePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var view = (AdvancedSettings)obj;
            view.IsOnline = (bool)args.NewValue;
        }

        /// <summary>
        /// Offline(true) gives IsOnline false and disables the reset button; Offline(false) sets
        /// IsOnline true and enables it again.
        /// </summary>
        public void Offline(bool offline)
        {
            IsOnline = !offline;
            btnSetDefault.IsEnabled = !offline;
        }

        /// <summary>
        /// 用户点击取消后重置当前页面配置数据
        /// </summary>
        public override void RecoveryConfig()
        {
            // The cached config goes through a JSON round trip, so the context gets a newly built
            // PreparationConfig instead of sharing the cache's object. Later edits on this page
            // therefore leave the reference that IsDirty compares against unchanged.
            var systemConfigStr = JsonConvertUtils.ObjToJson(BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().PreparationConfig, false);
            PrepareCenterBootstrapper.PrepareContext.SystemConfig.PreparationConfig = JsonConvertUtils.JsonToObject<PreparationConfigModel>(systemConfigStr);
        }
        
        public override bool SaveConfig()
        {
            // A page with no changes counts as a successful save, so the caller gets true and no
            // service call is made.
            if (!IsDirty())
            {
                return true;
            }
            // The whole SystemConfig is passed, not only PreparationConfig, and this result is
            // what SaveConfig returns.
            bool saved = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().InsertFunctionConfig(PrepareCenterBootstrapper.PrepareContext.SystemConfig);
            //当备课助手配置发生改变的时候
            if (saved)
            {
                //重新匹配校本素材功能图标可用性
                RibbonManager.MatchModuleSetting();
            }
            // This use record is sent after every save attempt that got past the IsDirty check,
            // whether or not saving succeeded.
            var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            SubmitUseRecordCommonReq req = recordCommonService.GetReq(RecordCommonType.D作为资源进行修改保存);
            // GetReq must return at least one entry in useRecordList, because the first entry is
            // indexed directly; its actionType is overwritten with "4" before submitting.
            req.useRecordList[0].actionType = "4";
            recordCommonService.SubmitRecordCommon(RecordCommonType.D作为资源进行修改保存, req);
            return saved;
        }

        public override bool IsDirty()
        {
            // The paper module's resubmit and auto send-back both on is a conflict: the user is
            // warned and false is returned, so SaveConfig treats it as not dirty and saves nothing.
            if (PrepareCenterBootstrapper
                            .PrepareContext.SystemConfig.PreparationConfig != null)
            {
                var moduleSetting = PrepareCenterBootstrapper
                        .PrepareContext.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Paper];
                if (moduleSetting != null)
                {
                    var resubSetting = moduleSetting.FunctionSettings[FunctionKey.ReSubmit];
                    var autobackSetting = moduleSetting.FunctionSettings[FunctionKey.AutoPostback];
                    if (resubSetting != null && autobackSetting != null && resubSetting.IsLoad && autobackSetting.IsLoad)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_AllowAutoPostbackMsg"), "", ShowModes.SureMode);
                        return false;
                    }
                }
            }

            // From here on, tmpSettings (the cache, last saved) is the reference and
            // presentSettings (the context) holds the page's edits.
            var presentSettings = PrepareCenterBootstrapper.PrepareContext.SystemConfig.PreparationConfig.ModuleSettings;
            var tmpSettings = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().PreparationConfig.ModuleSettings;
            //首先预处理首页中模块是否有改动
            if (BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().PreparationConfig.IsLoad != PrepareCenterBootstrapper.PrepareContext.SystemConfig.PreparationConfig.IsLoad)
            {
                // A change to the top-level IsLoad switch is enough to report dirty, so the
                // module-by-module comparison is skipped.
                return true;
            }
            //循环比较上层模块和功能是否有改动
            foreach (var setting in tmpSettings)
            {
                // The walk goes over the cached keys, and the first key missing from the edited
                // settings, or the first mismatch found, returns true at once.
                if (!presentSettings.ContainsKey(setting.Key))
                {
                    return true;
                }
                if (setting.Value.IsLoad != presentSettings[setting.Key].IsLoad)
                {
                    return true;
                }
                // A cached module whose FunctionSettings is null is compared only on its own
                // IsLoad.
                if (setting.Value.FunctionSettings != null)
                {
                    foreach (var functionSetting in setting.Value.FunctionSettings)
                    {
                        if (!presentSettings[setting.Key].FunctionSettings.ContainsKey(functionSetting.Key))
                        {
                            return true;
                        }
                        if (functionSetting.Value.IsLoad != presentSettings[setting.Key].FunctionSettings[functionSetting.Key].IsLoad)
                        {
                            return true;
                        }
                        // For example, a function whose IsLoad still matches but whose KeyValue
                        // was edited makes the page dirty.
                        if (functionSetting.Value.KeyValue != presentSettings[setting.Key].FunctionSettings[functionSetting.Key].KeyValue)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 重置所有模块为默认值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSetDefault_Click(object sender, RoutedEventArgs e)
        {
            // SetDefault resets the shared context config in place, and the context manager is
            // then handed that same object; nothing is written through InsertFunctionConfig here.
            PrepareCenterBootstrapper.PrepareContext.SystemConfig.SetDefault();
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateSystemConfig(PrepareCenterBootstrapper.PrepareContext.SystemConfig);
        }

        /// <summary>
        /// Keeps the paper module's resubmit and auto send-back from both being on: checking one
        /// turns the other off.
        /// </summary>
        private void functionAiRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Each guard returns without changes. The sender must be an AiCheckBox with a non-null
            // DataContext.
            var btn = sender as AiCheckBox;
            if (btn == null)
            {
                return;
            }
            if(btn.DataContext==null)
            {
                return;
            }
            // The direct cast expects the check box to be bound to a FunctionSettings entry; any
            // other non-null DataContext throws InvalidCastException.
            var configModel = (System.Collections.Generic.KeyValuePair<FunctionKey, ConfigModelBase>)btn.DataContext;
            if (configModel.Value==null)
            {
                return;
            }
            // Only a check acts, not an uncheck. For example, checking the "ReSub_Paper" function
            // while auto send-back has IsLoad true sets auto send-back's IsLoad to false.
            ConfigModelBase baseModel = configModel.Value;
            //如素材管理中开启了导入反写，则关闭禁止自动反写
            if (baseModel.ModuleKey == "ReSub_Paper" && btn.IsChecked == true)
            {
                // The null checks guard against null values only; both dictionary lookups index
                // A_Paper and AutoPostback directly.
                if (PrepareCenterBootstrapper.PrepareContext.SystemConfig.PreparationConfig != null)
                {
                    var moduleModel = PrepareCenterBootstrapper.PrepareContext.SystemConfig.
                        PreparationConfig.ModuleSettings[ModuleKey.A_Paper];
                    if (moduleModel != null)
                    {
                        var autoBackmodel = moduleModel.FunctionSettings[FunctionKey.AutoPostback];
                        if (autoBackmodel != null)
                        {
                            if (autoBackmodel.IsLoad)
                            {
                                autoBackmodel.IsLoad = false;
                            }
                        }
                    }
                }
            }
            //禁止自动反写开启
            if (baseModel.ModuleKey == "Auto_Send_Back" && btn.IsChecked == true)
            {
                // This mirrors the branch above: checking "Auto_Send_Back" turns off the paper
                // module's ReSubmit function if it is on.
                if (PrepareCenterBootstrapper.PrepareContext.SystemConfig.PreparationConfig != null)
                {
                    var moduleModel = PrepareCenterBootstrapper.PrepareContext.SystemConfig.
                        PreparationConfig.ModuleSettings[ModuleKey.A_Paper];
                    if (moduleModel != null)
                    {
                        var autoBackmodel = moduleModel.FunctionSettings[FunctionKey.ReSubmit];
                        if (autoBackmodel != null)
                        {
                            if (autoBackmodel.IsLoad)
                            {
                                autoBackmodel.IsLoad = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
