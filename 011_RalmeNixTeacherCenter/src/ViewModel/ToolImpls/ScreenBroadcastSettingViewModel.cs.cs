/*
 * Backs the screen broadcast settings window. Loaded fills four option lists (frame rate, quality,
 * resolution and bitrate) from enums, drops resolutions taller than the primary screen, and
 * restores the logged-in user's saved mode and choices. ApplyCommand builds a
 * ScreenCastSettingInfo from the mode flags and, for a custom mode, from the selected items, then
 * saves it through the screen cast service under the user's account. It then shows a tip,
 * broadcasts a restart message and closes the window through the messenger; CancelCommand only
 * closes. Loaded should run first, because a custom apply reads items from the lists it fills.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.ScreenCast;
using AddinService.Message;
using AddinService.Model.ScreenCast;
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Command;
using System.Collections.ObjectModel;
using System.Windows;
using Screen = System.Windows.Forms.Screen;
using System.Collections.Generic;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeacherCenter.ViewModel.ToolImpls
{
    /// <summary>
    /// 屏幕广播设置Viewmodel
    /// </summary>
    public class ScreenBroadcastSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// The three mode flags are set together in Loaded, one true and two false, and Apply
        /// checks them in the order default, high definition, custom; their setters do not clear
        /// one another.
        /// </summary>
        private bool _isDefault;
        private bool _isHighDefinition;
        private bool _isCustom;
        /// <summary>
        /// Each list holds one ScreenCastSettingDisplayInfo per enum value, and its Selected*
        /// companion is one of those items, matched by DisplayValue.
        /// </summary>
        private ObservableCollection<ScreenCastSettingDisplayInfo> _frameRateInfos;
        private ScreenCastSettingDisplayInfo _selectedFrameRate;
        private ObservableCollection<ScreenCastSettingDisplayInfo> _qualityInfos;
        private ScreenCastSettingDisplayInfo _selectedQuality;
        private ObservableCollection<ScreenCastSettingDisplayInfo> _resolutionInfos;
        private ScreenCastSettingDisplayInfo _selectedResolution;
        private ObservableCollection<ScreenCastSettingDisplayInfo> _bitrateInfos;
        private ScreenCastSettingDisplayInfo _selectedBitrate;
        private ICommand _applyCommand;
        private ICommand _cancelCommand;

        /// <summary>
        /// 默认动画设置
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// 高清动画设置
        /// </summary>
        public bool IsHighDefinition
        {
            get { return _isHighDefinition; }
            set
            {
                _isHighDefinition = value;
                RaisePropertyChanged("IsHighDefinition");
            }
        }

        /// <summary>
        /// 自定义动画设置
        /// </summary>
        public bool IsCustom
        {
            get { return _isCustom; }
            set
            {
                _isCustom = value;
                RaisePropertyChanged("IsCustom");
            }
        }

        /// <summary>
        /// 动画帧率列表
        /// </summary>
        public ObservableCollection<ScreenCastSettingDisplayInfo> FrameRateInfos
        {
            // Until Loaded assigns a list built by GetDisplayInfosByType, the getter creates an
            // empty AsyncObservableCollection, so bindings never see null.
            get { return _frameRateInfos ?? (_frameRateInfos = new AsyncObservableCollection<ScreenCastSettingDisplayInfo>()); }
            set
            {
                _frameRateInfos = value;
                RaisePropertyChanged("FrameRateInfos");
            }
        }

        /// <summary>
        /// 已选动画帧率
        /// </summary>
        public ScreenCastSettingDisplayInfo SelectedFrameRate
        {
            get { return _selectedFrameRate; }
            set
            {
                _selectedFrameRate = value;
                RaisePropertyChanged("SelectedFrameRate");
            }
        }

        /// <summary>
        /// 动画品质列表
        /// </summary>
        public ObservableCollection<ScreenCastSettingDisplayInfo> QualityInfos
        {
            get { return _qualityInfos ?? (_qualityInfos = new AsyncObservableCollection<ScreenCastSettingDisplayInfo>()); }
            set
            {
                _qualityInfos = value;
                RaisePropertyChanged("QualityInfos");
            }
        }

        /// <summary>
        /// 已选动画品质
        /// </summary>
        public ScreenCastSettingDisplayInfo SelectedQuality
        {
            get { return _selectedQuality; }
            set
            {
                _selectedQuality = value;
                RaisePropertyChanged("SelectedQuality");
            }
        }

        /// <summary>
        /// 动画分辨率列表
        /// </summary>
        public ObservableCollection<ScreenCastSettingDisplayInfo> ResolutionInfos
        {
            get { return _resolutionInfos ?? (_resolutionInfos = new AsyncObservableCollection<ScreenCastSettingDisplayInfo>()); }
            set
            {
                _resolutionInfos = value;
                RaisePropertyChanged("ResolutionInfos");
            }
        }

        /// <summary>
        /// 已选动画分辨率
        /// </summary>
        public ScreenCastSettingDisplayInfo SelectedResolution
        {
            get { return _selectedResolution; }
            set
            {
                _selectedResolution = value;
                RaisePropertyChanged("SelectedResolution");
            }
        }

        /// <summary>
        /// 动画码流列表
        /// </summary>
        public ObservableCollection<ScreenCastSettingDisplayInfo> BitrateInfos
        {
            get { return _bitrateInfos ?? (_bitrateInfos = new AsyncObservableCollection<ScreenCastSettingDisplayInfo>()); }
            set
            {
                _bitrateInfos = value;
                RaisePropertyChanged("BitrateInfos");
            }
        }

        /// <summary>
        /// 已选动画码流
        /// </summary>
        public ScreenCastSettingDisplayInfo SelectedBitrate
        {
            get { return _selectedBitrate; }
            set
            {
                _selectedBitrate = value;
                RaisePropertyChanged("SelectedBitrate");
            }
        }

        /// <summary>
        /// 应用按钮的命令对象
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                return _applyCommand ?? (_applyCommand = new RelayCommand(ApplyCommand_Execute));
            }
        }

        /// <summary>
        /// 取消按钮的命令对象
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelCommand_Execute));
            }
        }

        /// <summary>
        /// 点击应用按钮触发的方法
        /// </summary>
        private void ApplyCommand_Execute()
        {
            ScreenCastSettingInfo settingInfo = new ScreenCastSettingInfo();
            // The setting is keyed by the current login account; Loaded reads the saved setting
            // back with the same key.
            settingInfo.UserId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount;

            // If none of the flags is true, ScreenCastSettingType keeps whatever value
            // ScreenCastSettingInfo starts with.
            if (IsDefault)
            {
                settingInfo.ScreenCastSettingType = ScreenCastSettingType.Default;
            }
            else if (IsHighDefinition)
            {
                settingInfo.ScreenCastSettingType = ScreenCastSettingType.HighDefinition;
            }
            else if (IsCustom)
            {
                settingInfo.ScreenCastSettingType = ScreenCastSettingType.Custom;
            }

            // Only a custom mode carries frame rate, quality, resolution and bitrate; the two
            // preset modes save the type alone.
            if (settingInfo.ScreenCastSettingType == ScreenCastSettingType.Custom)
            {
                // The Selected* items are assigned only in Loaded after a saved setting is found,
                // so a Selected* item still unset falls back to the first item of its list.
                settingInfo.FrameRate = (SelectedFrameRate ?? FrameRateInfos[0]).DisplayValue;
                settingInfo.Quality = (SelectedQuality ?? QualityInfos[0]).DisplayValue;
                settingInfo.Resolustion = (SelectedResolution ?? ResolutionInfos[0]).DisplayValue;
                settingInfo.Bitrate = (SelectedBitrate ?? BitrateInfos[0]).DisplayValue;
            }
            // Saving comes before the popup and the messages, so any listener reacting to the
            // restart message can read the new setting.
            BusinessLaunchCommonFactory.GetInstance().GetScreenCastService().SaveSetting(settingInfo);
            BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TeacherCenter_ScreenSettingTip"),true);

            // The restart message goes out before the close message, so the broadcast restarts
            // even though the window closes right after.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_RESTARTSCREENBOARDCAST);
            CloseView();
        }

        /// <summary>
        /// 点击取消按钮触发的方法
        /// </summary>
        private void CancelCommand_Execute()
        {
            CloseView();
        }

        /// <summary>
        /// 发送消息关闭设置窗体
        /// </summary>
        private void CloseView()
        {
            // The messenger carries the close request, so the window closes itself on this message
            // instead of being closed by the view model directly.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_SCREENBROADCASTSETTING_END);
        }

        /// <summary>
        /// 枚举类型转换成界面需要的数据集合
        /// </summary>
        /// <typeparam name="T">具体的枚举类型</typeparam>
        /// <returns>界面需要的数据集合</returns>
        private ObservableCollection<ScreenCastSettingDisplayInfo> GetDisplayInfosByType<T>()
        {
            // The list is a plain ObservableCollection, and assigning it replaces the lazily
            // created AsyncObservableCollection.
            var collection = new ObservableCollection<ScreenCastSettingDisplayInfo>();
            // Enum.GetValues returns the values sorted by their numeric value, so each list is in
            // ascending value order and item 0 is the smallest value.
            foreach (var type in System.Enum.GetValues(typeof (T)))
            {
                var info = new ScreenCastSettingDisplayInfo();
                // Under zh_CN the label comes from EnumToString; under every other language it
                // comes from EnumToEnglishString.
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN)
                {
                    info.Displaykey = EnumUtils.EnumToString((System.Enum)type);
                }
                else
                {
                    info.Displaykey = EnumUtils.EnumToEnglishString((System.Enum)type);
                }
                // The enum's integer value is what is saved and later compared in Loaded, so the
                // labels can change without affecting saved settings.
                info.DisplayValue = Convert.ToInt32(type);
                collection.Add(info);
            }

            return collection;
        }

        /// <summary>
        /// 窗体加载数据
        /// </summary>
        public void Loaded()
        {
            //初始化帧率，品质，分辨率，码流列表
            FrameRateInfos = GetDisplayInfosByType<ScreenCastFrameRateType>();
            QualityInfos = GetDisplayInfosByType<ScreenCastQualityType>();
            ResolutionInfos = GetDisplayInfosByType<ScreenCastResolutionType>();
            BitrateInfos = GetDisplayInfosByType<ScreenCastBitrateType>();

            // A resolution is kept only if its value does not exceed the primary screen's pixel
            // height, except P1, which is always kept. For example, on a screen 1080 pixels high,
            // an entry whose value is 1440 is removed.
            var screenHeight = Screen.PrimaryScreen.Bounds.Height;
            for (var i = 0; i < ResolutionInfos.Count; i++)
            {
                if (ResolutionInfos[i].DisplayValue != Convert.ToInt32(ScreenCastResolutionType.P1) && ResolutionInfos[i].DisplayValue > screenHeight)
                {
                    ResolutionInfos.Remove(ResolutionInfos[i]);
                    // After a removal, the next item moves into index i, so stepping i back makes
                    // the loop test that item instead of skipping it.
                    i--;
                }
            }
            //加载本地保留的动画设置
            var settingInfo = BusinessLaunchCommonFactory.GetInstance().GetScreenCastService().GetLocalSettingInfo(TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount);
            // When no setting is saved, all mode flags stay false and every Selected* item stays
            // null; Apply then falls back to item 0 of each list.
            if (settingInfo == null)
            {
                return;
            }

            switch (settingInfo.ScreenCastSettingType)
            {
                case ScreenCastSettingType.Default:
                    IsDefault = true;
                    IsHighDefinition = false;
                    IsCustom = false;
                    break;
                case ScreenCastSettingType.HighDefinition:
                    IsDefault = false;
                    IsHighDefinition = true;
                    IsCustom = false;
                    break;
                case ScreenCastSettingType.Custom:
                    IsDefault = false;
                    IsHighDefinition = false;
                    IsCustom = true;
                    break;
                // An unknown saved type is shown as the default mode.
                default:
                    IsDefault = true;
                    IsHighDefinition = false;
                    IsCustom = false;
                    break;
            }
            // A saved value that is no longer in the list, such as a resolution removed above for
            // a smaller screen, falls back to item 0 of that list.
            SelectedFrameRate = FrameRateInfos.FirstOrDefault(f => f.DisplayValue == settingInfo.FrameRate) ?? FrameRateInfos[0];
            SelectedQuality = QualityInfos.FirstOrDefault(q => q.DisplayValue == settingInfo.Quality) ?? QualityInfos[0];
            SelectedResolution = ResolutionInfos.FirstOrDefault(r => r.DisplayValue == settingInfo.Resolustion) ?? ResolutionInfos[0];
            SelectedBitrate = BitrateInfos.FirstOrDefault(b => b.DisplayValue == settingInfo.Bitrate) ?? BitrateInfos[0];
        }
    }
}
