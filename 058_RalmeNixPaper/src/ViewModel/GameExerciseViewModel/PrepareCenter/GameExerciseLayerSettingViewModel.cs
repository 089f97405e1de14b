/*
 * Backs a popup that edits an accuracy percentage, typed as text into Percent, along with the
 * current and back hierarchy names, a default percentage, an explanation and a question count.
 * Each string property raises a change notification only when its value actually changes.
 * SaveCommand checks that Percent is a whole number from 0 to 100. A bad value shows a prompt and
 * leaves the popup open; a good one is handed to OnLayerSettingComplete and the popup is closed.
 * CancelCommand only closes the popup, so the caller must assign OnLayerSettingComplete before a
 * valid save.
 */
namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.LaunchMVVM.Command;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using MelroRex.LaunchUtils;
    using System;
    using System.Windows.Input;
    using static RalmeNix.Paper.Language.LanguageFactory;

    /// <summary>
    /// 游戏概览-层级设置视图模型
    /// </summary>
    public class GameExerciseLayerSettingViewModel : ViewModelBase
    {
        /// <summary>
        /// 当前层级
        /// </summary>
        private string _currentHierarchyName;

        /// <summary>
        /// 背面层级
        /// </summary>
        private string _backHierarchyName;

        /// <summary>
        /// 当前层级
        /// </summary>
        public string CurrentHierarchyName
        {
            get 
            {
                return _currentHierarchyName;
            }
            set
            {
                // Comparing first means that setting the same name again raises no
                // PropertyChanged, so bound views are not refreshed for nothing.
                if (_currentHierarchyName == value)
                    return;

                _currentHierarchyName = value;
                this.RaisePropertyChanged("CurrentHierarchyName");
            }
        }

        /// <summary>
        /// 背面层级
        /// </summary>
        public string BackHierarchyName
        {
            get 
            {
                return _backHierarchyName;
            }
            set
            {
                if (_backHierarchyName == value)
                    return;

                _backHierarchyName = value;
                this.RaisePropertyChanged("BackHierarchyName");
            }
        }

        /// <summary>
        /// 修改正确率
        /// </summary>
        private string _percent = "";

        /// <summary>
        /// Backing field for DefaultPercent; like _percent it starts as an empty string rather than
        /// null.
        /// </summary>
        private string _defaultPercent = "";

        /// <summary>
        /// 正确率
        /// </summary>
        public string Percent
        {
            get
            {
                return _percent;
            }
            set
            {
                if (this._percent != value)
                {
                    this._percent = value;
                    this.RaisePropertyChanged("Percent");
                }
            }
        }

        /// <summary>
        /// 默认正确率
        /// </summary>
        public string DefaultPercent
        {
            get
            {
                return _defaultPercent;
            }
            set
            {
                if (this._defaultPercent != value)
                {
                    this._defaultPercent = value;
                    this.RaisePropertyChanged("DefaultPercent");
                }
            }
        }

        private string explain;

        /// <summary>
        /// 说明
        /// </summary>
        public string Explain
        {
            get { return explain; }
            set
            {
                if (explain != value)
                {
                    explain = value;
                    this.RaisePropertyChanged("Explain");
                }
            }
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand SaveCommand { get; set; }

        /// <summary>
        /// 取消命令
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// 保存后推送层级设置到全局游戏参数
        /// </summary>
        public Action<string,  string> OnLayerSettingComplete;

        /// <summary>
        /// 实际题量
        /// </summary>
        public int QuestionNum { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public GameExerciseLayerSettingViewModel()
        {
            // Each command simply runs the matching method: Save validates before calling back,
            // while Cancel only closes.
            this.SaveCommand = new RelayCommand(this.SaveHierarchySetting);
            this.CancelCommand = new RelayCommand(this.CancelHierarchySetting);
        }

        /// <summary>
        /// 层级设置保存事件
        /// </summary>
        public void SaveHierarchySetting()
        {
            // The pattern accepts exactly 0, 1 to 99 without a leading zero, or 100: "7", "45" and
            // "100" pass, while "07", "101", "-1", "50.5" and the initial empty string fail.
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^(?:0|[1-9][0-9]?|100)$", System.Text.RegularExpressions.RegexOptions.Compiled);
            // On a bad value the callback is not invoked and the popup stays open, so the user can
            // correct the entry.
            if (!reg.IsMatch(this.Percent))
            {
                MsgBoxService.ShowMsg(LanguageKeys.msg_PositiveInteger, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Tip);
            }
            else
            {
                // The callback and the close run together through DispatcherUtils.Invoke, callback
                // first, so the setting is delivered before the popup goes away.
                DispatcherUtils.Invoke(() =>
                {
                    // Percent is passed as both arguments, so the receiver gets the same validated
                    // text twice.
                    this.OnLayerSettingComplete(this.Percent, this.Percent);
                    AiPopupWin.Close();
                });                 
            }
        }

        /// <summary>
        /// 层级设置取消事件
        /// </summary>
        public void CancelHierarchySetting()
        {
            // Cancelling discards the edit: OnLayerSettingComplete is not called, and the typed
            // Percent is left in the view model.
            AiPopupWin.Close();
        }
    }
}
