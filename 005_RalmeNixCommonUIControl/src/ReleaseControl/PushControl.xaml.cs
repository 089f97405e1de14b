/*
 * Provides a release panel that lets a teacher set an activity time window and an answering time
 * limit for one class before submitting. Each setting opens a popup. Opening it snapshots the
 * current values into the _old* fields and clears the matching _isSet*Ok flag, and hiding it
 * without confirmation restores that snapshot. The chosen values are written into CurrentClass as
 * TimeActivity and LimitMin. The Loaded handler and ValidateTime read CurrentClass, which
 * SetUiBinding assigns here from the first class in the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.ReleaseControl
{
    /// <summary>
    /// Interaction logic for PushControl.xaml
    /// </summary>
    public partial class PushControl : ReleaseControlBase, IResourceClose, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// The hot type is kept for IsHotTypeSupportLimitTime at load time. In student teaching
        /// model the submit button is collapsed, so only cancel remains as a way out.
        /// </summary>
        public PushControl(HotType hotType) 
        {
            InitializeComponent();

            ShowMode = ShowModes.ThemeColor;

            _hotType = hotType;

            if (ContextService.AddInDataCtx.TeachModel == TeachModel.STUDENT)
            {
                BtnSubmit.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #region Public Member

        private HotType _hotType;
        /// <summary>
        /// Set true only by a confirmed window (BtnPubTimeSure_Click); while false, hiding the
        /// window popup rolls back to the snapshot below.
        /// </summary>
        private bool _isSetActiveTimeOk;
        /// <summary>
        /// Snapshot taken when the window popup opens: the previous custom flag and both times,
        /// restored on an unconfirmed close.
        /// </summary>
        private bool _oldActiveTimeStaus;
        private DateTime _oldStartTime;
        private DateTime _oldEndTime;
        /// <summary>
        /// Snapshot of the answer mode and minutes taken when the answer popup opens.
        /// </summary>
        private bool _oldAnwerTimeStaus;
        private int _oldAnswerTime;
        private bool _isSetAnswerTimeOk;
        private bool _isSetActiveTimeShow;
        private string _activeTimeSetting;
        private DateTime _activeStartTime;
        private DateTime _activeEndTime;
        private int _answerTime;
        private string _answerTimeSetting;
        private bool _isSetAnswerTimeShow;
        private bool _isActiveTimeNoLimit;
        /// <summary>
        /// Starts true, so the window mode is custom by default, matching TimeActivity "1" set on
        /// load.
        /// </summary>
        private bool _isActiveTimeCustom = true;
        private bool _isAnswerTimeCustom;

        #endregion

        #region Protected Member

        /// <summary>
        /// Subscribers to CloseEvent are notified first, then the base close logic runs.
        /// </summary>
        protected override void OnClose()
        {
            OnCloseEvent();

            base.OnClose();
        }
        #endregion

        #region Public Event

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region Public Method

        /// <summary>
        ///     事件处理方法.
        /// </summary>
        protected virtual void OnCloseEvent()
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            CloseEventHandler handler = CloseEvent;

            if (handler != null) handler(this);
        }


        public void Dispose()
        {
        }

        #endregion

        #region Private Method

        private void BtnSubmit_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // Passes false; ReleaseUserControl's save button passes true to the same base method.
            SumbitMethod(false);
        }

        private void BtnCancel_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnClose();
        }

        private void AiButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetActiveTimeCommand_Execute();
        }

        private void BtnAnswerTimeSet_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SetAnswerTimeCommand_Execute();
        }

        private void IsAnswerTimeTen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Reads the radio button's Uid as minutes and acts only when it becomes checked. A Uid
            // of "15" gives 15, checks IsAnswerTimeFifteen and sets LimitMin to 15. A non-numeric
            // Uid parses to 0 and selects no limit.
            if (sender is System.Windows.Controls.RadioButton)
            {
                var rd = sender as System.Windows.Controls.RadioButton;
                
                if (rd.IsChecked == true)
                {
                    var uid = rd.Uid;
                    SetAnswerSelected(StrConvertInt(uid));
                }
            }
        }

        private void BtnPubTimeSure_Click(object sender, System.Windows.RoutedEventArgs e)
        {
           // On failure a message has already been shown and the popup stays open with nothing
           // changed.
           if(ValidateTime() == false)
           {return;}
            SetSettingInfo();
            // The popup is still shown, so the custom setter skips its snapshot and only clears
            // the no-limit mode.
            IsActiveTimeCustom = true;
            // Recording custom as the old mode makes a later cancelled popup restore this window
            // instead of falling back to no limit.
            _oldActiveTimeStaus = IsActiveTimeCustom;
            // Must be set before hiding: with the flag true, the IsSetActiveTimeShow setter skips
            // its rollback and leaves TimeActivity as it is.
            _isSetActiveTimeOk = true;
            IsSetActiveTimeShow = false;
        }

        #endregion

        /*添加限时答题*/
        private void PushControl_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Only the five hot types listed in IsHotTypeSupportLimitTime make these controls
            // visible; for other types they keep their markup visibility.
            if(IsHotTypeSupportLimitTime())
            {
                TxtLimitTime.Visibility = System.Windows.Visibility.Visible;
                GrdLimitTime.Visibility = System.Windows.Visibility.Visible;
            }
            SetSettingInfo();
            CurrentClass.TimeActivity = "1";  //布置活动的时候设置限时（限时答题）
        }

        private void PushControl_OnIsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Any visibility change closes an open window popup; unless it was confirmed, the
            // setter rolls back to the snapshot.
            if (IsSetActiveTimeShow)
            {
                IsSetActiveTimeShow = false;
            }
        }

        public string ActiveTimeSetting
        {
            get { return _activeTimeSetting; }
            set
            {
                _activeTimeSetting = value;
                RaisePropertyChanged("ActiveTimeSetting");
            }
        }

        public DateTime ActiveStartTime
        {
            get { return _activeStartTime; }
            set
            {
                _activeStartTime = value;
                RaisePropertyChanged("ActiveStartTime");
            }
        }

        public DateTime ActiveEndTime
        {
            get { return _activeEndTime; }
            set
            {
                _activeEndTime = value;
                RaisePropertyChanged("ActiveEndTime");
            }
        }

        public int AnswerTime
        {
            get { return _answerTime; }
            set
            {
                _answerTime = value;
                // Every assignment also rebuilds the display text: the minutes in parentheses with
                // a minutes suffix.
                AnswerTimeSetting = "(" + _answerTime + "分钟)";
                RaisePropertyChanged("AnswerTime");
                
            }
        }

        public string AnswerTimeSetting
        {
            get { return _answerTimeSetting; }
            set
            {
                _answerTimeSetting = value;
                RaisePropertyChanged("AnswerTimeSetting");
            }
        }

        public bool IsSetAnswerTimeShow
        {
            get { return _isSetAnswerTimeShow; }
            set
            {
                _isSetAnswerTimeShow = value;
                // Hiding without OK rolls back. If the old mode was custom, AnswerTime is
                // restored, which also rewrites its text. Otherwise the preset radio is
                // reselected, which also writes LimitMin. Example: AnswerTime 0 in preset mode at
                // open, then cancel gives SetAnswerSelected(0), which checks no limit and sets
                // LimitMin to 0.
                if (!_isSetAnswerTimeShow && !_isSetAnswerTimeOk)
                {
                    if (_oldAnwerTimeStaus)
                    {
                        AnswerTime = _oldAnswerTime;
                    }
                    else
                    {
                        SetAnswerSelected(_oldAnswerTime);
                    }
                }
                RaisePropertyChanged("IsSetAnswerTimeShow");
            }
        }
        public bool IsActiveTimeNoLimit
        {
            get { return _isActiveTimeNoLimit; }
            set
            {
                _isActiveTimeNoLimit = value;
                // Turning no limit on sets both times to the service's current time, clears the
                // text, turns custom off and marks TimeActivity "0". Setting false only notifies.
                if (_isActiveTimeNoLimit)
                {
                    ActiveStartTime = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    ActiveEndTime = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    ActiveTimeSetting = string.Empty;
                    IsActiveTimeCustom = false;
                    CurrentClass.TimeActivity = "0";
                }
                RaisePropertyChanged("IsActiveTimeNoLimit");
            }
        }

        public bool IsActiveTimeCustom
        {
            get { return _isActiveTimeCustom; }
            set
            {
                // Turning custom on opens the popup and takes the snapshot, unless it is already
                // open. It also always clears no limit. The snapshot is taken before
                // _isActiveTimeCustom changes, so it keeps the previous mode. Setting false only
                // stores the value.
                if (value)
                {
                    if (!IsSetActiveTimeShow)
                    {
                        _oldActiveTimeStaus = _isActiveTimeCustom;
                        _oldStartTime = ActiveStartTime;
                        _oldEndTime = ActiveEndTime;
                        IsSetActiveTimeShow = true;
                        _isSetActiveTimeOk = false;

                    }
                    IsActiveTimeNoLimit = false;
                }
                _isActiveTimeCustom = value;
                RaisePropertyChanged("IsActiveTimeCustom");
            }
        }

        public bool IsAnswerTimeCustom
        {
            get { return _isAnswerTimeCustom; }
            set
            {
                // Same pattern as the window mode: turning custom on snapshots and opens the
                // answer popup unless it is already open; false only stores.
                if (value)
                {
                    if (!IsSetAnswerTimeShow)
                    {
                        _oldAnwerTimeStaus = _isAnswerTimeCustom;
                        _oldAnswerTime = AnswerTime;
                        _isSetAnswerTimeOk = false;
                        IsSetAnswerTimeShow = true;
                    }
                }
                
                _isAnswerTimeCustom = value;
                RaisePropertyChanged("IsAnswerTimeCustom");
            }
        }

        public bool IsSetActiveTimeShow
        {
            get { return _isSetActiveTimeShow; }
            set
            {
                _isSetActiveTimeShow = value;
                // On an unconfirmed close, an old custom mode restores both times with
                // TimeActivity "1". Otherwise the control switches to no limit with TimeActivity
                // "0". Opening always marks "1". Closing after confirmation changes nothing.
                if (!_isSetActiveTimeShow && !_isSetActiveTimeOk)
                {
                    if (_oldActiveTimeStaus)
                    {
                        ActiveStartTime = _oldStartTime;
                        ActiveEndTime = _oldEndTime;
                        CurrentClass.TimeActivity = "1";
                    }
                    else
                    {
                        // Assigning false skips the custom setter's popup branch, so this does not
                        // reopen the popup.
                        IsActiveTimeCustom = false;
                        IsActiveTimeNoLimit = true;
                        CurrentClass.TimeActivity = "0";
                    }
                }
                else if (_isSetActiveTimeShow)
                {
                    CurrentClass.TimeActivity = "1";
                }
                RaisePropertyChanged("IsSetActiveTimeShow");
            }
        }

        public void SetActiveTimeCommand_Execute()
        {
            // Takes the same snapshot as turning custom on, but keeps the current mode; it does
            // nothing while the popup is already open.
            if (!IsSetActiveTimeShow)
            {
                _oldActiveTimeStaus = IsActiveTimeCustom;
                _oldStartTime = ActiveStartTime;
                _oldEndTime = ActiveEndTime;
                IsSetActiveTimeShow = true;
                _isSetActiveTimeOk = false;
            }
        }

        private void SetAnswerSelected(int answerTime)
        {
            // Only the listed preset minutes map to their own buttons; any other value, including
            // typed custom minutes, selects the custom button. Case 0 sets LimitMin to 0.
            switch (answerTime)
            {
                case 0:
                    IsAnswerTimeNoLimit.IsChecked = true;
                    CurrentClass.LimitMin = answerTime;
                    break;
                case 5:
                    IsAnswerTimeFive.IsChecked = true;
                    CurrentClass.LimitMin = StrConvertInt(IsAnswerTimeFive.Uid);
                    break;
                case 10:
                    IsAnswerTimeTen.IsChecked = true;
                    CurrentClass.LimitMin = StrConvertInt(IsAnswerTimeTen.Uid);
                    break;
                case 15:
                    IsAnswerTimeFifteen.IsChecked = true;
                    CurrentClass.LimitMin = StrConvertInt(IsAnswerTimeFifteen.Uid);
                    break;
                case 20:
                    IsAnswerTimeTwenty.IsChecked = true;
                    CurrentClass.LimitMin = StrConvertInt(IsAnswerTimeTwenty.Uid);
                    break;
                case 40:
                    IsAnswerTimeForty.IsChecked = true;
                    CurrentClass.LimitMin = StrConvertInt(IsAnswerTimeForty.Uid);
                    break;
                // LimitMin is left unchanged here; custom minutes reach it only through
                // SetAnswerTimeOkCommand_Execute.
                default:
                    RbAnswerTimeCustom.IsChecked = true;
                    break;
            }
        }

        public int StrConvertInt(string answerTime)
        {
            int output = 0;
            // TryParse sets output to 0 on failure, so null, non-numeric or overflowing text such
            // as "abc" yields 0.
            Int32.TryParse(answerTime, out output);
            return output;
        }
        private ICommand _setAnswerTimeOkCommand;
        /// <summary>
        /// Created on first access and cached, so every read returns the same command.
        /// </summary>
        public ICommand SetAnswerTimeOkCommand { get { return _setAnswerTimeOkCommand ?? (_setAnswerTimeOkCommand = new RelayCommand(SetAnswerTimeOkCommand_Execute)); } }
        private void SetAnswerTimeOkCommand_Execute()
        {
            // The OK flag is set before hiding so the IsSetAnswerTimeShow setter keeps the typed
            // minutes instead of rolling back.
            _isSetAnswerTimeOk = true;
            IsSetAnswerTimeShow = false;

            CurrentClass.LimitMin = AnswerTime;
        }

        #region Notify

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        protected override void SetUiBinding(List<ReleaseClass> publishClasses)
        {
            // Only the first class is used; a null or empty list leaves CurrentClass unchanged.
            if (publishClasses != null && publishClasses.Count > 0)
            {
                CurrentClass = publishClasses[0];
                IcGroup.ClassName = CurrentClass.className;
            }
        }

        private void SetAnswerTimeCommand_Execute()
        {
            // Mirrors the custom setter's snapshot without switching the answer mode.
            if (!IsSetAnswerTimeShow)
            {
                _oldAnwerTimeStaus = _isAnswerTimeCustom;
                _oldAnswerTime = AnswerTime;
                _isSetAnswerTimeOk = false;

                IsSetAnswerTimeShow = true;
            }
        }

        private bool ValidateTime()
        {
            // No limit needs no window, so it always passes.
            if (IsActiveTimeNoLimit)
            {
                return true;
            }

            var systemTime = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
            // Both values are parsed from CurrentClass strings; DateTime.Parse throws if either
            // cannot be parsed.
            var startTime = DateTime.Parse(CurrentClass.FinishedTime);
            var endTime = DateTime.Parse(CurrentClass.ReleaseTime);
            // ReleaseTime must be strictly before FinishedTime. Release 10:00 with finished 09:00
            // fails here, and so does equal times.
            if (endTime >= startTime)
            {
                DispatcherUtils.Invoke(() => RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("开始时间大于完成时间", LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                return false;
            }

            // FinishedTime must also be strictly after the current service time.
            if (startTime <= systemTime)
            {
                DispatcherUtils.Invoke(() => RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("完成时间小于当前时间", LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")));
                return false;
            }

            return true;
        }

        private void SetSettingInfo()
        {
            // The window text shows ReleaseTime and FinishedTime exactly as stored; answer text is
            // rebuilt only in custom mode.
            if (!IsActiveTimeNoLimit)
            {
                var startTimeStr = CurrentClass.ReleaseTime;
                var endTimeStr = CurrentClass.FinishedTime;
                ActiveTimeSetting = "(" + startTimeStr + "至" + endTimeStr + ")";
            }
            if (IsAnswerTimeCustom)
            {
                AnswerTimeSetting = "(" + AnswerTime + "分钟)";
            }
        }
        //判断是否在点击“布置”时显示限时设置(限时答题)
        private bool IsHotTypeSupportLimitTime()
        {
            // Any other hot type, including HT_VIDEO_PKCOMPETITION, returns false.
            return (_hotType == HotType.HT_PRACTICE || 
                    _hotType == HotType.HT_PK_RUSH ||
                    _hotType == HotType.HT_ALL_LIKE ||
                    _hotType == HotType.HT_TEST_SURVEY ||
                    _hotType == HotType.TestPaper);
        }
    }
}
