/*
 * Drives a dialog where a teacher chooses which classes, groups, students or attachment-based
 * groups a child teaching task applies to, along with an answer time limit and four task options.
 * SetTaskInfo must run first: it stores the task, category and activity window, loads the time and
 * option values, and decides which options are visible. Loaded then fills TeachTaskClassInfos.
 * Only the first class is fully built; the rest are placeholders that ExpanderClass or
 * SetClassSelected replace on demand. The view calls SetClassSelected, SetGroupSelected and
 * SetResourceSelected as ticks change, and each of these ends in CheckSelectedInfo to refresh the
 * counts. OkCommand validates the ticks and sends the rebuilt applicable objects and AnswerTime
 * through the messenger, while CancelCommand sends null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AddinService.Enum.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskEdit
{
    /// <summary>
    /// The seven answer-time flags act as one radio group. Setting one to true writes AnswerTime
    /// and clears the rest. A setter that would leave all seven false puts its own flag back to
    /// true and returns early. Custom also opens a time-entry panel, and cancelling that panel
    /// rolls back to a snapshot.
    /// </summary>
    public class SetApplicableObjectViewModel : LaunchMVVM.ViewModel.ViewModelBase
    {
        /// <summary>
        /// GroupId of the synthetic group whose rows tick an attachment in every real group at
        /// once. InitTeachTaskApplicableObjectInfo and SetResourceSelected locate that group by
        /// this id. The attachment listing group uses "-1" instead.
        /// </summary>
        private const string SelectedAllGroupName = "SelectedAllGroup";

        /// <summary>
        /// The task being edited, stored by SetTaskInfo. Its TeachTaskApplicableObjectInfos are the
        /// saved choices that Loaded, ExpanderClass, SetClassSelected and GetSetApplicableObject
        /// read back. Its Resources are copied into every resource group.
        /// </summary>
        private TeachChildTaskInfo _currentTeachChildTaskInfo;
        /// <summary>
        /// Read only by Loaded, to derive _isPersonalTask.
        /// </summary>
        private TeachTaskCategory _teachTaskCategory;

        /// <summary>
        /// True when the category is Personal; in that case students are ticked one by one instead
        /// of whole groups. Every selection method reads it, and it is set only in Loaded.
        /// </summary>
        private bool _isPersonalTask;

        /// <summary>
        /// Snapshot taken when the custom time panel opens: whether custom was already chosen, and
        /// the AnswerTime at that moment. _isSetAnswerTimeOk stays false until
        /// SetAnswerTimeOkCommand confirms. The IsSetAnswerTimeShow setter uses all three values to
        /// decide on a rollback when the panel closes.
        /// </summary>
        private bool _oldAnwerTimeStaus;
        private int _oldAnswerTime;
        private bool _isSetAnswerTimeOk;

        /// <summary>
        /// Activity window checked by OkCommand against AnswerTime; when it is null, that check is
        /// skipped.
        /// </summary>
        private TaskActivityTimeInfo _taskActivetyTimeInfo;

        /// <summary>
        /// Whether the answer time choice is offered at all. CheckSettingVisiable sets it from the
        /// task type.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsCanSetAnswerTime
        {
            get
            {
                return _isCanSetAnswerTime;
            }
            set
            {
                _isCanSetAnswerTime = value;
                RaisePropertyChanged("IsCanSetAnswerTime");
            }
        }

        private bool _isCanSetAnswerTime = false;

        /// <summary>
        /// Choosing no limit stands for an AnswerTime of 0.
        /// </summary>
        public bool IsAnswerTimeNoLimit
        {
            get
            {
                return _isAnswerTimeNoLimit;
            }
            set
            {
                _isAnswerTimeNoLimit = value;
                // Selecting this flag clears the other six. Their setters see this flag already
                // true, so none of them triggers the all-false revert.
                if (_isAnswerTimeNoLimit)
                {
                    AnswerTime = 0;

                    IsAnswerTimeFive = false;
                    IsAnswerTimeTen = false;
                    IsAnswerTimeFifteen = false;
                    IsAnswerTimeTwenty = false;
                    IsAnswerTimeForty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    // Unticking the only selected option is refused: the flag goes back to true
                    // and the setter returns before raising a change notification.
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeNoLimit = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeNoLimit");
            }
        }
        /// <summary>
        /// The five, ten, fifteen, twenty and forty minute flags follow the same pattern as
        /// IsAnswerTimeNoLimit, each with its own AnswerTime value. SetAnswerSelected maps exactly
        /// these numbers back to a flag.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsAnswerTimeFive
        {
            get
            {
                return _isAnswerTimeFive;
            }
            set
            {
                _isAnswerTimeFive = value;
                if (_isAnswerTimeFive)
                {
                    AnswerTime = 5;

                    IsAnswerTimeNoLimit = false;
                    IsAnswerTimeTen = false;
                    IsAnswerTimeFifteen = false;
                    IsAnswerTimeTwenty = false;
                    IsAnswerTimeForty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeFive = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeFive");
            }
        }
        [IgnoreModifyCheck]
        public bool IsAnswerTimeTen
        {
            get
            {
                return _isAnswerTimeTen;
            }
            set
            {
                _isAnswerTimeTen = value;
                if (_isAnswerTimeTen)
                {
                    AnswerTime = 10;

                    IsAnswerTimeNoLimit = false;
                    IsAnswerTimeFive = false;
                    IsAnswerTimeFifteen = false;
                    IsAnswerTimeTwenty = false;
                    IsAnswerTimeForty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeTen = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeTen");
            }
        }
        [IgnoreModifyCheck]
        public bool IsAnswerTimeFifteen
        {
            get
            {
                return _isAnswerTimeFifteen;
            }
            set
            {
                _isAnswerTimeFifteen = value;
                if (_isAnswerTimeFifteen)
                {
                    AnswerTime = 15;

                    IsAnswerTimeNoLimit = false;
                    IsAnswerTimeFive = false;
                    IsAnswerTimeTen = false;
                    IsAnswerTimeTwenty = false;
                    IsAnswerTimeForty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeFifteen = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeFifteen");
            }
        }
        [IgnoreModifyCheck]
        public bool IsAnswerTimeTwenty
        {
            get
            {
                return _isAnswerTimeTwenty;
            }
            set
            {
                _isAnswerTimeTwenty = value;
                if (_isAnswerTimeTwenty)
                {
                    AnswerTime = 20;

                    IsAnswerTimeNoLimit = false;
                    IsAnswerTimeFive = false;
                    IsAnswerTimeTen = false;
                    IsAnswerTimeFifteen = false;
                    IsAnswerTimeForty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeTwenty = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeTwenty");
            }
        }
        [IgnoreModifyCheck]
        public bool IsAnswerTimeForty
        {
            get
            {
                return _isAnswerTimeForty;
            }
            set
            {
                _isAnswerTimeForty = value;
                if (_isAnswerTimeForty)
                {
                    AnswerTime = 40;

                    IsAnswerTimeNoLimit = false;
                    IsAnswerTimeFive = false;
                    IsAnswerTimeTen = false;
                    IsAnswerTimeFifteen = false;
                    IsAnswerTimeTwenty = false;
                    IsAnswerTimeCustom = false;
                }
                else
                {
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeForty = true;
                        return;
                    }
                }
                RaisePropertyChanged("IsAnswerTimeForty");
            }
        }
        /// <summary>
        /// Custom never writes AnswerTime itself. The value is typed in the panel opened here and
        /// confirmed by SetAnswerTimeOkCommand.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsAnswerTimeCustom
        {
            get
            {
                return _isAnswerTimeCustom;
            }
            set
            {
                // After Loaded has set IsLoaded, ticking custom opens the panel. While IsLoaded is
                // false, for example when InitSetingInfo passes a non-preset time such as 25 to
                // SetAnswerSelected, the else branch only stores the flag. It opens nothing and
                // clears no other flag.
                if (value == true && IsLoaded)
                {
                    if (IsSetAnswerTimeShow == false)
                    {
                        // The snapshot is taken before _isAnswerTimeCustom changes, so
                        // _oldAnwerTimeStaus records whether custom was already the choice. The
                        // IsSetAnswerTimeShow setter uses it to choose between restoring only the
                        // number and re-selecting a preset.
                        _oldAnwerTimeStaus = _isAnswerTimeCustom;
                        _oldAnswerTime = AnswerTime;
                        _isSetAnswerTimeOk = false;
                        //逻辑要在xaml绑定之前执行
                        IsSetAnswerTimeShow = true;

                        // Custom is set before the other flags are cleared. Otherwise their false
                        // setters would find every flag false and revert.
                        _isAnswerTimeCustom = true;

                        IsAnswerTimeNoLimit = false;
                        IsAnswerTimeFive = false;
                        IsAnswerTimeTen = false;
                        IsAnswerTimeFifteen = false;
                        IsAnswerTimeTwenty = false;
                        IsAnswerTimeForty = false;
                    }
                    else
                    {
                        // The panel is already open, so only the flag is stored and the snapshot
                        // from the first opening is kept.
                        _isAnswerTimeCustom = true;
                    }
                }
                else
                {
                    _isAnswerTimeCustom = value;
                    // Unticking custom while nothing else is chosen keeps custom selected. Once
                    // loaded, it also reopens the panel with a fresh snapshot instead of leaving
                    // the group empty.
                    if (AnswerTimeAllFalse())
                    {
                        _isAnswerTimeCustom = true;
                        if (IsLoaded)
                        {
                            _oldAnwerTimeStaus = _isAnswerTimeCustom;
                            _oldAnswerTime = AnswerTime;
                            _isSetAnswerTimeOk = false;
                            IsSetAnswerTimeShow = true;
                            _isAnswerTimeCustom = true;
                        }
                        return;
                    }
                }

                // Reached with value true on both true paths and with false on a normal untick, so
                // the stored flag always ends equal to value here.
                _isAnswerTimeCustom = value;
                RaisePropertyChanged("IsAnswerTimeCustom");
            }
        }

        /// <summary>
        /// Every write also rebuilds AnswerTimeSetting from the localized minutes format, so the
        /// number and its display text stay in step.
        /// </summary>
        public int AnswerTime
        {
            get
            {
                return _answerTime;
            }
            set
            {
                _answerTime = value;
                AnswerTimeSetting = string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_MinsFormat"),
                                                  _answerTime);
                RaisePropertyChanged("AnswerTime");
            }
        }
        [IgnoreModifyCheck]
        public string AnswerTimeSetting
        {
            get
            {
                return _answerTimeSetting;
            }
            set
            {
                _answerTimeSetting = value;
                RaisePropertyChanged("AnswerTimeSetting");
            }
        }
        /// <summary>
        /// Shows or hides the custom time panel. Closing it without a confirm rolls the choice
        /// back.
        /// </summary>
        [IgnoreModifyCheck]
        public bool IsSetAnswerTimeShow
        {
            get
            {
                return _isSetAnswerTimeShow;
            }
            set
            {
                _isSetAnswerTimeShow = value;
                // Rollback when the panel closes unconfirmed. If custom was already chosen, only
                // AnswerTime is restored. Otherwise the old preset is re-selected. For example,
                // with an old AnswerTime of 10, SetAnswerSelected(10) sets IsAnswerTimeTen, which
                // writes AnswerTime 10 and clears custom.
                if (_isSetAnswerTimeShow == false && _isSetAnswerTimeOk == false)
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
        /// <summary>
        /// True when at least one of the four option switches is shown; computed in
        /// CheckSettingVisiable.
        /// </summary>
        public bool IsOtherSettingShow
        {
            get { return _isOtherSettingShow; }
            set
            {
                _isOtherSettingShow = value;
                RaisePropertyChanged("IsOtherSettingShow");
            }
        }
        /// <summary>
        /// The option values are loaded from the first saved applicable object.
        /// GetSetApplicableObject then writes them to every object it returns.
        /// </summary>
        public bool AllowEval
        {
            get
            {
                return _allowEval;
            }
            set
            {
                _allowEval = value;
                RaisePropertyChanged("AllowEval");
            }
        }
        public bool AllowEvalShow
        {
            get
            {
                return _allowEvalShow;
            }
            set
            {
                _allowEvalShow = value;
                RaisePropertyChanged("AllowEvalShow");
            }
        }
        public bool CanResubmit
        {
            get
            {
                return _canResubmit;
            }
            set
            {
                _canResubmit = value;
                RaisePropertyChanged("CanResubmit");
            }
        }
        /// <summary>
        /// Resubmit and sendback are kept apart. Showing the resubmit option clears AllowSendback,
        /// and AllowSendbackShow does the reverse with CanResubmit. CheckSettingVisiable sets this
        /// property first, after InitSetingInfo has loaded both values, so when both options are
        /// shown both values end false.
        /// </summary>
        public bool CanResubmitShow
        {
            get
            {
                return _canResubmitShow;
            }
            set
            {
                _canResubmitShow = value;
                if (_canResubmitShow && AllowSendback)
                {
                    AllowSendback = false;
                }
                RaisePropertyChanged("CanResubmitShow");
            }
        }
        public bool AllowSendback
        {
            get
            {
                return _allowSendback;
            }
            set
            {
                _allowSendback = value;
                RaisePropertyChanged("AllowSendback");
            }
        }
        /// <summary>
        /// Counterpart of CanResubmitShow: showing this option clears CanResubmit.
        /// </summary>
        public bool AllowSendbackShow
        {
            get
            {
                return _allowSendbackShow;
            }
            set
            {
                _allowSendbackShow = value;
                if (_allowSendbackShow && CanResubmit)
                {
                    CanResubmit = false;
                }
                RaisePropertyChanged("AllowSendbackShow");
            }
        }
        /// <summary>
        /// Stored in each applicable object as GleanWrongQuestion.
        /// </summary>
        public bool AllowColloectWrongQuestion
        {
            get
            {
                return _allowColloectWrongQuestion;
            }
            set
            {
                _allowColloectWrongQuestion = value;
                RaisePropertyChanged("AllowColloectWrongQuestion");
            }
        }
        public bool AllowColloectWrongQuestionShow
        {
            get
            {
                return _allowColloectWrongQuestionShow;
            }
            set
            {
                _allowColloectWrongQuestionShow = value;
                RaisePropertyChanged("AllowColloectWrongQuestionShow");
            }
        }
        /// <summary>
        /// Type of the task being edited, copied in SetTaskInfo for the view.
        /// </summary>
        public TeachTaskType TeachTaskType
        {
            get
            {
                return _teachTaskType;
            }
            set
            {
                _teachTaskType = value;
                RaisePropertyChanged("TeachTaskType");
            }
        }

        /// <summary>
        /// Created lazily. SetTaskInfo replaces it with the task's own Resources collection, not a
        /// copy of it.
        /// </summary>
        public ObservableCollection<TaskFileInfo> TaskFileInfos
        {
            get
            {
                return _taskFileInfos ?? (_taskFileInfos = new ObservableCollection<TaskFileInfo>());
            }
            set
            {
                _taskFileInfos = value;
                RaisePropertyChanged("TaskFileInfos");
            }
        }

        /// <summary>
        /// Holds one entry per saved applicable object, in saved order. Entries with
        /// IsInitApplicableObject false are placeholders that hold only names and counts. They are
        /// swapped for fully built entries at the same index before their groups or students are
        /// used.
        /// </summary>
        public ObservableCollection<TeachTaskClassInfo> TeachTaskClassInfos
        {
            get
            {
                return _teachTaskClassInfos ??
                       (_teachTaskClassInfos = new ObservableCollection<TeachTaskClassInfo>());
            }
            set
            {
                _teachTaskClassInfos = value;
                RaisePropertyChanged("TeachTaskClassInfos");
            }
        }
        /// <summary>
        /// Each command is created on first read and cached in its backing field.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(OkCommand_Execute));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelCommand_Execute));
            }
        }

        public ICommand SetAnswerTimeOkCommand
        {
            get
            {
                return _setAnswerTimeOkCommand ?? (_setAnswerTimeOkCommand = new RelayCommand(SetAnswerTimeOkCommand_Execute));
            }
        }
        public ICommand SetAnswerTimeCommand
        {
            get
            {
                return _setAnswerTimeCommand ?? (_setAnswerTimeCommand = new RelayCommand(SetAnswerTimeCommand_Execute));
            }
        }

        #region 命令方法
        /// <summary>
        ///确定命令方法
        /// </summary>
        private void OkCommand_Execute()
        {
            //教学截止时间强制验证
            if (_taskActivetyTimeInfo != null && !_taskActivetyTimeInfo.IsActiveTimeNoLimit)
            {
                // A limited activity window must be at least as long as the answer time, so a 30
                // minute window with AnswerTime 40 is refused. An end before the start gives a
                // negative span, which is refused even for AnswerTime 0.
                if ((_taskActivetyTimeInfo.ActiveEndTime - _taskActivetyTimeInfo.ActiveStartTime).TotalMinutes < AnswerTime)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_TimeLessAnswerTime"),
                                          LanguageFactory.GetStringByKey(
                                              "GlobalLanguage_Prompt"), ShowModes.OK);
                    return;
                }
            }
            // Builds the objects to send from the current ticks. Placeholder classes come back
            // with NeedCheck false and skip the two student checks below.
            var setApplicableObject = GetSetApplicableObject();
            // An initialized class with no group entries means nothing was ticked: no whole group
            // and no student.
            if (
                setApplicableObject.Any(
                    a =>
                    a.NeedCheck && !a.GroupInfos.Any()))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_Least1StudentInClass"),
                                      LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                      ShowModes.OK);
                return;
            }
            // A sent group without students also blocks. In attachment mode every matching real
            // group is sent with all its students, so any empty real group triggers this.
            if (
                setApplicableObject.Any(
                    a =>
                    a.NeedCheck &&
                    a.GroupInfos.Any(g => !g.StudentInfos.Any())))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TeachTaskPlayer_Least1StudentInClass"),
                                      LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                                      ShowModes.OK);
                return;
            }
            // Attachment-grouped classes, placeholders included, need at least one group with a
            // ticked attachment.
            foreach (var setTeachTaskApplicableObjectInfo in setApplicableObject)
            {
                if (setTeachTaskApplicableObjectInfo.IsResourceGroup)
                {
                    if (setTeachTaskApplicableObjectInfo.GroupInfos.Any(g => g.ResourceInfos.Any()) == false)
                    {
                        MsgBoxService.ShowMsg(
                            LanguageFactory.GetStringByKey("TeachTaskPlayer_SelectAttachmentWhenGroupByAnnex"),
                            LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"),
                            ShowModes.OK);
                        return;
                    }
                }
            }
            // The payload is a two-item list: the applicable objects first, then AnswerTime in
            // minutes.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                       .NotifyColleagues(TeachTaskMsg.MSG_APPLICABLEOBJECTSET, new List<object>() { setApplicableObject, AnswerTime });

            // The window is closed only after the message is sent, and only when an owner window
            // is available.
            if (OwnWindowService != null)
            {
                var window = OwnWindowService.GetOwnWindow();
                if (window != null)
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// 取消命令方法
        /// </summary>
        private void CancelCommand_Execute()
        {
            // Cancel sends the same message with null so listeners can tell it apart from a
            // confirm. Nothing is validated or collected.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                     .NotifyColleagues(TeachTaskMsg.MSG_APPLICABLEOBJECTSET, null);

            if (OwnWindowService != null)
            {
                var window = OwnWindowService.GetOwnWindow();
                if (window != null)
                {
                    window.Close();
                }
            }
        }
        /// <summary>
        /// 设置答题时限确认命令方法
        /// </summary>
        private void SetAnswerTimeOkCommand_Execute()
        {
            // An AnswerTime of 0 typed in the panel becomes the no-limit choice, which clears
            // custom. In both branches _isSetAnswerTimeOk is set before the panel is hidden,
            // because hiding with the flag still false would roll the time back.
            if (AnswerTime == 0)
            {
                IsAnswerTimeNoLimit = true;
                _isSetAnswerTimeOk = true;
                IsSetAnswerTimeShow = false;
            }
            else
            {
                _isSetAnswerTimeOk = true;
                IsSetAnswerTimeShow = false;
            }
        }
        
        /// <summary>
        /// 设置答题时限命令方法
        /// </summary>
        private void SetAnswerTimeCommand_Execute()
        {
            // Reopens the panel for editing without changing which option is ticked. It is ignored
            // while the panel is already open, so the first snapshot survives.
            if (IsSetAnswerTimeShow == false)
            {
                _oldAnwerTimeStaus = _isAnswerTimeCustom;
                _oldAnswerTime = AnswerTime;
                _isSetAnswerTimeOk = false;
                IsSetAnswerTimeShow = true;
            }
        }
        #endregion

        #region 内部处理

        /// <summary>
        /// 判断答题时限是否都为false
        /// </summary>
        /// <returns></returns>
        private bool AnswerTimeAllFalse()
        {
            // Guard used by every answer-time setter; true only when none of the seven flags is
            // set.
            return !IsAnswerTimeNoLimit && !IsAnswerTimeFive && !IsAnswerTimeTen && !IsAnswerTimeTwenty && !IsAnswerTimeFifteen
                && !IsAnswerTimeTwenty && !IsAnswerTimeForty && !IsAnswerTimeCustom;
        }
        /// <summary>
        /// 根据答题时限设置默认的时限选项
        /// </summary>
        /// <param name="answerTime"></param>
        private void SetAnswerSelected(int answerTime)
        {
            // Maps a minute count to its option. 0 is no limit, and 5, 10, 15, 20 and 40 are
            // presets. Any other number, for example 25 or 30, selects custom.
            switch (answerTime)
            {
                case 0:
                    IsAnswerTimeNoLimit = true;
                    break;
                case 5:
                    IsAnswerTimeFive = true;
                    break;
                case 10:
                    IsAnswerTimeTen = true;
                    break;
                case 15:
                    IsAnswerTimeFifteen = true;
                    break;
                case 20:
                    IsAnswerTimeTwenty = true;
                    break;
                case 40:
                    IsAnswerTimeForty = true;
                    break;
                default:
                    IsAnswerTimeCustom = true;
                    break;
            }
        }
        /// <summary>
        /// 初始化答题时限容自定义时限
        /// </summary>
        private void InitSetingInfo()
        {
            // Loads the answer time and options from the stored task. SetTaskInfo runs it before
            // CheckSettingVisiable.
            if (_currentTeachChildTaskInfo == null)
            {
                return;
            }

            if (SystemConfigUtils.IsSupportAnswerTime(_currentTeachChildTaskInfo.TeachTaskType))
            {
                // AnswerTime is written before SetAnswerSelected so that a custom value keeps its
                // number; presets rewrite the same number. The stored no-limit flag is applied
                // last. True forces AnswerTime to 0. False cannot leave nothing ticked, so a
                // stored time of 0 with the flag false still ends as no limit.
                AnswerTime = _currentTeachChildTaskInfo.AnswerTime;
                SetAnswerSelected(AnswerTime);
                IsAnswerTimeNoLimit = _currentTeachChildTaskInfo.IsAnswerTimeNoLimit;
            }
            else
            {
                // Task types without an answer time are always treated as no limit, with 0.
                AnswerTime = 0;
                IsAnswerTimeNoLimit = true;
            }
            // Only the first saved object supplies the four option values. GetSetApplicableObject
            // later writes the same values to every object it returns.
            if (_currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.Any())
            {
                AllowEval = _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0].IsAllowEval;
                CanResubmit = _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0].CanResubmit;
                AllowSendback =  _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0].AutoSendBack;
                AllowColloectWrongQuestion =
                    _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos[0].GleanWrongQuestion;
            }
        }

        /// <summary>
        /// 检查任务配置选项是否显示
        /// </summary>
        private void CheckSettingVisiable()
        {
            // The visibility of each option comes from SystemConfigUtils, based on the task type.
            if (_currentTeachChildTaskInfo == null)
            {
                return;
            }
            IsCanSetAnswerTime = SystemConfigUtils.IsSupportAnswerTime(_currentTeachChildTaskInfo.TeachTaskType);

            AllowEvalShow = SystemConfigUtils.GetIsAllowEval(_currentTeachChildTaskInfo.TeachTaskType);
            CanResubmitShow = SystemConfigUtils.GetCanResubmit(_currentTeachChildTaskInfo.TeachTaskType);

            AllowSendbackShow = SystemConfigUtils.GetAllowSendBack(
                _currentTeachChildTaskInfo.TeachTaskType);
            AllowColloectWrongQuestionShow = SystemConfigUtils.IsSupportGleanWrongQuestion(
                _currentTeachChildTaskInfo.TeachTaskType);
            // The whole options area is hidden when none of the four switches applies.
            if (AllowEvalShow || CanResubmitShow || AllowSendbackShow || AllowColloectWrongQuestionShow)
            {
                IsOtherSettingShow = true;
            }
            else
            {
                IsOtherSettingShow = false;
            }

        }
        /// <summary>
        /// Builds the rows of one resource group: a leading row with IsSlectedFlag true that stands
        /// for the whole group, then one copy of each task resource. Each copy carries content
        /// fields plus class id, group id and group type, so SetResourceSelected can find the
        /// owning group from a row alone. InitResourceGroupList passes group type "1" for the
        /// attachment listing, "2" for the select-all group and "3" for real groups.
        /// </summary>
        private ObservableCollection<TaskFileInfo> CreateResource(string classId, string groupId, string groupType)
        {
            ObservableCollection<TaskFileInfo> resources = new ObservableCollection<TaskFileInfo>();

            // This is the group-level row. Callers tick it only when every row without the flag is
            // ticked, and ticking it ticks the whole group.
            TaskFileInfo allSelected = new TaskFileInfo();
            allSelected.ResourceGroupClassId = classId;
            allSelected.ResourceGroupId = groupId;
            allSelected.ContentName = LanguageFactory.GetStringByKey("GlobalLanguage_SelectAll");
            allSelected.RerourceGroupType = groupType;
            allSelected.IsSlectedFlag = true;

            resources.Add(allSelected);

            // Copies are made per group, so each group's tick state is independent of
            // TaskFileInfos and of the other groups.
            foreach (TaskFileInfo resource in _currentTeachChildTaskInfo.Resources)
            {
                TaskFileInfo c = new TaskFileInfo();
                c.ResourceGroupClassId = classId;
                c.ContentId = resource.ContentId;
                c.ContentName = resource.ContentName;
                c.ContentType = resource.ContentType;
                c.EncryptStates = resource.EncryptStates;
                c.ContentKey = resource.ContentKey;
                c.Format = resource.Format;
                c.SubContentType = resource.SubContentType;
                c.FileUrl = resource.FileUrl;
                c.ResourceGroupId = groupId;
                c.RerourceGroupType = groupType;

                resources.Add(c);
            }
            return resources;
        }

        /// <summary>
        /// Fetches the class. Only for an attachment task on a grouped class with at least one
        /// resource does it append the attachment-mode groups: the "-1" listing, the select-all
        /// group, then one group per real class group. Otherwise the class is returned unchanged.
        /// Null means the service returned no class.
        /// </summary>
        private TeachTaskClassInfo InitResourceGroupList(string classId)
        {
            TeachTaskClassInfo teachClass = ClassStudentService.GetInstance().GetTeachClassInfo(classId, true);
            if (teachClass == null)
            {
                return null;
            }
            if (teachClass.IsGroup == false)
            {
                return teachClass;
            }
            if (_currentTeachChildTaskInfo.TeachTaskType != TeachTaskType.AnnexTask)
            {
                return teachClass;
            }
            if (_currentTeachChildTaskInfo.Resources.Any() == false)
            {
                return teachClass;
            }

            TeachTaskResourceGroupInfo resourceGroupInfo = new TeachTaskResourceGroupInfo();
            resourceGroupInfo.GroupId = "-1";
            resourceGroupInfo.GroupName = LanguageFactory.GetStringByKey("GlobalLanguage_Attachment");

            resourceGroupInfo.IsSelectedAllGroup = false;
            // Only this listing group has IsResourceGroup true. The selection loops skip it, and
            // SetResourceSelected ignores its type "1" rows. On the class, the flag with the same
            // name means something else: that the class is grouped by attachment.
            resourceGroupInfo.IsResourceGroup = true;
            resourceGroupInfo.Resources = CreateResource(teachClass.ClassId, "-1", "1");

            teachClass.TeachTaskResourceGroupInfos.Add(resourceGroupInfo);

            TeachTaskResourceGroupInfo selectedAllResourceGroupInfo = new TeachTaskResourceGroupInfo();
            selectedAllResourceGroupInfo.GroupId = SelectedAllGroupName;
            selectedAllResourceGroupInfo.GroupName = LanguageFactory.GetStringByKey("GlobalLanguage_SelectAll");
            selectedAllResourceGroupInfo.IsResourceGroup = false;
            selectedAllResourceGroupInfo.IsSelectedAllGroup = true;
            selectedAllResourceGroupInfo.Resources = CreateResource(teachClass.ClassId, SelectedAllGroupName, "2");

            teachClass.TeachTaskResourceGroupInfos.Add(selectedAllResourceGroupInfo);

            foreach (TeachTaskGroupInfo groupInfo in teachClass.GroupInfos)
            {
                // Real groups reuse the class group ids. GetSetApplicableObject relies on this to
                // pair each one with its students.
                TeachTaskResourceGroupInfo sourceGroupInfo = new TeachTaskResourceGroupInfo();
                sourceGroupInfo.GroupId = groupInfo.GroupId;
                sourceGroupInfo.GroupName = groupInfo.GroupName;
                sourceGroupInfo.IsSelectedAllGroup = false;
                sourceGroupInfo.IsResourceGroup = false;
                sourceGroupInfo.Resources = CreateResource(teachClass.ClassId, groupInfo.GroupId, "3");
                teachClass.TeachTaskResourceGroupInfos.Add(sourceGroupInfo);
            }
            return teachClass;
        }
        /// <summary>
        /// Decides a student's tick from a saved object. An empty id is never ticked, a saved
        /// object with no groups ticks everyone, and otherwise the id must appear in one of the
        /// saved groups.
        /// </summary>
        private bool CheckStudentIsSelected(TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo, string studentId)
        {
            if (string.IsNullOrEmpty(studentId))
            {
                return false;
            }
            if (CollectionUtils.IsEmpty(teachTaskApplicableObjectInfo.GroupInfos))
            {
                return true;
            }
            foreach (var teachTaskApplicableGroupInfo in teachTaskApplicableObjectInfo.GroupInfos)
            {
                if (teachTaskApplicableGroupInfo.StudentInfos.Any(s => s.StudentId == studentId))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Turns one saved applicable object into a fully built class entry. It restores ticks,
        /// IsSelectedAll and SelectedNumber according to the mode: attachment groups, personal
        /// students, or whole groups. Returns null when the class cannot be fetched.
        /// </summary>
        private TeachTaskClassInfo InitTeachTaskApplicableObjectInfo(TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo)
        {
            TeachTaskClassInfo teachClass = InitResourceGroupList(teachTaskApplicableObjectInfo.ClassId);
            if (teachClass == null)
            {
                return null;
            }
            teachClass.IsPersonalTask = _isPersonalTask;
            teachClass.IsResourceGroup = teachTaskApplicableObjectInfo.IsResourceGroup;
            // The saved SelectedNumber is copied, but every branch below recomputes it;
            // StudentNumber stays as saved.
            teachClass.SelectedNumber = teachTaskApplicableObjectInfo.SelectedNumber;
            teachClass.StudentNumber = teachTaskApplicableObjectInfo.StudentNumber;
            if (teachClass.IsResourceGroup)
            {
                // Each saved group ticks the rows of its matching real group whose ContentId it
                // lists. Rows in groups that were not saved keep their initial state.
                foreach (TeachTaskApplicableGroupInfo teachTaskApplicableGroupInfo in teachTaskApplicableObjectInfo.GroupInfos)
                {
                    TeachTaskResourceGroupInfo teachTaskResourceGroupInfoTemp =
                        teachClass.TeachTaskResourceGroupInfos.FirstOrDefault(
                            g =>
                            string.IsNullOrEmpty(g.GroupId) == false &&
                            g.GroupId == teachTaskApplicableGroupInfo.GroupId);

                    if (teachTaskResourceGroupInfoTemp != null)
                    {
                        foreach (TaskFileInfo taskFileInfo in teachTaskResourceGroupInfoTemp.Resources)
                        {
                            taskFileInfo.IsSelected =
                                teachTaskApplicableGroupInfo.ResourceInfos.Any(
                                r => string.IsNullOrEmpty(r.ContentId) == false && r.ContentId == taskFileInfo.ContentId);
                        }

                        // The group flag row is ticked when no other row in the group is unticked.
                        // For example, with attachments X and Y and only X saved, the flag stays
                        // unticked.
                        TaskFileInfo taskFileInfo1 = teachTaskResourceGroupInfoTemp.Resources.FirstOrDefault(f => f.IsSlectedFlag);
                        if (taskFileInfo1 != null)
                        {
                            taskFileInfo1.IsSelected =
                                teachTaskResourceGroupInfoTemp.Resources.Where(t => t.IsSlectedFlag == false && t.IsSelected == false).ToList()
                                    .Count == 0;
                        }
                    }
                }
                // The select-all group is rebuilt from the real groups, using the same
                // per-ContentId rule as SetResourceSelected.
                TeachTaskResourceGroupInfo selectedAllResource = teachClass.TeachTaskResourceGroupInfos.FirstOrDefault(
                    g => string.IsNullOrEmpty(g.GroupId) == false && g.GroupId == SelectedAllGroupName);
                if (selectedAllResource != null)
                {
                    // isAllSelected starts true, so the leading flag row is ticked provisionally;
                    // every later row overwrites it, and the flag row is recomputed below. A
                    // select-all row is ticked only when no real group has the same attachment
                    // unticked. If group A saved X while group B saved X and Y, the select-all X
                    // row is ticked and Y is not.
                    bool isAllSelected = true;
                    foreach (TaskFileInfo taskFileInfo in selectedAllResource.Resources)
                    {
                        if (taskFileInfo.IsSlectedFlag == false)
                        {
                            bool isExistUnselectSource = false;
                            foreach (TeachTaskResourceGroupInfo teachTaskResourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                            {
                                if (teachTaskResourceGroupInfo.IsResourceGroup == false && teachTaskResourceGroupInfo.IsSelectedAllGroup == false)
                                {
                                    if (teachTaskResourceGroupInfo.Resources.Any(r => r.ContentId == taskFileInfo.ContentId && r.IsSelected == false))
                                    {
                                        isExistUnselectSource = true;
                                        break;
                                    }
                                }
                            }
                            isAllSelected = !isExistUnselectSource;
                        }

                        taskFileInfo.IsSelected = isAllSelected;
                    }

                    TaskFileInfo taskFileInfo1 = selectedAllResource.Resources.FirstOrDefault(f => f.IsSlectedFlag);
                    if (taskFileInfo1 != null)
                    {
                        taskFileInfo1.IsSelected =
                            selectedAllResource.Resources.Where(t => t.IsSlectedFlag == false && t.IsSelected == false).ToList().Count == 0;
                    }
                }

                // Attachment mode counts groups, not students: a real group counts when any of its
                // rows is ticked.
                teachClass.SelectedNumber = 0;
                foreach (TeachTaskResourceGroupInfo resourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                {
                    if (resourceGroupInfo.IsResourceGroup == false && resourceGroupInfo.IsSelectedAllGroup == false)
                    {
                        if (resourceGroupInfo.Resources.Any(f => f.IsSelected))
                        {
                            teachClass.SelectedNumber++;
                        }
                    }
                }
            }
            else if (_isPersonalTask)
            {
                // Personal grouped classes count ticked students across all groups. An empty group
                // counts as fully selected, because All returns true when there are no students.
                if (teachClass.IsGroup)
                {
                    teachClass.SelectedNumber = 0;
                    foreach (TeachTaskGroupInfo teachTaskGroupInfo in teachClass.GroupInfos)
                    {
                        foreach (TeachTaskStudentInfo studentInfo in teachTaskGroupInfo.StudentInfos)
                        {
                            studentInfo.IsSelected = CheckStudentIsSelected(teachTaskApplicableObjectInfo, studentInfo.StudentId);
                        }
                        teachTaskGroupInfo.IsSelectedAll =
                            teachTaskGroupInfo.StudentInfos.All(s => s.IsSelected);

                        int selectedNumber = teachTaskGroupInfo.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                        teachClass.SelectedNumber += selectedNumber;
                    }
                    teachClass.IsSelectedAll = teachClass.GroupInfos.All(g => g.IsSelectedAll);
                }
                else
                {
                    foreach (TeachTaskStudentInfo studentInfo in teachClass.StudentInfos)
                    {
                        studentInfo.IsSelected = CheckStudentIsSelected(teachTaskApplicableObjectInfo, studentInfo.StudentId);
                    }
                    teachClass.IsSelectedAll =
                        teachClass.StudentInfos.All(s => s.IsSelected);
                    teachClass.SelectedNumber = teachClass.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                }
            }
            else
            {
                // In whole-group mode, a group is ticked when the saved object lists its id, and
                // SelectedNumber counts groups.
                foreach (TeachTaskGroupInfo teachTaskGroupInfo in teachClass.GroupInfos)
                {
                    teachTaskGroupInfo.IsSelected = teachTaskApplicableObjectInfo.GroupInfos.Any(g => g != null && g.GroupId == teachTaskGroupInfo.GroupId);
                }
                teachClass.IsSelectedAll = teachClass.GroupInfos.All(g => g.IsSelected);
                teachClass.SelectedNumber = teachClass.GroupInfos.Where(g => g.IsSelected).ToList().Count;
            }
            // Marking the entry as initialized stops ExpanderClass and SetClassSelected from
            // rebuilding it again.
            teachClass.IsExpend = true;
            teachClass.IsInitApplicableObject = true;
            return teachClass;
        }

        /// <summary>
        /// Builds what OkCommand sends. Placeholders reuse their saved object with the current
        /// option values and NeedCheck false, and a placeholder without a saved object is skipped.
        /// Initialized classes get a new object rebuilt from the ticks, with NeedCheck true.
        /// </summary>
        private List<TeachTaskApplicableObjectInfo> GetSetApplicableObject()
        {
            var setApplicableObject = new List<TeachTaskApplicableObjectInfo>();

            foreach (TeachTaskClassInfo teachTaskClassInfo in TeachTaskClassInfos)
            {
                if (teachTaskClassInfo.IsInitApplicableObject == false)
                {
                    TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo =
                        _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.FirstOrDefault(
                            a => a.ClassId == teachTaskClassInfo.ClassId);
                    if (teachTaskApplicableObjectInfo != null)
                    {
                        teachTaskApplicableObjectInfo.IsAllowEval = AllowEval;
                        teachTaskApplicableObjectInfo.CanResubmit = CanResubmit;
                        teachTaskApplicableObjectInfo.GleanWrongQuestion = AllowColloectWrongQuestion;
                        teachTaskApplicableObjectInfo.AutoSendBack = AllowSendback;
                        teachTaskApplicableObjectInfo.NeedCheck = false;
                        setApplicableObject.Add(teachTaskApplicableObjectInfo);
                    }
                }
                else
                {
                    TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfoTemp =
                        new TeachTaskApplicableObjectInfo();
                    teachTaskApplicableObjectInfoTemp.ClassId = teachTaskClassInfo.ClassId;
                    teachTaskApplicableObjectInfoTemp.ClassName = teachTaskClassInfo.ClassName;
                    teachTaskApplicableObjectInfoTemp.IsResourceGroup = teachTaskClassInfo.IsResourceGroup;
                    teachTaskApplicableObjectInfoTemp.IsAllowEval = AllowEval;
                    teachTaskApplicableObjectInfoTemp.CanResubmit = CanResubmit;
                    teachTaskApplicableObjectInfoTemp.GleanWrongQuestion = AllowColloectWrongQuestion;
                    teachTaskApplicableObjectInfoTemp.AutoSendBack = AllowSendback;
                    teachTaskApplicableObjectInfoTemp.StudentNumber = teachTaskClassInfo.StudentNumber;
                    int studentCount = 0;

                    // In attachment mode, every resource group that matches a real class group by
                    // id is sent. It carries all that group's students plus the ids and types of
                    // its ticked non-flag rows. The listing and select-all groups are dropped
                    // unless a class group shares their id.
                    if (teachTaskApplicableObjectInfoTemp.IsResourceGroup)
                    {

                        teachTaskApplicableObjectInfoTemp.IsGroup = true;

                        foreach (var teachTaskResourceGroupInfo in teachTaskClassInfo.TeachTaskResourceGroupInfos)
                        {
                            TeachTaskApplicableGroupInfo groupTemp = new TeachTaskApplicableGroupInfo();
                            groupTemp.GroupId = teachTaskResourceGroupInfo.GroupId;

                            var teachTaskGroupInfo =
                                teachTaskClassInfo.GroupInfos.FirstOrDefault(
                                    g =>
                                    string.IsNullOrEmpty(teachTaskResourceGroupInfo.GroupId) == false &&
                                    g.GroupId == teachTaskResourceGroupInfo.GroupId);

                            if (teachTaskGroupInfo != null)
                            {
                                foreach (var studentInfo in teachTaskGroupInfo.StudentInfos)
                                {
                                    groupTemp.StudentInfos.Add(new TeachTaskApplicableStudentInfo()
                                                               {
                                                                   StudentId = studentInfo.StudentId
                                                               });
                                }
                                foreach (var taskFileInfo in teachTaskResourceGroupInfo.Resources)
                                {
                                    if (taskFileInfo.IsSlectedFlag == false)
                                    {
                                        if (taskFileInfo.IsSelected)
                                        {
                                            groupTemp.ResourceInfos.Add(new TeachTaskApplicableResourceInfo()
                                                                            {
                                                                                ContentId = taskFileInfo.ContentId,
                                                                                ContentType = taskFileInfo.ContentType
                                                                            });
                                        }
                                    }
                                }
                                teachTaskApplicableObjectInfoTemp.GroupInfos.Add(groupTemp);
                            }
                        }
                    }
                    else
                    {
                        // Personal mode sends only ticked students. Groups with no ticked student
                        // are left out, and studentCount sums what is sent.
                        if (_isPersonalTask)
                        {
                            if (teachTaskClassInfo.IsGroup)
                            {
                                teachTaskApplicableObjectInfoTemp.IsGroup = true;
                                foreach (var groupInfo in teachTaskClassInfo.GroupInfos)
                                {
                                    TeachTaskApplicableGroupInfo teachTaskApplicableGroupInfo =
                                        new TeachTaskApplicableGroupInfo();
                                    teachTaskApplicableGroupInfo.GroupId = groupInfo.GroupId;

                                    foreach (var studentInfo in groupInfo.StudentInfos)
                                    {
                                        if (studentInfo.IsSelected)
                                        {
                                            teachTaskApplicableGroupInfo.StudentInfos.Add(new TeachTaskApplicableStudentInfo()
                                                                                              {
                                                                                                  StudentId =
                                                                                                      studentInfo.StudentId
                                                                                              });
                                        }
                                    }
                                    if (teachTaskApplicableGroupInfo.StudentInfos.Any())
                                    {
                                        studentCount += teachTaskApplicableGroupInfo.StudentInfos.Count;
                                        teachTaskApplicableObjectInfoTemp.GroupInfos.Add(
                                            teachTaskApplicableGroupInfo);
                                    }
                                }
                            }
                            else
                            {
                                // Ungrouped classes send a single group with no GroupId set,
                                // holding the ticked students.
                                teachTaskApplicableObjectInfoTemp.IsGroup = false;
                                TeachTaskApplicableGroupInfo teachTaskApplicableGroupInfo =
                                    new TeachTaskApplicableGroupInfo();
                                foreach (var studentInfo in teachTaskClassInfo.StudentInfos)
                                {
                                    if (studentInfo.IsSelected)
                                    {
                                        teachTaskApplicableGroupInfo.StudentInfos.Add(new TeachTaskApplicableStudentInfo()
                                                                                          {
                                                                                              StudentId =
                                                                                                  studentInfo.StudentId
                                                                                          });
                                    }
                                }
                                if (teachTaskApplicableGroupInfo.StudentInfos.Any())
                                {
                                    studentCount += teachTaskApplicableGroupInfo.StudentInfos.Count;
                                    teachTaskApplicableObjectInfoTemp.GroupInfos.Add(teachTaskApplicableGroupInfo);
                                }
                            }
                        }
                        else
                        {
                            // Whole-group mode sends each ticked group with all its students.
                            // studentCount is never added to on this path, so SelectedNumber below
                            // comes out 0 here.
                            teachTaskApplicableObjectInfoTemp.IsGroup = true;
                            foreach (var teachTaskGroupInfo in teachTaskClassInfo.GroupInfos)
                            {
                                if (teachTaskGroupInfo.IsSelected)
                                {
                                    TeachTaskApplicableGroupInfo teachTaskApplicableGroupInfo =
                                        new TeachTaskApplicableGroupInfo();
                                    teachTaskApplicableGroupInfo.GroupId = teachTaskGroupInfo.GroupId;
                                    foreach (var studentInfo in teachTaskGroupInfo.StudentInfos)
                                    {
                                        teachTaskApplicableGroupInfo.StudentInfos.Add(new TeachTaskApplicableStudentInfo()
                                                                                          {
                                                                                              StudentId =
                                                                                                  studentInfo.StudentId
                                                                                          });
                                    }
                                    teachTaskApplicableObjectInfoTemp.GroupInfos.Add(teachTaskApplicableGroupInfo);
                                }
                            }
                        }
                    }
                    // Attachment mode reports the number of groups sent; the other modes report
                    // the students counted above.
                    teachTaskApplicableObjectInfoTemp.SelectedNumber = teachTaskApplicableObjectInfoTemp.IsResourceGroup ? teachTaskApplicableObjectInfoTemp.GroupInfos.Count : studentCount;
                    teachTaskApplicableObjectInfoTemp.NeedCheck = true;
                    setApplicableObject.Add(teachTaskApplicableObjectInfoTemp);
                }
            }
            return setApplicableObject;
        }

        /// <summary>
        /// Handles the class-level tick. A placeholder is first rebuilt from its saved object and
        /// swapped in at the same index, so the lookup is repeated to get the new entry.
        /// </summary>
        public void SetClassSelected(string classId, bool isSelectedAll)
        {
            if (String.IsNullOrEmpty(classId))
            {
                return;
            }
            TeachTaskClassInfo teachClass = TeachTaskClassInfos.FirstOrDefault(c => c.ClassId == classId);

            if (teachClass == null)
            {
                return;
            }

            //先进行初始化申请对象
            if (teachClass.IsInitApplicableObject == false)
            {
                TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo =
                    _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.FirstOrDefault(
                        a => a.ClassId == teachClass.ClassId);

                if (teachTaskApplicableObjectInfo != null)
                {
                    TeachTaskClassInfo tempTeachTaskClassInfo = InitTeachTaskApplicableObjectInfo(teachTaskApplicableObjectInfo);
                    // Replacing the item rather than changing it raises the collection's change
                    // notifications, so the bound list shows the rebuilt entry.
                    int i = TeachTaskClassInfos.IndexOf(teachClass);
                    TeachTaskClassInfos.RemoveAt(i);
                    TeachTaskClassInfos.Insert(i, tempTeachTaskClassInfo);
                }
            }
            TeachTaskClassInfo selectTeachClass = TeachTaskClassInfos.FirstOrDefault(c => c.ClassId == classId);

            if (selectTeachClass == null)
            {
                return;
            }

            // In attachment mode every row of the select-all and real groups is ticked, whatever
            // isSelectedAll is; the listing group is skipped.
            if (selectTeachClass.IsResourceGroup)
            {
                foreach (TeachTaskResourceGroupInfo teachTaskResourceGroupInfo in selectTeachClass.TeachTaskResourceGroupInfos)
                {
                    if (teachTaskResourceGroupInfo.IsResourceGroup == false)
                    {
                        foreach (var resource in teachTaskResourceGroupInfo.Resources)
                        {
                            resource.IsSelected = true;
                        }
                    }
                }
            }
            else if (_isPersonalTask)
            {
                // Personal mode ticks or unticks every student, and in grouped classes each group
                // as well.
                if (selectTeachClass.IsGroup)
                {
                    foreach (TeachTaskGroupInfo teachTaskGroupInfo in selectTeachClass.GroupInfos)
                    {
                        teachTaskGroupInfo.IsSelected = isSelectedAll;
                        teachTaskGroupInfo.IsSelectedAll = isSelectedAll;
                        foreach (var student in teachTaskGroupInfo.StudentInfos)
                        {
                            student.IsSelected = isSelectedAll;
                        }
                    }
                }
                else
                {
                    foreach (TeachTaskStudentInfo studentInfo in selectTeachClass.StudentInfos)
                    {
                        studentInfo.IsSelected = isSelectedAll;
                    }
                }
            }
            else
            {
                // Whole-group mode changes only the group ticks.
                foreach (TeachTaskGroupInfo teachTaskGroupInfo in selectTeachClass.GroupInfos)
                {
                    teachTaskGroupInfo.IsSelected = isSelectedAll;
                    teachTaskGroupInfo.IsSelectedAll = isSelectedAll;
                }
            }
            // Counts and IsSelectedAll are refreshed after the ticks change.
            CheckSelectedInfo(classId);
        }

        /// <summary>
        /// Handles a group-level tick on a class entry that is already built: the group and all its
        /// students take the new value, then the counts are refreshed.
        /// </summary>
        public void SetGroupSelected(string classId, string groupId, bool isSelectedAll)
        {
            if (String.IsNullOrEmpty(classId))
            {
                return;
            }
            TeachTaskClassInfo teachClass = TeachTaskClassInfos.FirstOrDefault(c => c.ClassId == classId);

            if (teachClass == null)
            {
                return;
            }
            // Classes grouped by attachment have no group ticks. Their selection goes through
            // SetResourceSelected.
            if (teachClass.IsResourceGroup)
            {
                return;
            }

            TeachTaskGroupInfo teachTaskGroupInfo = teachClass.GroupInfos.FirstOrDefault(g => g.GroupId == groupId);
            if (teachTaskGroupInfo == null)
            {
                return;
            }
            teachTaskGroupInfo.IsSelected = isSelectedAll;
            teachTaskGroupInfo.IsSelectedAll = isSelectedAll;
            foreach (TeachTaskStudentInfo studentInfo in teachTaskGroupInfo.StudentInfos)
            {
                studentInfo.IsSelected = isSelectedAll;
            }
            CheckSelectedInfo(classId);
        }

        /// <summary>
        /// Recomputes SelectedNumber, and outside attachment mode IsSelectedAll, from the current
        /// ticks without changing any tick. For example, a personal grouped class with groups of 3
        /// and 2 students, where 3 and 1 are ticked, gives SelectedNumber 4 and IsSelectedAll
        /// false.
        /// </summary>
        public void CheckSelectedInfo(string classId)
        {
            if (String.IsNullOrEmpty(classId))
            {
                return;
            }
            TeachTaskClassInfo teachClass = TeachTaskClassInfos.FirstOrDefault(c => c.ClassId == classId);

            if (teachClass == null)
            {
                return;
            }
            // Attachment mode counts real groups that have any ticked row, and leaves
            // IsSelectedAll as it was.
            if (teachClass.IsResourceGroup)
            {
                teachClass.SelectedNumber = 0;

                foreach (TeachTaskResourceGroupInfo resourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                {
                    if (resourceGroupInfo.IsResourceGroup == false && resourceGroupInfo.IsSelectedAllGroup == false)
                    {
                        if (resourceGroupInfo.Resources.Any(f => f.IsSelected))
                        {
                            teachClass.SelectedNumber++;
                        }
                    }
                }
            }
            else
            {
                if (_isPersonalTask)
                {
                    if (teachClass.IsGroup)
                    {
                        teachClass.SelectedNumber = 0;

                        foreach (TeachTaskGroupInfo teachTaskGroupInfo in teachClass.GroupInfos)
                        {
                            teachTaskGroupInfo.IsSelectedAll =
                                teachTaskGroupInfo.StudentInfos.All(s => s.IsSelected);

                            int selectedNumber = teachTaskGroupInfo.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                            teachClass.SelectedNumber += selectedNumber;
                        }
                        teachClass.IsSelectedAll = teachClass.GroupInfos.All(g => g.IsSelectedAll);
                    }
                    else
                    {
                        teachClass.IsSelectedAll = teachClass.StudentInfos.All(s => s.IsSelected);
                        teachClass.SelectedNumber = teachClass.StudentInfos.Where(s => s.IsSelected).ToList().Count;
                    }
                }
                else
                {
                    // Whole-group counts are in groups; personal counts are in students.
                    teachClass.IsSelectedAll = teachClass.GroupInfos.All(g => g.IsSelected);
                    teachClass.SelectedNumber = teachClass.GroupInfos.Where(g => g.IsSelected).ToList().Count;
                }
            }
        }

        /// <summary>
        /// Called after a row's IsSelected has already changed; it spreads that value through the
        /// class's attachment groups. Rows of the listing group, type "1", are ignored.
        /// </summary>
        public void SetResourceSelected(TaskFileInfo fileInfo)
        {
            if (fileInfo == null)
            {
                return;
            }
            if (fileInfo.RerourceGroupType == "1")
            {
                return;
            }
            var teachClass =
                TeachTaskClassInfos.FirstOrDefault(c => c.ClassId == fileInfo.ResourceGroupClassId);

            if (teachClass == null)
            {
                return;
            }

            var resourceGroupInfo =
                teachClass.TeachTaskResourceGroupInfos.FirstOrDefault(
                    g => string.IsNullOrEmpty(g.GroupId) == false && g.GroupId == fileInfo.ResourceGroupId);

            if (resourceGroupInfo == null)
            {
                return;
            }

            if (resourceGroupInfo.IsSelectedAllGroup)
            {
                // The select-all group's flag row ticks or unticks every row of every non-listing
                // group, flag rows included.
                if (fileInfo.IsSlectedFlag)
                {
                    foreach (TeachTaskResourceGroupInfo teachTaskResourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                    {
                        if (teachTaskResourceGroupInfo.IsResourceGroup == false)
                        {
                            foreach (var resource in teachTaskResourceGroupInfo.Resources)
                            {
                                resource.IsSelected = fileInfo.IsSelected;
                            }
                        }
                    }
                }
                else
                {
                    // A select-all attachment row copies its state to the row with the same
                    // ContentId in each real group, then recomputes each group's flag row. The
                    // select-all flag is ticked only if every real group's flag ended ticked. The
                    // other select-all attachment rows are not recomputed here.
                    bool actionSourceSelected = true;
                    foreach (TeachTaskResourceGroupInfo teachTaskResourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                    {
                        if (teachTaskResourceGroupInfo.IsResourceGroup == false && teachTaskResourceGroupInfo.IsSelectedAllGroup == false)
                        {
                            TaskFileInfo taskFileInfo =
                                     teachTaskResourceGroupInfo.Resources.FirstOrDefault(
                                         r =>
                                         string.IsNullOrEmpty(r.ContentId) == false &&
                                         r.ContentId == fileInfo.ContentId);
                            if (taskFileInfo != null)
                            {
                                taskFileInfo.IsSelected = fileInfo.IsSelected;
                            }

                            TaskFileInfo taskFileInfoAll =
                                 teachTaskResourceGroupInfo.Resources.FirstOrDefault(
                                     f => f.IsSlectedFlag);
                            if (taskFileInfoAll != null)
                            {
                                taskFileInfoAll.IsSelected =
                                    teachTaskResourceGroupInfo.Resources.Where(t => t.IsSlectedFlag == false && t.IsSelected == false).ToList().Count == 0;
                                if (taskFileInfoAll.IsSelected == false)
                                {
                                    actionSourceSelected = false;
                                }
                            }

                        }
                    }
                    TaskFileInfo taskFileInfo1 = resourceGroupInfo.Resources.FirstOrDefault(f => f.IsSlectedFlag);
                    if (taskFileInfo1 != null)
                    {
                        taskFileInfo1.IsSelected = actionSourceSelected;
                    }
                }
            }
            else
            {
                // Inside a real group, the flag row sets every row of that group; any other row
                // only refreshes the group's flag.
                if (fileInfo.IsSlectedFlag)
                {
                    foreach (TaskFileInfo taskFileInfo in resourceGroupInfo.Resources)
                    {
                        taskFileInfo.IsSelected = fileInfo.IsSelected;
                    }
                }

                else
                {
                    TaskFileInfo taskFileInfoAll =
                          resourceGroupInfo.Resources.FirstOrDefault(
                              f => f.IsSlectedFlag);
                    if (taskFileInfoAll != null)
                    {
                        taskFileInfoAll.IsSelected =
                            resourceGroupInfo.Resources.Where(t => t.IsSlectedFlag == false && t.IsSelected == false).ToList().Count == 0;

                    }
                }

                // After a change in a real group, the whole select-all group is rebuilt. A row is
                // ticked only when no real group has that ContentId unticked, and its flag row
                // only when all its rows are ticked. For example, X ticked in groups A and B but Y
                // only in A gives select-all X ticked, with Y and the flag unticked.
                var resourceGroupInfoAll =
              teachClass.TeachTaskResourceGroupInfos.FirstOrDefault(
                   g =>
                      string.IsNullOrEmpty(g.GroupId) == false && g.GroupId == SelectedAllGroupName);
                if (resourceGroupInfoAll != null)
                {

                    // actionAllSelected starts true for the leading flag row, which is recomputed
                    // after the loop.
                    bool actionAllSelected = true;

                    foreach (var resourceInfo in resourceGroupInfoAll.Resources)
                    {
                        if (resourceInfo.IsSlectedFlag == false)
                        {
                            bool isExistUnActionSelected = false;
                            foreach (var teachTaskResourceGroupInfo in teachClass.TeachTaskResourceGroupInfos)
                            {
                                if (teachTaskResourceGroupInfo.IsResourceGroup == false &&
                                    teachTaskResourceGroupInfo.IsSelectedAllGroup == false)
                                {
                                    if (
                                        teachTaskResourceGroupInfo.Resources.Any(
                                            r => r.ContentId == resourceInfo.ContentId && r.IsSelected == false))
                                    {
                                        isExistUnActionSelected = true;
                                        break;
                                    }
                                }
                            }
                            actionAllSelected = !isExistUnActionSelected;
                        }
                        resourceInfo.IsSelected = actionAllSelected;

                    }

                    TaskFileInfo taskFileInfoAll =
                          resourceGroupInfoAll.Resources.FirstOrDefault(
                              f => f.IsSlectedFlag);
                    if (taskFileInfoAll != null)
                    {
                        taskFileInfoAll.IsSelected =
                            resourceGroupInfoAll.Resources.Where(t => t.IsSlectedFlag == false && t.IsSelected == false).ToList().Count == 0;
                    }
                }

            }
            // SelectedNumber is refreshed for the class that owns the row.
            CheckSelectedInfo(fileInfo.ResourceGroupClassId);
        }

        /// <summary>
        /// Must follow SetTaskInfo. Appends one entry per saved object to TeachTaskClassInfos
        /// without clearing it first, then sets IsLoaded. From then on, ticking custom opens the
        /// time panel.
        /// </summary>
        public void Loaded()
        {
            if (_currentTeachChildTaskInfo == null || _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos == null)
            {
                return;
            }
            // Derived here rather than in SetTaskInfo, so the selection methods see personal mode
            // only after Loaded.
            _isPersonalTask = _teachTaskCategory == TeachTaskCategory.Personal;
            int i = 0;

            foreach (var teachTaskApplicableObjectInfo in _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos)
            {

                // Only the first saved object is built fully. If its class cannot be fetched it is
                // left out, while the counter still advances.
                if (i == 0)
                {
                    TeachTaskClassInfo teachClass = InitTeachTaskApplicableObjectInfo(teachTaskApplicableObjectInfo);
                    if (teachClass != null)
                    {
                        teachClass.IsInitApplicableObject = true;
                        TeachTaskClassInfos.Add(teachClass);
                    }
                }
                else
                {
                    // Later objects become placeholders built from saved data alone, without
                    // querying the class service.
                    TeachTaskClassInfo teachClass = new TeachTaskClassInfo();

                    teachClass.ClassId = teachTaskApplicableObjectInfo.ClassId;
                    teachClass.ClassName = teachTaskApplicableObjectInfo.ClassName;
                    teachClass.IsPersonalTask = _isPersonalTask;
                    teachClass.IsResourceGroup = teachTaskApplicableObjectInfo.IsResourceGroup;
                    teachClass.SelectedNumber = teachTaskApplicableObjectInfo.SelectedNumber;
                    if (teachTaskApplicableObjectInfo.IsResourceGroup)
                    {
                        // Attachment placeholders count the saved groups that list at least one
                        // resource.
                        teachClass.SelectedNumber = 0;

                        foreach (var teachTaskApplicableGroupInfo in teachTaskApplicableObjectInfo.GroupInfos)
                        {
                            if (teachTaskApplicableGroupInfo.ResourceInfos.Any())
                            {
                                teachClass.SelectedNumber++;
                            }
                        }
                    }
                    teachClass.StudentNumber = teachTaskApplicableObjectInfo.StudentNumber;
                    // Other placeholders show the class as all ticked when the saved selected
                    // count equals the student count, for example 30 of 30.
                    if (teachClass.SelectedNumber == teachClass.StudentNumber && teachClass.IsResourceGroup == false)
                    {
                        teachClass.IsSelectedAll = true;
                    }
                    teachClass.IsInitApplicableObject = false;
                    TeachTaskClassInfos.Add(teachClass);
                }

                i++;
            }

            IsLoaded = true;
        }

        /// <summary>
        /// Must run before Loaded. Stores the task, category and activity window, then loads the
        /// answer time and options before deciding visibility. That order matters because the
        /// visibility setters can clear AllowSendback and CanResubmit.
        /// </summary>
        public void SetTaskInfo(TeachChildTaskInfo teachChildTaskInfo, TeachTaskCategory teachTaskCategory, TaskActivityTimeInfo taskActivetyTimeInfo)
        {
            _currentTeachChildTaskInfo = teachChildTaskInfo;
            _teachTaskCategory = teachTaskCategory;
            _taskActivetyTimeInfo = taskActivetyTimeInfo;

            //显示资源查看列表
            TeachTaskType = teachChildTaskInfo.TeachTaskType;
            TaskFileInfos = teachChildTaskInfo.Resources;

            //初始化任务配置
            InitSetingInfo();
            //检查任务配置选项是否显示
            CheckSettingVisiable();
        }
        /// <summary>
        /// Toggles expansion on the list entry with the same ClassId, which may be a different
        /// instance from tc.
        /// </summary>
        public void SetClassExpand(TeachTaskClassInfo tc)
        {
            if (tc == null)
            {
                return;
            }
            TeachTaskClassInfo teachTaskClassInfo = TeachTaskClassInfos.FirstOrDefault(t => t.ClassId == tc.ClassId);
            if (teachTaskClassInfo != null)
            {
                teachTaskClassInfo.IsExpend = !teachTaskClassInfo.IsExpend;
            }
        }
        /// <summary>
        /// Builds a placeholder lazily when it is expanded and swaps the built entry in at the same
        /// index; entries already built are left alone. The argument has to be the instance held in
        /// TeachTaskClassInfos for IndexOf to find it.
        /// </summary>
        public void ExpanderClass(TeachTaskClassInfo teachClass)
        {
            if (teachClass == null)
            {
                return;
            }
            if (teachClass.IsInitApplicableObject)
            {
                return;
            }
            TeachTaskApplicableObjectInfo teachTaskApplicableObjectInfo =
                _currentTeachChildTaskInfo.TeachTaskApplicableObjectInfos.FirstOrDefault(
                    a => a.ClassId == teachClass.ClassId);

            if (teachTaskApplicableObjectInfo != null)
            {
                TeachTaskClassInfo tempTeachTaskClassInfo = InitTeachTaskApplicableObjectInfo(teachTaskApplicableObjectInfo);
                int i = TeachTaskClassInfos.IndexOf(teachClass);
                TeachTaskClassInfos.RemoveAt(i);
                TeachTaskClassInfos.Insert(i, tempTeachTaskClassInfo);
            }
        }
        #endregion

        /// <summary>
        /// Backing fields for the bindable properties declared above.
        /// </summary>
        private bool _isOtherSettingShow;

        private bool _allowEval;
        private bool _allowEvalShow;
        private bool _canResubmit;
        private bool _canResubmitShow;
        private bool _allowSendback;
        private bool _allowSendbackShow;
        private bool _allowColloectWrongQuestion;
        private bool _allowColloectWrongQuestionShow;
        private int _answerTime;
        private string _answerTimeSetting;

        private bool _isSetAnswerTimeShow;

        private TeachTaskType _teachTaskType;

        private ObservableCollection<TaskFileInfo> _taskFileInfos;
        private ObservableCollection<TeachTaskClassInfo> _teachTaskClassInfos;

        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _setAnswerTimeOkCommand;
        private ICommand _setAnswerTimeCommand;

        /// <summary>
        /// Backing fields of the seven answer-time options. The custom setter and the snapshot code
        /// read and write them directly, bypassing the property setters.
        /// </summary>
        private bool _isAnswerTimeNoLimit;
        private bool _isAnswerTimeFive;
        private bool _isAnswerTimeTen;
        private bool _isAnswerTimeFifteen;
        private bool _isAnswerTimeTwenty;
        private bool _isAnswerTimeForty;
        private bool _isAnswerTimeCustom;
    }
}
