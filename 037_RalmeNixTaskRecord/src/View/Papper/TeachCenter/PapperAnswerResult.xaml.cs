/*
 * A WPF user control shows a teacher the answer results of a published paper and the actions built
 * on them: answer statistics, per-student answer details, sending results back, task permissions,
 * and a comparison of two students' answers. The host passes in a PapperAnswerResultViewModel
 * through SetViewModel, which wires two callbacks into the view and builds a countdown from the
 * paper's status. On Loaded, the control starts polling student status for a paper still being
 * answered, subscribes to two messenger messages and submits a usage record. While the view is
 * top-most, a one-shot timer polls every two seconds into a list that the student click handler
 * reads. Comparison mode is a shared flag set by the comparison button or by a checked-question
 * message and cleared by the cancel button; it swaps the result panels and blocks opening a single
 * student's details.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachCenter;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.CustomControls.CountDown;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Paper.GetComparedQuestionResult;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using MelroRex.LaunchUtils;
using RalmeNix.TaskRecord.Controls.View.PaperAnswerStatics;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Models;

namespace RalmeNix.TaskRecord.View.Papper.TeachCenter
{
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.OtherType)]
    public partial class PapperAnswerResult : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        /// <summary>
        /// Set by SetViewModel and again from DataContext on Loaded; most handlers read the paper
        /// result, record and commands from it.
        /// </summary>
        private PapperAnswerResultViewModel _vm = null;
        /// <summary>
        /// Question last received through ComparisonAnswer; when set, both comparison handlers take
        /// the question id from it instead of from the first student's first question.
        /// </summary>
        private GetQuestionDetailResp.Question _questionDetail;

        /// <summary>
        /// True while comparison mode is on; the handlers that switch the mode keep it in step with
        /// the view model's flag of the same name.
        /// </summary>
        public bool IsComparisonAnswer { get; set; }

        public PapperAnswerResult()
        {
            InitializeComponent();
        }

        private void PapperAnswerResult_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer skips the timer, the messenger and all service calls.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            _vm = DataContext as PapperAnswerResultViewModel;
            // Polling starts only when the paper status equals Exercising; for any other status
            // the timer is not started here.
            if (_vm != null && _vm.PaperResult.status ==
                EnumUtils.EnumToString(JsonModel.TaskRecord.PapperExerciseStatus.Exercising))
            {
                // The field initializer creates the timer, so it is null only after Unloaded or
                // Dispose has released it; this recreates it when the control is loaded again.
                if (_timer == null)
                {
                    _timer = new System.Timers.Timer(2000);
                }
                _timer.Elapsed += _timer_Elapsed;
                // One-shot: each tick restarts the timer itself in _timer_Elapsed or
                // RefreshStudentsStatus, so the next tick comes about two seconds after the
                // previous poll ends.
                _timer.AutoReset = false;
                _timer.Start();
            }
            var msgObj = CoreFactory.GetInstance().GetMessangerService();
            // Both registrations use this control as the recipient, so checked-question and
            // student-selection messages reach ComparisonAnswer and SetSelectStudentChecked.
            msgObj.GetMessanger().Register<ChangeQuestionParam>(PaperMsg.MSG_CHECKEDQUESTION, ComparisonAnswer, this);
            msgObj.GetMessanger().Register<List<string>>(PaperMsg.MSG_REFRESHSELECTSTUDENT, SetSelectStudentChecked, this);
            // Without a record there is no id to report, so the usage record is skipped; the
            // messenger registrations above still take effect.
            if (_vm == null || _vm.Record == null)
            {
                return;
            }
            var sendService = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            // Only the first entry of the request's record list is filled in, so GetReq must
            // return a request holding at least one entry.
            var sendReq = sendService.GetReq(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PAPERSTATUS);
            sendReq.useRecordList[0].resourceType = "3";
            sendReq.useRecordList[0].resourceId = _vm.Record.courseRecordId;
            sendService.SubmitRecordCommon(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PAPERSTATUS,
                sendReq);
        }

        private void BtnStatics_OnClick(object sender, RoutedEventArgs e)
        {
        // The statistics view is built from the current record; in the teaching centre it is
        // loaded as top-level media, elsewhere it opens in a 1000 by 700 popup owned by this
        // control's window.
        var vm = new AnswerStaticsViewModel(_vm.Record);
        var staticsUc = new AnswerStatics() {DataContext = vm};
        if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
        {
            CoreFactory.GetInstance()
                .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                .LoadMedia(staticsUc, null, AddinService.Enum.ResourcePlayer.ResourceJoint.TEACHCENTER_SCHOOLBAG, LanguageFactory.LanguageKeys.TaskRecord_AnswerStatistics,
                    ResourceLevel.Top);
        }
        else
        {
            var size = new Size(1000, 700);
            AiPopupWin.Show(VisualTreeUtils.GetAncestor<Window>(this), staticsUc, size,
                new Thickness(0, 0, 0, 0), LanguageFactory.LanguageKeys.TaskRecord_AnswerStatistics,
                ModelStatus.APPNORUSUALLY);
        }
            
        }

        private void GridStuItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // In comparison mode, clicking a student does not open details; the message tells the
            // teacher instead.
            if (IsComparisonAnswer)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_MakingExplanation, MsgButton.OK);
                return;
            }
            if (_vm != null)
            {
                var grid = sender as Grid;
                if (grid == null) return;
                var groupStudent = grid.Tag as GroupStudent;
                // The student comes from the grid's Tag; a grid without a GroupStudent, or one
                // without a student id, is ignored.
                if (groupStudent == null || groupStudent.studentId == null) return;
                // For a student whose status is BACKING, the polled status list decides: if that
                // student is online ("1"), a no-submit projection of the student starts and
                // nothing else happens.
                if (groupStudent.status == EnumUtils.EnumToString(JsonModel.TaskRecord.ParticipateStatus.BACKING))
                {
                    foreach (var studentStatus in _studentStatusList)
                    {
                        if (studentStatus.userId == groupStudent.studentId)
                        {
                            if (studentStatus.online == "1")
                            {
                                AddinService.Interface.CoreService.ProjectionFactory.GetProjectionService()
                                    .StartNoSubmitProjection(groupStudent.studentId, groupStudent.studentName);
                                return;
                            }
                            // Found but not online: the search stops and control falls through;
                            // since the status is not FINISH, the not-answered message is shown.
                            break;
                        }
                    }
                }
                // Only FINISH students have answer details to open; every other status, including
                // BACKING without a projection, ends with a message.
                if (groupStudent.status != EnumUtils.EnumToString(JsonModel.TaskRecord.ParticipateStatus.FINISH))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_StudentNotAnswerx, MsgButton.OkCancel);
                    return;
                }

                // These parameters go to the detail resource loader together with the resource
                // info below.
                var paperDetailParam = new StudentResultParam
                {
                    StudentId = groupStudent.studentId,
                    CurrentStudent = groupStudent, // the student 058 PaperStudentResultDetials asks the answers of
                    ClassId = _vm.Record.classId
                };
                // A resource description of type PAPERDETAIL keyed by the publish record id; no
                // file or uri is involved, so those fields are left empty.
                var resourceInfo = new AddinService.Model.Resource.ResourceInfo
                {
                    Title = string.Format(LanguageFactory.LanguageKeys.TaskRecord_AnswerDetails, groupStudent.studentName),
                    AuthorId = "",
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption(),
                    },
                    ResourceDetails = null,
                    TypeInfo = new ResourceTypeInfo
                    {
                        FileExtension = "",
                        TypeHot = AddinService.Enum.Resource.HotType.PAPERDETAIL,
                    },
                    UriInfo = new ResourceUriInfo
                    {
                        IsStream = false,
                        Uri = "",
                    },
                    Id = _vm.Record.courseRecordId,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.USERDEFINE
                };
                // In the launcher, the details open as a dialog over this control's window; in any
                // other environment they are loaded through the teaching-centre service.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.LAUNCHER)
                {
                    AddinService.Interface.CoreService.PlayerFactory.GetResourceLoader(resourceInfo, ResourceEnvironment.LAUNCHER,
                        AddinService.Enum.Resource.ResourceShowType.USERDEFINE, paperDetailParam,
                        AddinService.Enum.ResourceFlow.ResourceFlowEnum.HOMEWORKEXERCISERECORD)
                        .ShowAsDialog(VisualTreeUtils.GetAncestor<Window>(this), AddinService.Enum.ResourcePlayer.ResourceJoint.TEACHCENTER_SCHOOLBAG, ResourceLevel.Top);
                    return;
                }
                else
                {
                    CoreFactory.GetInstance()
                        .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                        .LoadMedia(resourceInfo, AddinService.Enum.Resource.ResourceShowType.USERDEFINE, paperDetailParam,
                        AddinService.Enum.ResourcePlayer.ResourceJoint.TEACHCENTER_SCHOOLBAG, ResourceLevel.Top);
                }
            }
        }

        private void PapperBackControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // The send-back popup closes first, whatever the outcome.
            btnSendBack.IsOpen = false;
            // At least one of the three contents must be chosen; with none, a message is shown and
            // no request is made.
            if (!PapperBackControl.StandardSelected && !PapperBackControl.MarkSelected && !PapperBackControl.AnalyseSelected)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), MsgButton.OkCancel);
                return;
            }
            string failMsg;
            // RebackPublishPapper returns success and, on failure, puts a reason in failMsg, which
            // is formatted into the error message.
            if (_vm.RebackPublishPapper(PapperBackControl.StandardSelected,PapperBackControl.MarkSelected, PapperBackControl.AnalyseSelected, out failMsg))
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"),true);
                // Refreshing reloads the result so the sent-back state shows.
                _vm.RefreshCommand.Execute(null);
            }
            else
            {
                MsgBoxService.ShowMsg(
                    string.Format( GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SendBackFail"), failMsg),
                    MsgButton.OkCancel);
            }
            
        }

        private void AllowEvalCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Checked sends code "5" to the allow command; unchecked or indeterminate (IsChecked
            // null) sends the same code to the forbid command.
            var check = sender as AiCheckBox;
            if (check != null)
            {
                if (check.IsChecked.HasValue)
                {
                    if (check.IsChecked.Value)
                    {
                        _vm.AllowTaskAuthorityCommand.Execute("5");
                        return;
                    }
                }
                _vm.ForbidTaskAuthorityCommand.Execute("5");
            }
        }

        private void AllowResubmmitCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Same pattern as the evaluation box, with code "6".
            var check = sender as AiCheckBox;
            if (check != null)
            {
                if (check.IsChecked.HasValue)
                {
                    if (check.IsChecked.Value)
                    {
                        _vm.AllowTaskAuthorityCommand.Execute("6");
                        return;
                    }
                }
                _vm.ForbidTaskAuthorityCommand.Execute("6");
            }
        }

        public void Dispose()
        {
            // Shares its teardown with Unloaded; whichever runs first stops the timer and detaches
            // the handler, and the second finds the field null and does nothing.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= _timer_Elapsed;
                _timer = null;
            }
        }

        #region IResourceView 成员

        public bool IsWinFormHostable()
        {
            // This view always reports that it is not to be hosted in WinForms.
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // The view model is stored before Loaded runs, so the countdown below can be built as
            // soon as the host supplies it.
            DataContext = viewModel;
            _vm = DataContext as PapperAnswerResultViewModel;
            // These callbacks let the view model raise the answer-result flag and stop student
            // polling through this control.
            _vm.SetStudentResultShowAction = SetStudentResultStatus;
            _vm.StopRefreshStudentsStatusAction = StopRefreshStudentsStatus;
            if (_vm != null && _vm.PaperResult != null)
            {
                // When the auto-group result is collapsed, the result panel height is fixed at
                // 326.
                if (_vm.AutoGroupResultHide == Visibility.Collapsed)
                {
                    AiDrBoxCtl.Height = 326;
                }
                if (_vm.PaperResult.status ==
                    EnumUtils.EnumToString(JsonModel.TaskRecord.PapperExerciseStatus.Exercising))
                {
                    // For a paper still being answered, the countdown runs to finishTime; without
                    // a finishTime, the countdown area is collapsed.
                    if (!string.IsNullOrEmpty(_vm.PaperResult.finishTime))
                    {
                        var time =
                            BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                        // The difference between the finish time and the time service's current
                        // time is split into parts; for example, 1 day, 2 hours, 3 minutes and 4
                        // seconds ahead becomes the strings "1", "2", "3" and "4".
                        TimeSpan dateDiff = Convert.ToDateTime(_vm.PaperResult.finishTime) - time;
                        var countDownUc = new CountDownControl(dateDiff.Days.ToString(CultureInfo.InvariantCulture),
                            dateDiff.Hours.ToString(CultureInfo.InvariantCulture), dateDiff.Minutes.ToString(CultureInfo.InvariantCulture),
                            dateDiff.Seconds.ToString(CultureInfo.InvariantCulture));
                        // The limit value is passed to the countdown only when isTimeLimit is "1".
                        if (_vm.PaperResult.isTimeLimit == "1") //限时
                        {
                            countDownUc.LimitTime = _vm.PaperResult.limitTime;
                        }
                        countDownUc.ForeGround = "#FFFFFF";
                        countDownUc.FontSize = 18d;
                        BdCountDown.Child = countDownUc;
                        // When the countdown ends, the result is refreshed through
                        // OnCountDownTimeOut.
                        countDownUc.OnTimeOut += OnCountDownTimeOut;
                    }
                    else
                    {
                        ShowCountDownControl(false);
                    }
                }
                else if (_vm.PaperResult.status ==
                         EnumUtils.EnumToString(JsonModel.TaskRecord.PapperExerciseStatus.Ended))
                {
                    // For an ended paper, the countdown instead runs to publishDate and is flagged
                    // as a publish countdown; without a publish date, the area is collapsed.
                    if (!string.IsNullOrEmpty(_vm.PaperResult.publishDate))
                    {
                        var time =
                            BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                        TimeSpan dateDiff = Convert.ToDateTime(_vm.PaperResult.publishDate) - time;
                        var countDownUc = new CountDownControl(dateDiff.Days.ToString(), dateDiff.Hours.ToString(),
                            dateDiff.Minutes.ToString(), dateDiff.Seconds.ToString());
                        countDownUc.ForeGround = "#FFFFFF";
                        countDownUc.FontSize = 18;
                        countDownUc.IsPublishCountDown = true;
                        BdCountDown.Child = countDownUc;
                        countDownUc.OnTimeOut += OnCountDownTimeOut;
                    }
                    else
                    {
                        ShowCountDownControl(false);
                    }
                }
                else
                {
                    // Any other status shows no countdown.
                    ShowCountDownControl(false);
                }
                // The view model keeps the border so it can reach the countdown area itself.
                _vm.BdCountDown = BdCountDown;
            }
        }

        private void ShowCountDownControl(bool bVisible)
        {
            // The visibility change goes through DispatcherUtils.Invoke rather than being set
            // directly on the calling thread.
            DispatcherUtils.Invoke(() =>
            {
                BdCountDown.Visibility = bVisible ? Visibility.Visible : Visibility.Collapsed;
            });
            
        }

        private void OnCountDownTimeOut()
        {
            // Countdown expiry refreshes through the view model's command; nothing happens if no
            // view model is set.
            if (_vm != null)
            {
                _vm.RefreshCommand.Execute(null);
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion IResourceView 成员

        #region Private 方法

        /// <summary>
        /// Two-second one-shot polling timer, created here and recreated on Loaded after teardown
        /// has set it to null.
        /// </summary>
        private System.Timers.Timer _timer = new System.Timers.Timer(2000);
        /// <summary>
        /// Latest student statuses from the polling service, replaced by each poll and read by the
        /// student click handler to check online state; empty until the first poll.
        /// </summary>
        private List<JsonModel.Schoolbag.GetStudentStatus.StudentStatus> _studentStatusList = new List<JsonModel.Schoolbag.GetStudentStatus.StudentStatus>();

        /// <summary>
        /// Called by the view model through StopRefreshStudentsStatusAction; the timer is stopped
        /// but not released, so a later Start resumes polling.
        /// </summary>
        private void StopRefreshStudentsStatus()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

        private void PapperBackControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSendBack.IsOpen = false;
        }

        void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread. Polling happens only while the view model reports the view
            // as top-most; otherwise the timer is restarted so the check repeats two seconds later
            // without a service call.
            if (_vm.IsTopMost)
            {
                RefreshStudentsStatus();
            }
            else
            {
                if (_timer != null)
                {
                    _timer.Start();
                }
            }
        }

        private void RefreshStudentsStatus()
        {
            try
            {
                // The poll replaces the list through its out argument; the timer restarts only
                // after a successful call.
                AddinService.Interface.CoreService.TeacherCenterFactory.PollingService.GetStudentStatus(out _studentStatusList, false);
                if (_timer != null)
                {
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                // On an exception, the error is logged and the timer is not restarted, so no
                // further poll is scheduled from here.
                Log.Write(Log.LogType.Error, "试卷任务记录定时刷新学生状态失败：" + ex, "", "");
            }
        }

        private void PapperAnswerResult_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The send-back popup handlers are detached before the timer is released.
            if (PapperBackControl != null)
            {
                PapperBackControl.Submitted -= PapperBackControl_OnSubmitted;
                PapperBackControl.Cancelled -= PapperBackControl_OnCancelled;
            }

            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= _timer_Elapsed;
                _timer = null;
            }
        }

        private void BtnComparisonAnswer_OnClick(object sender, RoutedEventArgs e)
        {
            var service = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var sendReq = service.GetReq(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PAPERSTUDENTANSWER);
            // The resource id stays empty unless a question has been received through
            // ComparisonAnswer; for a question with sub-questions, the first child id is reported
            // instead of the parent id.
            sendReq.useRecordList[0].resourceId = "";
            if (_questionDetail != null && !string.IsNullOrEmpty(_questionDetail.questionid))
            {
                if (_questionDetail.childquestionlist == null ||
                    _questionDetail.childquestionlist.Count <= 0)
                {
                    sendReq.useRecordList[0].resourceId = _questionDetail.questionid;
                }
                else
                {
                    sendReq.useRecordList[0].resourceId = _questionDetail.childquestionlist[0].childid;
                }
            }
            sendReq.useRecordList[0].resourceType = "6";
            service.SubmitRecordCommon(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PAPERSTUDENTANSWER,
                sendReq);
            // Enters comparison mode: both flags are set, the normal panel is hidden, and the
            // comparison panel and per-student selectors are shown.
            if (_vm != null)
            {
                _vm.IsComparisonAnswer = true;
            }
            IsComparisonAnswer = true;
            AiDrBoxCtl.Visibility = Visibility.Hidden;
            AiDrboxComparisonCtl.Visibility = Visibility.Visible;
            SetSelectStudentControlVisibility(Visibility.Visible);
        }

        private void BtnComparisonAnswerExplain_OnClick(object sender, RoutedEventArgs e)
        {
            // There is nothing to compare without groups.
            if (_vm == null || _vm.PaperResult == null ||
                _vm.PaperResult.groupInfoList == null || _vm.PaperResult.groupInfoList.Count <= 0)
            {
                return;
            }
            var count = 0;
            foreach (var groupInfo in _vm.PaperResult.groupInfoList)
            {
                foreach (var student in groupInfo.student4GroupList)
                {
                    if (student.IsChecked)
                    {
                        count++;
                    }
                }
            }
            // Exactly two checked students are required; for example, one or three checked
            // students give the selection message and no request is made.
            if (count != 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_SelectStudentComparative,
                    MsgButton.OK);
                return;
            }
            var param = new QuestionRatioParam
            {
                PublishId = _vm.Record.courseRecordId,
                ClassId = _vm.Record.classId
            };
            ObservableCollection<GroupInfo> groups = _vm.PaperResult.groupInfoList;
            // With no question from the messenger, the first question of the first student in the
            // first group's first paper level is used, so that whole path must exist or a
            // data-exception message is shown.
            if (_questionDetail == null || string.IsNullOrEmpty(_questionDetail.questionid))
            {
                if (groups == null || groups.Count <= 0 ||
                    groups[0].student4GroupList == null || groups[0].student4GroupList.Count <= 0 ||
                    groups[0].student4GroupList[0] == null ||
                    groups[0].student4GroupList[0].paperLevelList == null ||
                    groups[0].student4GroupList[0].paperLevelList.Count <= 0 ||
                    groups[0].student4GroupList[0].paperLevelList[0] == null ||
                    groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList == null ||
                    groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList.Count <= 0 ||
                    groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0] == null)
                {
                    MsgBoxService.ShowMsg(
                        GlobalLanguage.LanguageFactory.GetStringByKey("TaskRecord_PaperDataException"),
                        MsgButton.OK);
                    return;
                }
                // A non-empty childId marks a sub-question: the child becomes the question and its
                // questionId the parent; otherwise the parent id is empty.
                if (!string.IsNullOrEmpty(groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].childId))
                {
                    param.QuestionId = groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].childId;
                    param.ParentQuestionId = groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].questionId;
                }
                else
                {
                    param.QuestionId = groups[0].student4GroupList[0].paperLevelList[0].questionResultNumInfoList[0].questionId;
                    param.ParentQuestionId = "";
                }
            }
            else
            {
                // With a received question, a plain question is used as it is, and one with
                // sub-questions is compared on its first child, with the question as parent.
                if (CollectionUtils.IsEmpty(_questionDetail.childquestionlist))
                {
                    param.QuestionId = _questionDetail.questionid;
                    param.ParentQuestionId = "";
                }
                else
                {
                    param.QuestionId = _questionDetail.childquestionlist[0].childid ;
                    param.ParentQuestionId = _questionDetail.questionid;
                }

            }
            // Checked students are added in group order, then in student order within each group.
            param.CompareUserIdList = new List<string>();
            foreach (var groupInfo in _vm.PaperResult.groupInfoList)
            {
                foreach (var student in groupInfo.student4GroupList)
                {
                    if (student.IsChecked)
                    {
                        param.CompareUserIdList.Add(student.studentId);
                    }
                }
            }
            //增加题目数据排序序列
            var sortedQuestions = new List<GetComparedQuestionResultResp.sortedQuestion>();
            // The order comes from the first student's paper levels, flattened; sequenceNo counts
            // across all levels from 0, so levels holding 2 and 3 questions give numbers 0 to 4.
            // Sub-questions are keyed by childId with questionId as parent, as for the single
            // question above.
            if (groups[0].student4GroupList[0] != null && groups[0].student4GroupList.Count > 0 &&
                groups[0].student4GroupList[0].paperLevelList[0] != null &&
                groups[0].student4GroupList[0].paperLevelList.Count > 0)
            {
                var index = 0;
                foreach (var paperQuestion in groups[0].student4GroupList[0].paperLevelList)
                {
                    if (paperQuestion.questionResultNumInfoList != null &&
                        paperQuestion.questionResultNumInfoList.Count > 0)
                    {
                        foreach (var question in paperQuestion.questionResultNumInfoList)
                        {
                            var sortedQuestion = new GetComparedQuestionResultResp.sortedQuestion();
                            if (string.IsNullOrEmpty(question.childId))
                            {
                                sortedQuestion.questionId = question.questionId;
                            }
                            else
                            {
                                sortedQuestion.questionId = question.childId;
                                sortedQuestion.parentQuestionId = question.questionId;
                            }
                            sortedQuestion.sequenceNo = index.ToString();
                            index++;
                            sortedQuestions.Add(sortedQuestion);
                        }
                    }
                }
            }
            param.SortedQuestions = sortedQuestions;
            if (_vm != null && _vm.PaperResult != null && _vm.Record != null)
            {
                // The shared record is filled in place from the paper result when its content id
                // or name is empty, so later users of the same record see these values too.
                if (string.IsNullOrEmpty(_vm.Record.contentId))
                {
                    _vm.Record.contentId = _vm.PaperResult.paperId;
                }
                if (string.IsNullOrEmpty(_vm.Record.courseRecordName))
                {
                    _vm.Record.courseRecordName = _vm.PaperResult.examName;
                }
            }
            param.Record = _vm.Record;
            // The title joins the localized comparison label with the record name filled in just
            // above.
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo
            {
                Title = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _vm.Record.courseRecordName,
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption(),
                },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = AddinService.Enum.Resource.HotType.PAPERDISTINGUISH,
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = "",
                },
                Id = _vm.Record.courseRecordId,
                ShowType = AddinService.Enum.Resource.ResourceShowType.USERDEFINE
            };

            // Unlike the details view, the comparison is always loaded through the teaching-centre
            // service, whatever the environment.
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                .LoadMedia(resourceInfo, AddinService.Enum.Resource.ResourceShowType.USERDEFINE, param,
                AddinService.Enum.ResourcePlayer.ResourceJoint.TEACHCENTER_SCHOOLBAG, ResourceLevel.Top);
        }

        private void BtnCanExplain_OnClick(object sender, RoutedEventArgs e)
        {
            // Leaves comparison mode and undoes what entering it set: the panels, the view-model
            // flags, the selected-student collection, and each student's check and enabled state.
            AiDrBoxCtl.Visibility = Visibility.Visible;
            AiDrboxComparisonCtl.Visibility = Visibility.Hidden;
            if (_vm != null)
            {
                _vm.IsComparisonAnswer = false;
                _vm.SelectStudentVisibility = Visibility.Collapsed;
                _vm.SelectStudentToolTipVisibility = Visibility.Collapsed;
                _vm.SelectGroupStudent=new ObservableCollection<GroupStudent>();
            }
            IsComparisonAnswer = false;
            SetSelectStudentControlVisibility(Visibility.Collapsed);
            if (_vm == null || _vm.PaperResult == null ||
                _vm.PaperResult.groupInfoList == null || _vm.PaperResult.groupInfoList.Count <= 0)
            {
                return;
            }
            foreach (var groupInfo in _vm.PaperResult.groupInfoList)
            {
                if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                {
                    foreach (var stu in groupInfo.student4GroupList)
                    {
                        stu.IsChecked = false;
                        stu.IsSelectStudentEnabled = true;
                    }
                }
            }
        }

        public void SetSelectStudentControlVisibility(Visibility visibility)
        {
            // The same visibility is applied to every student's selector; groups with no students
            // are skipped.
            if (_vm == null || _vm.PaperResult == null ||
                _vm.PaperResult.groupInfoList == null || _vm.PaperResult.groupInfoList.Count <= 0)
            {
                return;
            }
            foreach (var groupInfo in _vm.PaperResult.groupInfoList)
            {
                if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                {
                    foreach (var stu in groupInfo.student4GroupList)
                    {
                        stu.SelectStudentVisibility = visibility;
                    }
                }
            }
        }

        /// <summary>
        /// Handler for checked-question messages. It stores the question for the two comparison
        /// buttons and switches to comparison mode, even when no view model is loaded.
        /// </summary>
        public void ComparisonAnswer(ChangeQuestionParam param)
        {
            if (param == null || param.QuestionDetail == null)
            {
                return;
            }
            _questionDetail = param.QuestionDetail;
            IsComparisonAnswer = true;
            AiDrBoxCtl.Visibility = Visibility.Hidden;
            AiDrboxComparisonCtl.Visibility = Visibility.Visible;
            SetSelectStudentControlVisibility(Visibility.Visible);

            // A student id in the question preselects that student: every student is unchecked,
            // then each matching one is checked and added to SelectGroupStudent.
            if (!string.IsNullOrEmpty(param.QuestionDetail.StudentId))
            {
                if (_vm == null || _vm.PaperResult == null ||
                    _vm.PaperResult.groupInfoList == null || _vm.PaperResult.groupInfoList.Count <= 0)
                {
                    return;
                }
                _vm.IsComparisonAnswer = true;
                _vm.SelectStudentVisibility = Visibility.Visible;
                _vm.SelectGroupStudent = new ObservableCollection<GroupStudent>();
                foreach (var groupInfo in _vm.PaperResult.groupInfoList)
                {
                    if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                    {
                        foreach (var stu in groupInfo.student4GroupList)
                        {
                            stu.IsChecked = false;
                            if (stu.studentId.Equals(param.QuestionDetail.StudentId))
                            {
                                if (!string.IsNullOrEmpty(groupInfo.groupName))
                                {
                                    // The label is built from the group's own name each time, so
                                    // repeated messages do not wrap the name again.
                                    stu.groupName = "(" + groupInfo.groupName + ")";
                                }
                                _vm.SelectGroupStudent.Add(stu);
                                stu.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for student-selection messages: each student is checked exactly when its id is
        /// in the list, then the view model's close command runs.
        /// </summary>
        public void SetSelectStudentChecked(List<string> studentIdList)
        {
            if (_vm == null || _vm.PaperResult == null ||
                _vm.PaperResult.groupInfoList == null || _vm.PaperResult.groupInfoList.Count <= 0)
            {
                return;
            }
            foreach (var groupInfo in _vm.PaperResult.groupInfoList)
            {
                if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                {
                    foreach (var item in groupInfo.student4GroupList)
                    {
                        item.IsChecked = false;
                        if (studentIdList.Any(o => o == item.studentId))
                        {
                            item.IsChecked = true;
                        }
                    }
                }
            }
            _vm.CloseCommand.Execute(null);
        }

        private void Aichart_OnChartItemClick(string chartselecteditemid, AiChartItemData chartitem)
        {
            // These flags on the answer result control record that a chart item click is in
            // progress and whether an item is selected; an empty id clears the selection.
            AnswerResultCtrl._isSelectStatus = true;
            AnswerResultCtrl._chartItemClick = true;
            _vm.ChartSelectedItemID = chartselecteditemid;
            if (string.IsNullOrEmpty(chartselecteditemid))
            {
                _vm.ChartSelectedItemID = "";
                AnswerResultCtrl._isSelectStatus = false;
            }
            //把选中学生的显示状态置空
            _vm.SetStudentInfoCollapsed();
            // When the list fits without scrolling, SetStudentInfo(0) is called directly.
            if (AnswerResultCtrl.aiScrollViewer.ScrollableHeight <= 0)
            {
                AnswerResultCtrl.SetStudentInfo(0);
            }
        }

        #endregion Private 方法

        //设置单击学生信息拦弹出的学生作答状态
        public void SetStudentResultStatus()
        {
            // Invoked by the view model through SetStudentResultShowAction; it only raises a flag
            // on the answer result control.
            AnswerResultCtrl.isSetStudentResultStatus = true;
        }

        private void BtnSettingAutogroup_OnClick(object sender, RoutedEventArgs e)
        {
            // The auto-group result is opened only in the teaching centre. In any other
            // environment this click does nothing.
            var autoGroupViewmodel = new AutoGroupDetailViewModel(_vm.Record);
            // The view model and the view are created from the record before the environment is
            // checked.
            var autoGroupDetail = new TeacherAutoGroupResult() {DataContext = autoGroupViewmodel};
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {             
                CoreFactory.GetInstance()
                    .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                    .LoadMedia(autoGroupDetail, null, AddinService.Enum.ResourcePlayer.ResourceJoint.TEACHCENTER_SCHOOLBAG, GlobalLanguage.LanguageFactory.GetStringByKey("TaskRecord_HierarchicalResults"),
                        ResourceLevel.Top);
            }
        }
    }
}
