/*
 * Backs a popup where a level's percentage is entered. SaveCommand checks that Percent is a whole
 * number from 0 to 100; if it is, Percent goes to OnLayerSettingComplete and the popup closes.
 * CancelCommand only closes the popup. OnLayerSettingComplete must be set before a valid save,
 * because it is invoked with no null check.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

namespace RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter {
    /// <summary>
    /// 试卷层级设置
    /// </summary>
    public class PaperLayerSettingViewModel : ViewModelBase {
        /// <summary>
        /// 设置当前层级名称
        /// </summary>
        private string _currentHierarchyName;

        private string _backHierarchyName;
        /// <summary>
        /// 百分比
        /// </summary>
        private string _percent = "";

        /// <summary>
        /// 默认百分比
        /// </summary>
        private string _defaultPercent = "";

        /// <summary>
        /// 说明
        /// </summary>
        private string explain;

        /// <summary>
        /// 主界面层级的接收值
        /// </summary>
        public Action<string, string> OnLayerSettingComplete;

        /// <summary>
        /// 当前层级名称
        /// </summary>
        public string CurrentHierarchyName {
            get { return _currentHierarchyName; }
            set {
                // Assigning the value already held returns early, so bindings get no
                // PropertyChanged for a repeated value. The other properties below follow the same
                // rule.
                if (_currentHierarchyName == value) {
                    return;
                }
                _currentHierarchyName = value;
                RaisePropertyChanged("CurrentHierarchyName");
            }
        }

        /// <summary>
        /// 下一层级名称
        /// </summary>
        public string BackHierarchyName {
            get { return _backHierarchyName; }
            set {
                if (_backHierarchyName == value) {
                    return;
                }
                _backHierarchyName = value;
                RaisePropertyChanged("BackHierarchyName");
            }
        }

        /// <summary>
        /// 当前百分比
        /// </summary>
        public string Percent {
            get { return _percent; }
            set {
                if (_percent == value) {
                    return;
                }
                _percent = value;
                RaisePropertyChanged("Percent");
            }
        }

        /// <summary>
        /// 默认百分比
        /// </summary>
        public string DefaultPercent {
            get { return _defaultPercent; }
            set {
                if (_defaultPercent == value) {
                    return;
                }
                _defaultPercent = value;
                RaisePropertyChanged("DefaultPercent");
            }
        }

        /// <summary>
        /// 文字说明
        /// </summary>
        public string Explain {
            get { return explain; }
            set {
                if (explain == value) {
                    return;
                }
                explain = value;
                RaisePropertyChanged("Explain");
            }
        }

        public int QuestionNum { get; set; }

        public ICommand SaveCommand { get; set; }
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Both commands are created here, so the view can bind to them as soon as the object
        /// exists.
        /// </summary>
        public PaperLayerSettingViewModel() {
            SaveCommand = new RelayCommand(SaveHierarchySetting);
            CancelCommand = new RelayCommand(CancelHierarchySetting);
        }

        /// <summary>
        /// 保存试卷层级设置
        /// </summary>
        public void SaveHierarchySetting() {
            // Accepts only 0, 1 to 99 without a leading zero, or 100. For example, "7", "45" and
            // "100" pass, while "", "05", "101", "-3" and "4.5" fail. Percent starts as an empty
            // string, so saving before any input shows the message. A null Percent makes IsMatch
            // throw.
            var reg = new Regex(@"^(?:0|[1-9][0-9]?|100)$", RegexOptions.Compiled);
            if (!(reg.IsMatch(Percent))) {
                MsgBoxService.ShowMsg(LanguageKeys.msg_PositiveInteger, MsgButton.Sure, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowDialog);
                return;
            }
            DispatcherUtils.Invoke(() => {
                // The same Percent is passed as both arguments. The callback runs before Close, so
                // the receiver has the value before the popup goes away.
                OnLayerSettingComplete(Percent, Percent);
                AiPopupWin.Close();
            });
        }

        /// <summary>
        /// Closes without calling OnLayerSettingComplete, so the receiver keeps whatever value it
        /// had.
        /// </summary>
        public void CancelHierarchySetting() {
            AiPopupWin.Close();
        }
    }
}
