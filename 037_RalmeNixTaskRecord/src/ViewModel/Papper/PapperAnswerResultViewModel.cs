/*
 * Shows one class's answer results for a published paper, homework or exam, and lets the teacher
 * end it, resend it or change task permissions. SetResourceInfo is the entry point: it reads the
 * record or exam info and the initial response, fills the summary and chart, and moves all groups
 * into the _tempGroupInfos cache. A one-shot 10 ms timer then moves students one at a time from
 * the cache into PaperResult.groupInfoList; scrolling and status filtering pull more through
 * InsertStudentFunction, QueryStudentInfo and GetStudentInfo. Later refreshes ask the server again
 * and update the student objects already created, in place. In the teaching centre a 3-second
 * timer, restarted by every IsRefreshing change, keeps polling while the exercise runs. Dispose
 * stops both timers and removes the two message registrations made in the constructor.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Service;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CustomControls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.JsonModel.Paper.RebackPublish;
using RalmeNix.JsonModel.PushResource.SendMessageAgain;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.JsonModel.Topic.ModifyTaskAuthority;
using RalmeNix.LaunchMVVM;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.View.Papper;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Models;
using MelroRex.LaunchUtils;
using System.Timers;
using AddinService.Model.SystemConfig;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using TaskRecordLanguageFactory = RalmeNix.TaskRecord.Language.LanguageFactory;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
#endregion

namespace RalmeNix.TaskRecord.ViewModel.Papper
{
    /// <summary>
    ///     试卷详情
    /// </summary>
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.TeachCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.PrepareCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.HomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.HomeWork, UsageEnvironment = ResourceEnvironment.PrepareCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.PrepareCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.TeachCenter,
        ShowType = ResourceShowType.RSTResource)]
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.ExamCenter)]
    [ResourceContract(TypeHot = HotType.HtExam, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.OtherType)]
    public class PapperAnswerResultViewModel : ViewModelBase, IResourceViewModel, IResourcePart
    {
        #region 定义

        // Countdown container set from outside; EndExercise_Callback clears its Child once the
        // exercise has been ended.
        public Border BdCountDown { get; set; }

        #region 成员变量
        // Resource given to SetResourceInfo. It is closed when that input is unusable and by
        // CloseCommandExecute. Its ExtendKey decides IsTopMost, and its AddInfo.Reserve supplies
        // the default selected students.
        public ResourceInfo _currResourceInfo;
        // String form of the Exercising status, compared with PaperResult.status to decide whether
        // republishing is offered.
        private readonly string _constExercising = PapperExerciseStatus.Exercising.EnumToString();
        private Visibility _examCenterHide = Visibility.Collapsed;
        private Visibility _autoGroupResultHide = Visibility.Collapsed;
        private Visibility _loadingVisiable = Visibility.Collapsed;
        // True at construction and after a manual refresh; while it is true, IsRefreshing also
        // drives LoadingVisiable. It is cleared the first time IsRefreshing drops to false, so
        // automatic refreshes run without the loading overlay.
        private bool _needLoading = true;
        private PaperType _paperType = PaperType.ExercisePaper;
        private Visibility _selectStudentVisibility = Visibility.Collapsed;
        private Visibility _selectStudentToolTipVisibility = Visibility.Collapsed;
        private Visibility _roughlyVisibility = Visibility.Collapsed;
        // Shared with every shown student through StudentScoreVisibility and passed to
        // SetStudentResultStatus for students inserted later, so new rows match the current
        // toggle.
        private Visibility _studentScoreHide = Visibility.Collapsed;//分数行是否显示
        // One-shot insert timer created on the first SlowlyShowResult call; each tick adds one
        // student and restarts the timer from InsertStudentFunction.
        public Timer _timerInsert;
        // Groups and students received on the initial load that are not yet displayed.
        // FetchNextStudent and GetStudentInfo take students out of it as they move into
        // PaperResult.groupInfoList, and groups are dropped once empty.
        public ObservableCollection<GroupInfo> _tempGroupInfos;
        // Flat list of every student in the latest refresh response; RefreshStudentInfo looks
        // students up here by studentId to copy new values into the displayed objects.
        private List<GroupStudent> _tempStudentInfos;
        private List<string> _oldSelectStudents;
        // Group and student cursor used by RefreshNextStudent; SlowlyShowResult resets both to 0
        // before each pass over a group list.
        private int _iCurGroupIndex;
        private int _iCurStudentIndex;
        // Sent as lastRequestTime in each result request; RefreshCommand resets it to an empty
        // string before a manual refresh.
        private string currentTime = "";
        // Passed to ConvertResult on every load. When true, students added to the view get their
        // selection control shown.
        public bool IsComparisonAnswer { get; set; }
        // Checked first by FetchNextStudent: when set, the insert timer is stopped and no further
        // student is returned.
        public bool IsStopInsert { get; set; }  //是否停止插入
        // Automatic refresh timer (3000 ms, one-shot), created by SetResourceInfo only in the
        // teaching centre while the paper is still being answered. The IsRefreshing setter stops
        // and restarts it on every change, so it fires three seconds after the last refresh state
        // change.
        private Timer _refreshResultsTimer;
        // Set by the auto-refresh tick, cleared by RefreshCommand and by SlowlyShowResult after it
        // has been handed to RefreshStudentVisibilityAction, so the view can tell timed refreshes
        // from manual ones.
        private bool IsAutoRefresh;
        // Callbacks supplied by the view; each is invoked only when not null, and none of them is
        // set in this class.
        public Action SetSelectStudentCtrlVisibility;
        public Action<bool> RefreshStudentVisibilityAction;
        public Action SetStudentResultShowAction;
        public Action StopRefreshStudentsStatusAction;
        // Whether the last InsertStudentFunction call started a new group; ScrollViewerMouseMove
        // passes it back in as isNewGroup.
        public bool IsAddNewGroup;
        // RefreshPapperResult skips the server request while this is false;
        // TopLayerChangedCallback keeps it up to date.
        public bool IsTopMost = true;
        #endregion

        #region 构造
        public PapperAnswerResultViewModel()
        {
            // Both registrations use this instance as owner, and Dispose removes them with the
            // same keys. A deletion notice closes the window through CloseCommandExecute;
            // top-layer changes gate refreshing.
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.Register(SystemMsg.MSG_CLOSEPAPERWINAFTERDELETED, new Action(CloseCommandExecute), this);
            messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, new Action<string>(TopLayerChangedCallback), this);
        }
        #endregion

        #region Status
        private string _status;
        /// <summary>
        /// 作业状态
        /// </summary>
        public string Status
        {
            // Notifies only on a real change. EndExercise_Callback sets it to the Ended status;
            // nothing else in this class writes it.
            get { return _status; }
            set
            {
                if (value != _status)
                {
                    _status = value;
                    RaisePropertyChanged("Status");
                }
            }
        }
        #endregion

        #region Record
        private OutdatedCourseRecord _record;
        /// <summary>
        /// 记录详情
        /// </summary>
        public OutdatedCourseRecord Record
        {
            // The getter creates an empty record on first read and stores it in _record. After any
            // read of Record, the _record null checks in ModifyTaskAuthority, RefreshPapperResult
            // and EndCurrentExercise therefore pass.
            get { return _record ?? (_record = new OutdatedCourseRecord()); }
            set
            {
                if (_record != value)
                {
                    _record = value;
                    RaisePropertyChanged("Record");
                }
            }
        }
        #endregion

        #region PaperResult
        private GetPaperAnswerResultResp _paperResult;
        /// <summary>
        /// 试卷结果
        /// </summary>
        public GetPaperAnswerResultResp PaperResult
        {
            // Lazily created, so readers never get null. This class updates the object field by
            // field in RefreshSummaryResult instead of replacing it; the setter rebuilds the chart
            // before notifying for callers that do replace it.
            get { return _paperResult ?? (_paperResult = new GetPaperAnswerResultResp()); }
            set
            {
                if (_paperResult != value)
                {
                    _paperResult = value;
                    CreateChartData();
                    RaisePropertyChanged("PaperResult");
                }
            }
        }
        #endregion

        #region CurrentStudent
        private GroupStudent _currentStudent;
        /// <summary>
        /// 当前学生
        /// </summary>
        public GroupStudent CurrentStudent
        {
            get { return _currentStudent; }
            set
            {
                if (_currentStudent != value)
                {
                    _currentStudent = value;
                    RaisePropertyChanged("CurrentStudent");
                }
            }
        }
        #endregion

        #region RepublishVisibility
        private Visibility _republishVisibility;
        /// <summary>
        /// 再次发放可见性
        /// </summary>
        public Visibility RepublishVisibility
        {
            get
            {
                // Recomputed on every read, ignoring the stored value. Example: status Exercising
                // with notReceiveCount 3 gives Visible; the same status with notReceiveCount 0, or
                // any other status, gives Collapsed. The setter only raises the notification so
                // that bindings re-read this getter.
                _republishVisibility = PaperResult.status != _constExercising
                    ? Visibility.Collapsed
                    : Visibility.Visible;
                if (PaperResult.notReceiveCount == 0)
                {
                    _republishVisibility = Visibility.Collapsed;
                }
                return _republishVisibility;
            }
            set
            {
                if (value != _republishVisibility)
                {
                    _republishVisibility = value;
                    RaisePropertyChanged("RepublishVisibility");
                }
            }
        }
        #endregion

        #region ExamCenterShow
        private Visibility _examCenterShow;
        /// <summary>
        /// 考试中心展示
        /// </summary>
        public Visibility ExamCenterShow
        {
            get { return _examCenterShow; }
            set
            {
                _examCenterShow = value;
                RaisePropertyChanged("ExamCenterShow");
            }
        }
        #endregion

        #region ExamCenterHide
        /// <summary>
        /// 考试中心隐藏
        /// </summary>
        public Visibility ExamCenterHide
        {
            get { return _examCenterHide; }
            set
            {
                _examCenterHide = value;
                RaisePropertyChanged("ExamCenterHide");
            }
        }
        #endregion

        #region AutoGroupResultHide
        /// <summary>
        /// 是否自动分组
        /// </summary>
        public Visibility AutoGroupResultHide
        {
            get { return _autoGroupResultHide; }
            set
            {
                _autoGroupResultHide = value;
                RaisePropertyChanged("AutoGroupResultHide");
            }
        }
        #endregion

        #region AiChartDataList
        private ObservableCollection<AiChartItemData> _aiChartDataList;
        /// <summary>
        /// 试卷任务记录图表数据
        /// </summary>
        public ObservableCollection<AiChartItemData> AiChartDataList
        {
            get
            {
                if (_aiChartDataList == null)
                {
                    _aiChartDataList = new ObservableCollection<AiChartItemData>();
                }
                return _aiChartDataList;
            }
            set
            {
                _aiChartDataList = value;
                RaisePropertyChanged("AiChartDataList");
            }
        }
        #endregion

        #region ChartSelectedItemID
        private string _chartSelectedItemID;
        /// <summary>
        /// 试卷任务记录图表被选中项ID
        /// </summary>
        public string ChartSelectedItemID
        {
            get { return _chartSelectedItemID; }
            set
            {
                _chartSelectedItemID = value;
                RaisePropertyChanged("ChartSelectedItemID");
            }
        }
        #endregion

        #region LoadingVisiable
        /// <summary>
        /// 是否正在加载
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set
            {
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }
        #endregion

        #region EvaluateVisibility
        /// <summary>
        /// 评价可见性
        /// </summary>
        public Visibility EvaluateVisibility
        {
            get
            {
                // Depends only on whether the exercise-evaluate function is loaded in the paper
                // module's preparation settings; it does not notify, so bindings read it once
                // unless told otherwise.
                if (!ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Paper]
                    .FunctionSettings[FunctionKey.ExerciseEvaluate].IsLoad)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        #endregion

        #region RepeatSubmitVisibility
        /// <summary>
        /// 重复提交可见性
        /// </summary>
        public Visibility RepeatSubmitVisibility
        {
            get
            {
                // Hidden in the exam-centre layout. Otherwise it is shown only when the
                // repeat-submit function is loaded and none of isSendBackAnswer, isSendBackNote or
                // isSendBackResult is "1". For example, with isSendBackNote "1" it is Collapsed.
                // RefreshSummaryResult raises its change when one of those flags changes.
                if (ExamCenterShow == Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }

                bool bCanRepeat = false;
                if (_paperResult != null)
                {
                    bCanRepeat = _paperResult.isSendBackAnswer == "1" ||
                                 _paperResult.isSendBackNote == "1" ||
                                 _paperResult.isSendBackResult == "1";
                }

                if (!ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Paper]
                    .FunctionSettings[FunctionKey.ExeciseRepeatSubmit].IsLoad)
                {
                    return Visibility.Collapsed;
                }
                return bCanRepeat ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        #endregion

        #region PublishId
        // PublishId, PaperId and ClassId are plain values without change notification, filled by
        // SetResourceInfo. ClassId is sent with every server request this class makes.
        private string _publishId;
        public string PublishId
        {
            get { return _publishId; }
            set
            {
                _publishId = value;
            }
        }
        #endregion

        #region PaperId
        private string _paperId;
        public string PaperId
        {
            get { return _paperId; }
            set
            {
                _paperId = value;
            }
        }
        #endregion

        #region ClassId
        private string _classId;
        public string ClassId
        {
            get { return _classId; }
            set
            {
                _classId = value;
            }
        }
        #endregion

        #region PaperType
        public PaperType PaperType
        {
            get { return _paperType; }
            set
            {
                _paperType = value;
                RaisePropertyChanged("PaperType");
            }
        }
        #endregion

        #region IsRefreshing

        private bool _isRefreshing = false;

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                // Acts only on an actual change, so setting the same value twice neither touches
                // the loading overlay nor restarts the refresh timer.
                if (value != _isRefreshing)
                {
                    _isRefreshing = value;

                    // The overlay follows refreshing only until the first refresh completes; after
                    // that _needLoading is false until RefreshCommand sets it again.
                    if (_needLoading)
                    {
                        LoadingVisiable = _isRefreshing ? Visibility.Visible : Visibility.Collapsed;

                        if (!_isRefreshing)
                        {
                            _needLoading = false;
                        }
                    }

                    // Stop then Start resets the one-shot countdown. Both the start and the end of
                    // a refresh push the next automatic refresh three seconds later.
                    if (_refreshResultsTimer != null)
                    {
                        _refreshResultsTimer.Stop();
                        _refreshResultsTimer.Start();
                    }

                    RaisePropertyChanged("IsRefreshing");
                }
            }
        }

        #endregion

        #region SelectGroupStudent
        private ObservableCollection<GroupStudent> _selectGroupStudent;

        public ObservableCollection<GroupStudent> SelectGroupStudent
        {
            get { return _selectGroupStudent; }
            set
            {
                _selectGroupStudent = value;
                RaisePropertyChanged("SelectGroupStudent");
            }
        }
        #endregion

        #region SelectStudentVisibility

        public Visibility SelectStudentVisibility
        {
            get { return _selectStudentVisibility; }
            set
            {
                _selectStudentVisibility = value;
                RaisePropertyChanged("SelectStudentVisibility");
            }
        }
        #endregion

        #region SelectStundentToolTipVisibility
        /// <summary>
        /// 选择学生的文字说明可见性
        /// </summary>
        public Visibility SelectStudentToolTipVisibility
        {
            get { return _selectStudentToolTipVisibility; }
            set
            {
                _selectStudentToolTipVisibility = value;
                RaisePropertyChanged("SelectStudentToolTipVisibility");
            }
        }
        #endregion

        #region RoughlyVisibility
        public Visibility RoughlyVisibility
        {
            get { return _roughlyVisibility; }
            set
            {
                _roughlyVisibility = value;
                RaisePropertyChanged("RoughlyVisibility");
            }
        }
        #endregion
        #region StudentScoreHide
        public Visibility StudentScoreHide
        {
            get { return _studentScoreHide; }
            set
            {
                _studentScoreHide = value;
                RaisePropertyChanged("StudentScoreHide");
            }
        }
        #endregion
        #endregion

        #region 命令

        #region StuResultClickCommand
        private ICommand _stuResultClickCommand;
        public ICommand StuResultClickCommand
        {
            get
            {
                // Single click selects the student as CurrentStudent; a null parameter leaves the
                // selection unchanged.
                return _stuResultClickCommand ??
                       (_stuResultClickCommand = new RelayCommand<GroupStudent>(stuResult =>
                       {
                           if (stuResult == null)
                           {
                               return;
                           }

                           CurrentStudent = stuResult;
                       }));
            }
        }
        #endregion

        #region StuResultDbClickCommand
        private ICommand _stuResultDbClickCommand;
        /// <summary>
        /// 学生结果双击命令
        /// </summary>
        public ICommand StuResultDbClickCommand
        {
            get
            {
                // Double click opens the student's individual answer view through
                // OpenStudentResult.
                return _stuResultDbClickCommand ??
                       (_stuResultDbClickCommand = new RelayCommand<GroupStudent>(OpenStudentResult));
            }
        }
        #endregion

        #region CloseCommand
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Also run when a deletion message arrives and when the server reports the record
                // as deleted.
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommandExecute));
            }
        }

        // Notifies listeners to refresh the task record list and the exam list before closing the
        // resource, so those views reload after this one goes away.
        private void CloseCommandExecute()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            //刷新列表
            messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_TASKRECORDREFRSH);
            //刷新试卷列表界面
            messangerService.GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHEXAMLIST);
            if (_currResourceInfo != null)
            {
                _currResourceInfo.Close();
            }
        }
        #endregion

        #region 设置任务状态的命令

        #region ForbidTaskAuthorityCommand
        private ICommand _forbidTaskAuthorityCommand;
        public ICommand ForbidTaskAuthorityCommand
        {
            get
            {
                // The command parameter is the permission type sent to the server; this command
                // sends it with isAllow "0".
                return _forbidTaskAuthorityCommand ??
                       (_forbidTaskAuthorityCommand = new RelayCommand<string>(operateType =>
                       {
                           ModifyTaskAuthority(operateType, false);
                       }));
            }
        }
        #endregion

        #region AllowTaskAuthorityCommand
        private ICommand _allowTaskAuthorityCommand;
        public ICommand AllowTaskAuthorityCommand
        {
            get
            {
                // Same request as the forbid command but with isAllow "1".
                return _allowTaskAuthorityCommand ??
                       (_allowTaskAuthorityCommand = new RelayCommand<string>(operateType =>
                       {
                           ModifyTaskAuthority(operateType, true);
                       }));
            }
        }
        #endregion

        #endregion

        #region EndExercise
        private ICommand _endExercise;
        public ICommand EndExercise
        {
            get
            {
                // Runs EndCurrentExercise, which asks for confirmation before anything is sent.
                return _endExercise ?? (_endExercise = new RelayCommand(() =>
                {
                    EndCurrentExercise();
                }));
            }
        }
        #endregion

        #region PublishAgainCommand
        private ICommand _publishAgainCommand;
        public ICommand PublishAgainCommand
        {
            get
            {
                // Resends the exercise message with a synchronous request; see RePublishExercise.
                return _publishAgainCommand ?? (_publishAgainCommand = new RelayCommand(RePublishExercise));
            }
        }
        #endregion

        #region StudentScoreVisibilityCommand
        private ICommand _studentScoreVisibilityCommand;
        public ICommand StudentScoreVisibilityCommand
        {
            get
            {
                // Flips the score row between shown and hidden for all displayed students.
                return _studentScoreVisibilityCommand ??
                       (_studentScoreVisibilityCommand = new RelayCommand(SetStudentScoreVisibilityStatus));
            }
        }

        // The toggle is stored first so that students inserted later from the cache also pick it
        // up. Only students already in PaperResult.groupInfoList are updated here; with no groups
        // it returns after the flip.
        private void SetStudentScoreVisibilityStatus()
        {
            if (StudentScoreHide == Visibility.Collapsed)
            {
                StudentScoreHide = Visibility.Visible;
            }
            else
            {
                StudentScoreHide = Visibility.Collapsed;
            }
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            foreach (var groupInfo in PaperResult.groupInfoList)
            {
                //改变可见性
                if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                {
                    foreach (GroupStudent student in groupInfo.student4GroupList)
                    {
                        student.StudentScoreVisibility = StudentScoreHide;
                    }
                }
            }
        }
        #endregion

        #region RefreshCommand
        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                // A manual refresh turns the loading overlay back on, marks the refresh as not
                // automatic and clears lastRequestTime before requesting.
                return _refreshCommand ?? (_refreshCommand = new RelayCommand(
                    () =>
                    {
                        _needLoading = true;
                        IsAutoRefresh = false;
                        currentTime = "";
                        RefreshPapperResult();
                    }));
            }
        }
        #endregion

        #region Roughly
        private ICommand _roughlyCommand;
        public ICommand RoughlyCommand
        {
            get
            {
                // Switches to the brief per-student view; DetailCommand switches back to the full
                // view.
                return _roughlyCommand ?? (_roughlyCommand = new RelayCommand(() => { ChangeStudentResultShow(true); }));
            }
        }
        #endregion

        #region Detail
        private ICommand _detailCommand;
        public ICommand DetailCommand
        {
            get
            {
                return _detailCommand ??
                       (_detailCommand = new RelayCommand(() => { ChangeStudentResultShow(false); }));
            }
        }
        #endregion

        #endregion

        #region 功能方法

        #region 打开学生作答界面
        // Opens the record's resource for one student as a dialog in individual-checking flow. The
        // resource id list holds only Record.courseRecordId, and the dialog owner is the window
        // found above the one given by OwnWindowService. Null students are ignored.
        private void OpenStudentResult(GroupStudent student)
        {
            if (student == null)
            {
                return;
            }

            var studentId = student.studentId;

            var paperId = Record.courseRecordId;

            IResourcePlayerService loader = PlayerFactory.GetResourceLoader(new List<string> { paperId }
                , ResourceEnvironment.PrepareCenter, ResourceShowType.RSTMagic, studentId, ResourceFlowEnum.IndividualChecking);

            Window teachWindow = null;
            if (OwnWindowService != null)
            {
                teachWindow = OwnWindowService.GetOwnWindow();
            }

            loader.ShowAsDialog(teachWindow.GetAncestor<Window>(), ResourceJoint.RJOwn, ResourceLevel.RLStudent, true);
        }
        #endregion

        #region 修改任务权限
        // Does nothing until a record has been set. The request carries the record id as
        // publishId, the class and the permission type, with isAllow sent as "1" or "0". The reply
        // arrives in ModifyTaskAuthority_Callback.
        private void ModifyTaskAuthority(string operateType, bool isAllow)
        {
            if (_record == null)
            {
                return;
            }

            var req = new ModifyTaskAuthorityReq
            {
                publishId = _record.courseRecordId, //试卷发布ID
                classId = ClassId,
                type = operateType,
                isAllow = isAllow ? "1" : "0"
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyTaskAuthorityReq, ModifyTaskAuthorityResp>
                ().GetJsonData(req, ModifyTaskAuthority_Callback, true);
        }
        #endregion

        #region 修改任务权限回调
        // The reply may come off the UI thread, so all handling is marshalled through
        // AsyncInvokeUtils. On success it shows a popup and refreshes the results so the new
        // permission shows up. On failure the exception text is appended to the retry message,
        // using the preparation show mode outside the teaching centre.
        private void ModifyTaskAuthority_Callback(bool isSuccess, ModifyTaskAuthorityResp resp, Exception arg3)
        {
            AsyncInvokeUtils.Invoke(() =>
            {
                if (isSuccess)
                {
                    MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess);
                    RefreshPapperResult();
                    return;
                }

                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    MsgBoxService.MsgBoxService.ShowMsg(
                        LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetryed") + arg3, MsgButton.OK);
                }
                else
                {
                    MsgBoxService.MsgBoxService.ShowMsg(
                        LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetryed") +
                        arg3, MsgButton.OK, showMode: ShowModes.Prepare);
                }
            });
        }
        #endregion

        #region 设置答题结果显示详略结果
        /// <summary>
        /// 设置答题结果显示详略结果
        /// </summary>
        public void ChangeStudentResultShow(bool isRoughly)
        {
            // Stores the mode first so students inserted or refreshed later use it too. Then, for
            // each level of each displayed student, the detail and brief visibilities are set
            // opposite to each other, and the view is told through SetStudentResultShowAction.
            RoughlyVisibility = isRoughly ? Visibility.Visible : Visibility.Collapsed;
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            foreach (var groupInfo in PaperResult.groupInfoList)
            {
                //改变可见性
                if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                {
                    foreach (GroupStudent student in groupInfo.student4GroupList)
                    {
                        if (student.paperLevelList != null && student.paperLevelList.Count > 0)
                        {
                            foreach (LevelResultInfo levelResultInfo in student.paperLevelList)
                            {
                                levelResultInfo.StudentResultDetailIsVisibility = isRoughly
                                    ? Visibility.Collapsed
                                    : Visibility.Visible;
                                levelResultInfo.StudentResultRoughlyVisibility = isRoughly
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
            if (SetStudentResultShowAction != null)
            {
                SetStudentResultShowAction();
            }
        }

        #endregion
        #region 试卷记录界面增加学生
        /// <summary>
        /// 试卷记录界面增加学生定时器事件
        /// </summary>
        private void TimerInsertOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so the insert is sent to the
            // dispatcher before it touches bound collections.
            DispatcherUtils.Invoke(() => InsertStudentFunction());
        }

        /// <summary>
        /// 获取下一名学生的信息
        /// </summary>
        /// <param name="bNewGroup"></param>
        /// <param name="newGroupInfo"></param>
        /// <param name="lastGroupId"></param>
        /// <returns></returns>
        private GroupStudent FetchNextStudent(ref bool bNewGroup, ref GroupInfo newGroupInfo,
            string lastGroupId = "")
        {
            // Returns the next cached student and removes it from the cache, or null when stopped
            // or nothing is left. An empty lastGroupId means a new group starts from the first
            // cached group; a given id that is no longer cached falls back to the first cached
            // group without flagging a new group.
            if (IsStopInsert)
            {
                _timerInsert.Stop();
                return null;
            }
            if (_tempGroupInfos == null || !_tempGroupInfos.Any())
            {
                return null;
            }

            bNewGroup = string.IsNullOrEmpty(lastGroupId);
            // 没有分组
            GroupInfo tempGroup = bNewGroup ? _tempGroupInfos[0] : _tempGroupInfos.FirstOrDefault(o => o.groupId == lastGroupId);
            if (tempGroup == null)
            {
                tempGroup = _tempGroupInfos[0];
            }

            // Empty cached groups are discarded here. Reaching a non-empty one this way always
            // counts as a new group; if every group is empty, the method returns null.
            while (!tempGroup.student4GroupList.Any())
            {
                _tempGroupInfos.Remove(tempGroup);
                if (_tempGroupInfos.Any())
                {
                    tempGroup = _tempGroupInfos[0];
                    bNewGroup = true;
                }
                else
                {
                    return null;
                }
            }

            // newGroupInfo is only written when a new group starts; the copy holds the group's id,
            // name and number with an empty student list for the view.
            if (bNewGroup)
            {
                newGroupInfo = new GroupInfo
                {
                    groupId = tempGroup.groupId,
                    groupName = tempGroup.groupName,
                    groupNo = tempGroup.groupNo,
                    student4GroupList = new ObservableCollection<GroupStudent>()
                };
            }

            GroupStudent firstStudent = null;

            // Takes the first student in the group's order. The removal after the loop keeps the
            // cache from returning the same student twice.
            foreach (var s in tempGroup.student4GroupList)
            {
                if (firstStudent == null)
                {
                    firstStudent = s;
                }
            }
            tempGroup.student4GroupList.Remove(firstStudent);

            return firstStudent;
        }

        /// <summary>
        /// 试卷记录界面增加学生
        /// </summary>
        /// <param name="isNewGroup"></param>
        /// <param name="isScrollViewerMouseMove"></param>
        public void InsertStudentFunction(bool isNewGroup = false, bool isScrollViewerMouseMove = false)
        {
            // Adds one student to the view. Timer mode (isScrollViewerMouseMove false) continues
            // the first displayed group, or starts one, and re-arms the timer. Scroll mode first
            // reveals hidden students, then adds one without re-arming. Any exception stops the
            // timer, ends refreshing and is logged.
            try
            {
                var bGetNewGroup = isNewGroup;
                GroupStudent newStudent;
                GroupInfo newGroupInfo = new GroupInfo();
                // Inserts add to this list later, so it must exist before any group can be
                // appended.
                if (PaperResult.groupInfoList == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        PaperResult.groupInfoList = new ObservableCollection<GroupInfo>();
                    });
                }

                // Scroll mode without a chart filter: the first collapsed student found is made
                // visible and each group passed is shown. When such a student was revealed outside
                // the group at the head of the cache, the method returns without fetching, so
                // scrolling uncovers hidden rows before pulling new ones.
                if (string.IsNullOrEmpty(ChartSelectedItemID) && isScrollViewerMouseMove)
                {
                    //判断本组是否有显示学生，有则切换分组，否则继续添加学生
                    bool bIsAnyStudentVisibility = false;
                    bool bIsCurGroup = false;
                    foreach (var groupInfo in PaperResult.groupInfoList)
                    {
                        groupInfo.IsGroupVisibility = Visibility.Visible;
                        if (groupInfo.student4GroupList != null && groupInfo.student4GroupList.Count > 0)
                        {
                            foreach (var studentGroup in groupInfo.student4GroupList)
                            {
                                //判断是否有显示学生
                                if (studentGroup.IsVisibility == Visibility.Collapsed)
                                {
                                    bIsAnyStudentVisibility = true;
                                    studentGroup.IsVisibility = Visibility.Visible;
                                }
                                // 有则切换分组
                                if (bIsAnyStudentVisibility)
                                {
                                    break;
                                }
                            }

                            // 判断是否当前分组
                            if (_tempGroupInfos != null && _tempGroupInfos.Count > 0 &&
                                groupInfo.groupId == _tempGroupInfos[0].groupId)
                            {
                                bIsCurGroup = true;
                                break;
                            }
                            if (bIsAnyStudentVisibility)
                            {
                                break;
                            }
                        }
                    }
                    if (bIsAnyStudentVisibility && !bIsCurGroup)
                    {
                        return;
                    }
                }
                string groupId = "";
                // Scroll mode: a head cache group that is empty is dropped. If the new head group
                // is already displayed, its id is used so the student joins that group; otherwise
                // FetchNextStudent starts a new group.
                if (isScrollViewerMouseMove && (_tempGroupInfos != null && _tempGroupInfos.Count > 0))
                {
                    if (_tempGroupInfos[0].student4GroupList == null ||
                        _tempGroupInfos[0].student4GroupList.Count <= 0)
                    {
                        GroupInfo groupInfo = _tempGroupInfos[0];
                        _tempGroupInfos.Remove(groupInfo);
                    }
                    if (_tempGroupInfos.Count > 0)
                    {
                        if (PaperResult.groupInfoList.Where(o => o.groupId == _tempGroupInfos[0].groupId).Any())
                        {
                            //如果分组切换
                            groupId = _tempGroupInfos[0].groupId;
                            bGetNewGroup = false;
                            newStudent = FetchNextStudent(ref bGetNewGroup,
                                ref newGroupInfo, groupId);
                        }
                        else
                        {
                            //直接添加
                            newStudent = FetchNextStudent(ref bGetNewGroup,
                                ref newGroupInfo);
                        }
                    }
                    else
                    {
                        //直接添加
                        newStudent = FetchNextStudent(ref bGetNewGroup,
                            ref newGroupInfo);
                    }
                }
                else
                {
                    // Timer mode passes the first displayed group's id. Once that group has left
                    // the cache, FetchNextStudent falls back to the cache head without a new
                    // group, and the student then goes to the last displayed group.
                    newStudent = PaperResult.groupInfoList.Any()
                        ? FetchNextStudent(ref bGetNewGroup, ref newGroupInfo, PaperResult.groupInfoList[0].groupId)
                        : FetchNextStudent(ref bGetNewGroup, ref newGroupInfo);
                }

                // An empty cache ends the progressive load: refreshing is cleared, which also
                // restarts the auto-refresh countdown, and the insert timer stops.
                if (newStudent == null)
                {
                    IsRefreshing = false;
                    _timerInsert.Stop();
                    return;
                }

                var helper = new PaperTaskRecordHelp();
                // Gives the new row the current brief/detail and score visibility before it is
                // shown.
                helper.SetStudentResultStatus(newStudent, RoughlyVisibility, StudentScoreHide);

                // With a chart item selected, only students whose status equals the selected item
                // id stay visible; the rest are inserted collapsed.
                if (!string.IsNullOrEmpty(ChartSelectedItemID) && newStudent.status != ChartSelectedItemID)
                {
                    newStudent.IsVisibility = Visibility.Collapsed;
                }

                // A new group shell is appended only when no explicit target group was chosen;
                // with a group id the student goes into the existing group instead.
                if (bGetNewGroup && string.IsNullOrEmpty(groupId))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        PaperResult.groupInfoList.Add(newGroupInfo);
                    });
                }

                // The target is the last displayed group unless a group id was chosen, in which
                // case that group is looked up; if it isn't displayed, nothing is added.
                var lastGroup = PaperResult.groupInfoList.Last();
                if (!string.IsNullOrEmpty(groupId))
                {
                    var lastGroupInfos =
                        PaperResult.groupInfoList.Where(o => o.groupId == groupId).ToList();
                    if (!lastGroupInfos.Any())
                    {
                        return;
                    }
                    lastGroup = lastGroupInfos[0];
                }
                if (lastGroup.student4GroupList == null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        lastGroup.student4GroupList = new ObservableCollection<GroupStudent>();
                    });
                }

                // The collection change, the view's selection refresh and the comparison-answer
                // selection control all run on the UI thread.
                DispatcherUtils.Invoke(() =>
                {
                    if (lastGroup.student4GroupList != null)
                    {
                        lastGroup.student4GroupList.Add(newStudent);
                    }

                    //更新学生选择状态
                    if (SetSelectStudentCtrlVisibility != null)
                    {
                        SetSelectStudentCtrlVisibility();
                    }

                    #region 调查问卷答案相同情况
                    if (IsComparisonAnswer)
                    {
                        newStudent.SelectStudentVisibility = Visibility.Visible;
                    }
                    #endregion
                });

                // Only timer mode re-arms the one-shot timer, so each scroll event adds at most
                // one student.
                IsAddNewGroup = bGetNewGroup;
                if (!isScrollViewerMouseMove)
                {
                    _timerInsert.Start();
                }
            }
            catch (Exception ex)
            {
                // The null check matters because the timer may not exist yet or may have been
                // removed by Dispose.
                IsRefreshing = false;
                if (_timerInsert != null)
                {
                    _timerInsert.Stop();
                }
                Log.Write(Log.LogType.Error, "异步加载试卷任务记录界面失败: " + ex, "", "");
            }
        }

        /// <summary>
        /// 滚轮滚动事件
        /// </summary>
        public void ScrollViewerMouseMove()
        {
            // Each scroll forwards whether the previous insert started a new group.
            InsertStudentFunction(IsAddNewGroup, true);
        }
        #endregion

        #region 响应消息

        #region 顶层界面切换事件
        // An empty key means no top layer, and refreshing is paused; otherwise refreshing
        // continues only while this resource's ExtendKey is the top layer.
        private void TopLayerChangedCallback(string topLayerKey)
        {
            if (string.IsNullOrEmpty(topLayerKey)) //没有顶层窗口
            {
                IsTopMost = false;
                return;
            }
            else
            {
                IsTopMost = topLayerKey == _currResourceInfo.ExtendKey;
            }
        }
        #endregion

        #endregion

        #region 刷新试卷答题结果
        /// <summary>
        /// 刷新试卷答题结果
        /// </summary>
        private void RefreshPapperResult()
        {
            // Refreshes are skipped until a record is set and while one is already running.
            // IsRefreshing is set before the top-layer check on purpose: when this view is not on
            // top, turning it straight back to false still restarts the 3-second timer, so polling
            // resumes once the view returns to the top.
            if (_record == null)
            {
                return;
            }
            if (_isRefreshing)
            {
                return;
            }
            IsRefreshing = true;

            #region 判断顶层界面
            if (!IsTopMost)
            {
                IsRefreshing = false;
                return;
            }
            #endregion

            // The request uses the record id as publishId, the class and the stored
            // lastRequestTime; the reply is handled by GetPapperResult_Callback.
            var req = new GetPaperAnswerResultReq
            {
                publishId = _record.courseRecordId,
                classId = ClassId,
                lastRequestTime = currentTime,
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperAnswerResultReq, GetPaperAnswerResultResp>
                ().GetJsonData(req, GetPapperResult_Callback, true);
        }
        #endregion

        #region 刷新试卷答题结果回调
        // On success the converted response updates the existing students through SlowlyShowResult
        // in refresh mode, then republish visibility is recomputed from the updated status and
        // notReceiveCount. On failure, refreshing ends and a message is shown.
        private void GetPapperResult_Callback(bool isSuccess, GetPaperAnswerResultResp resp, Exception arg3)
        {
            try
            {
                if (isSuccess)
                {
                    GetPaperResultDetails.ConvertResult(ref resp, IsComparisonAnswer);
                    SlowlyShowResult(resp, true);

                    DispatcherUtils.Invoke(() =>
                    {
                        RepublishVisibility = PaperResult.status != _constExercising
                            ? Visibility.Collapsed
                            : Visibility.Visible;
                        if (PaperResult.notReceiveCount == 0)
                        {
                            RepublishVisibility = Visibility.Collapsed;
                        }
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        IsRefreshing = false;
                        if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                        {
                            if (resp != null && resp.serverResult != null)
                            {
                                // In the teaching centre, a server message equal to the localized
                                // record-deleted text closes the window instead of showing a
                                // message box; a reply without a server result is reported as
                                // network unavailable.
                                if (resp.serverResult.resultMessage !=
                                    LanguageFactory.GetStringByKey("TaskRecord_TaskRecordDeleted"))
                                {
                                    MsgBoxService.MsgBoxService.ShowMsg(
                                        resp.serverResult.resultMessage, MsgButton.OK);
                                }
                                else
                                {
                                    CloseCommandExecute();
                                    return;
                                }
                            }
                            else
                            {
                                MsgBoxService.MsgBoxService.ShowMsg(TaskRecordLanguageFactory.LanguageKeys
                                    .TaskRecord_NetworkUnavailable, MsgButton.OK);
                            }
                        }
                        else
                        {
                            // Outside the teaching centre the server message, or the
                            // network-unavailable text, is shown in the preparation show mode;
                            // deletion is not treated specially here.
                            MsgBoxService.MsgBoxService.ShowMsg(
                                resp != null && resp.serverResult != null
                                    ? resp.serverResult.resultMessage
                                    : TaskRecordLanguageFactory.LanguageKeys.TaskRecord_NetworkUnavailable, MsgButton.OK, showMode: ShowModes.Prepare);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception while applying the result is logged with its stack trace, and
                // refreshing is cleared so later refreshes are not blocked by the _isRefreshing
                // guard.
                Log.Write(Log.LogType.Error, ex.StackTrace, "授课获取试卷记录详情异常(GetPapperResult_Callback)", "");
                DispatcherUtils.Invoke(() =>
                {
                    IsRefreshing = false;
                });
            }
        }
        #endregion

        #region 慢慢展示结果

        // Initial load (isPaperRefresh false) moves the response's groups into the cache and gives
        // the response an empty list, so nothing is shown until students are inserted. The summary
        // and chart are copied on the UI thread in both modes.
        private void SlowlyShowResult(GetPaperAnswerResultResp resp, bool isPaperRefresh = false)
        {
            #region 是否增加刷新判断
            if (!isPaperRefresh)
            {
                if (_tempGroupInfos != null)
                {
                    _tempGroupInfos.Clear();
                }
                _tempGroupInfos = resp.groupInfoList;
                resp.groupInfoList = new ObservableCollection<GroupInfo>();
            }
            #endregion

            DispatcherUtils.Invoke(() =>
            {
                IsRefreshing = true;
                RefreshSummaryResult(resp);
            });

            #region 渐近式初始化
            // The first call only creates and starts the insert timer; students then arrive one
            // per tick from the cache and the method returns here.
            if (_timerInsert == null)
            {
                _timerInsert = new Timer();
                _timerInsert.Elapsed += TimerInsertOnElapsed;
                _timerInsert.Interval = 10;
                _timerInsert.AutoReset = false;
                _timerInsert.Start();
                return;
            }

            // From the second call on, the insert handler is detached before students are updated
            // in place.
            _timerInsert.Elapsed -= TimerInsertOnElapsed;
            #endregion

            #region 刷新已有学生
            // Refresh mode: the new response is flattened into _tempStudentInfos, then each
            // displayed student and, when the cache is not empty, each cached student is updated
            // from it. The cursors are reset between the two passes because RefreshNextStudent
            // leaves them at the end of the list.
            _iCurGroupIndex = 0;
            _iCurStudentIndex = 0;
            if (_tempStudentInfos != null)
            {
                _tempStudentInfos.Clear();
            }
            _tempStudentInfos = new List<GroupStudent>();
            foreach (var groupInfo in resp.groupInfoList)
            {
                _tempStudentInfos.AddRange(groupInfo.student4GroupList);
            }

            if (_tempGroupInfos == null || !_tempGroupInfos.Any())
            {
                while (RefreshNextStudent(PaperResult.groupInfoList) != null)
                {
                }
            }
            else
            {
                while (RefreshNextStudent(PaperResult.groupInfoList) != null)
                {
                }
                _iCurGroupIndex = 0;
                _iCurStudentIndex = 0;
                while (RefreshNextStudent(_tempGroupInfos) != null)
                {
                }
            }

            // The view's visibility callback runs with refreshing set, then the auto flag and
            // refreshing are cleared. The final change to false restarts the 3-second auto-refresh
            // countdown.
            if (RefreshStudentVisibilityAction != null)
            {
                IsRefreshing = true;
                RefreshStudentVisibilityAction(IsAutoRefresh);
            }
            IsAutoRefresh = false;
            IsRefreshing = false;
            #endregion
        }
        #endregion
        #region 定时器事件

        // Returns the next student in the list and updates it from the latest response. Null means
        // the pass is over: end of list, a null group entry or an exception (which also stops the
        // insert timer). Example: for groups [A: 2 students, B: empty, C: 1 student] calls return
        // A1, A2, a blank GroupStudent for B, C1, then null.
        private GroupStudent RefreshNextStudent(ObservableCollection<GroupInfo> groupInfoList)
        {
            try
            {
                if (_iCurGroupIndex >= groupInfoList.Count)
                {
                    // 刷新完毕
                    return null;
                }
                var groupInfo = groupInfoList[_iCurGroupIndex];
                if (groupInfo == null)
                {
                    return null;
                }

                if (_iCurStudentIndex >= groupInfo.student4GroupList.Count)
                {
                    _iCurStudentIndex = 0;
                    _iCurGroupIndex++;
                    // 刷新完毕
                    if (_iCurGroupIndex >= groupInfoList.Count)
                    {
                        return null;
                    }

                    groupInfo = groupInfoList[_iCurGroupIndex];
                }

                // The blank student keeps the caller's while loop going; the next call then moves
                // past the empty group.
                if (groupInfo.student4GroupList.Count <= 0)
                {
                    return new GroupStudent();
                }

                GroupStudent studentInfo = groupInfo.student4GroupList[_iCurStudentIndex++];

                DispatcherUtils.Invoke(() =>
                {
                    // Runs on the UI thread because it changes properties bound to the view. The
                    // help call below applies the current display mode to the updated row.
                    RefreshStudentInfo(ref studentInfo);
                });

                #region 设置答题结果
                var help = new PaperTaskRecordHelp();
                help.SetStudentResultStatus(studentInfo, RoughlyVisibility, StudentScoreHide);
                #endregion

                return studentInfo;
            }
            catch (Exception ex)
            {
                _timerInsert.Stop();
                Log.Write(Log.LogType.Error, "异步刷新试卷任务记录界面失败: " + ex, "", "");
                return null;
            }
        }

        /// <summary>
        /// 刷新汇总结果
        /// </summary>
        /// <param name="resp">试卷结果信息</param>
        private void RefreshSummaryResult(GetPaperAnswerResultResp resp)
        {
            // Fields are copied into the existing PaperResult rather than replacing it, so the
            // student lists already built for the view stay in place.
            PaperResult.answerCount = resp.answerCount;
            PaperResult.canResubmit = resp.canResubmit;
            PaperResult.coverPath = resp.coverPath;
            PaperResult.examName = resp.examName;
            PaperResult.finishTime = resp.finishTime;
            PaperResult.isAllowEval = resp.isAllowEval;

            // Each send-back flag raises RepeatSubmitVisibility only when it actually changed;
            // that property depends on these three flags.
            if (resp.isSendBackAnswer != PaperResult.isSendBackAnswer)
            {
                PaperResult.isSendBackAnswer = resp.isSendBackAnswer;
                RaisePropertyChanged("RepeatSubmitVisibility");
            }

            if (resp.isSendBackNote != PaperResult.isSendBackNote)
            {
                PaperResult.isSendBackNote = resp.isSendBackNote;
                RaisePropertyChanged("RepeatSubmitVisibility");
            }

            if (resp.isSendBackResult != PaperResult.isSendBackResult)
            {
                PaperResult.isSendBackResult = resp.isSendBackResult;
                RaisePropertyChanged("RepeatSubmitVisibility");
            }

            PaperResult.isTimeLimit = resp.isTimeLimit;
            PaperResult.limitTime = resp.limitTime;
            PaperResult.notAnswerCount = resp.notAnswerCount;
            PaperResult.notJoinCount = resp.notJoinCount;
            PaperResult.notReceiveCount = resp.notReceiveCount;
            PaperResult.paperId = resp.paperId;
            PaperResult.publishDate = resp.publishDate;
            PaperResult.publishType = resp.publishType;
            PaperResult.status = resp.status;

            // The chart is rebuilt last so the four counts just copied are the ones shown.
            CreateChartData();
        }
        #region 判断每题结果是否一致
        // Two level results are equal when they have the same number of question groups and, group
        // by group, the same number of entries and the same concatenated text. For example,
        // entries ["1","0","2"] and ["1","2","2"] give "102" and "122" and compare unequal. A
        // group with an empty resultList throws inside Aggregate.
        private bool EqualLevelResult(List<FiveQuestionResult> listOrigin, List<FiveQuestionResult> listNew)
        {
            var nCount = listOrigin.Count;
            if (nCount != listNew.Count)
            {
                return false;
            }

            for (var i = 0; i < nCount; i++)
            {
                if (listOrigin[i].resultList.Count != listNew[i].resultList.Count)
                {
                    return false;
                }

                var strOrigin = listOrigin[i].resultList.Aggregate((a, b) => a + b);
                var strNew= listNew[i].resultList.Aggregate((a, b) => a + b);
                if(strOrigin!=strNew)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #endregion

        #region 刷新数据
        // Copies new values from the matching student in _tempStudentInfos into the displayed
        // object, keeping bindings attached. Students missing from the response are left as they
        // are. Exceptions are logged and swallowed so one bad row does not stop the pass.
        private void RefreshStudentInfo(ref GroupStudent studentInfo)
        {
            try
            {
                #region 查找本地存储对应单个学生信息
                var studentId = studentInfo.studentId;
                GroupStudent tempStudent =
                    _tempStudentInfos.FirstOrDefault(o => o.studentId == studentId);
                
                if (tempStudent != null)
                {
                    // Unless the brief view is on, only students whose new status is commited or
                    // worked are updated; others keep their old values.
                    if (tempStudent.status !=
                        ParticipateStatus.commited.EnumToString()
                        && tempStudent.status !=
                        ParticipateStatus.worked.EnumToString()
                        && RoughlyVisibility !=
                        Visibility.Visible
                        )
                    { return; }
                    studentInfo.status = tempStudent.status;
                    studentInfo.totalScore = tempStudent.totalScore;
                    studentInfo.StudentIndex = tempStudent.StudentIndex;

                    // The loop indexes tempStudent.paperLevelList by the displayed student's level
                    // count, so the response must have at least as many levels for each student.
                    var itemCount = studentInfo.paperLevelList.Count;
                    LevelResultInfo needShowLeInfo = null;
                    // In the brief view the level shown before the update is remembered: the last
                    // answered level, or the first level when none is answered.
                    if (RoughlyVisibility == Visibility.Visible)
                    {
                        needShowLeInfo = GetLevelResultInfo(studentInfo.paperLevelList);
                        if (needShowLeInfo == null)
                        {
                            needShowLeInfo = studentInfo.paperLevelList[0];
                        }
                    }

                    #region 详情展示改变
                    var bIsBeengaged = false;
                    for (var i = 0; i < itemCount; i++)
                    {
                        LevelResultInfo levelResultInfo = studentInfo.paperLevelList[i];
                        LevelResultInfo newResultInfo = tempStudent.paperLevelList[i];

                        // Only levels whose question results changed are replaced, together with
                        // the level-name visibility; unchanged levels keep their objects.
                        if (!EqualLevelResult(levelResultInfo.questionResultByFive, newResultInfo.questionResultByFive))
                        {
                            bIsBeengaged = true;
                            levelResultInfo.LevelNamevIsibliVisibility = newResultInfo.LevelNamevIsibliVisibility;
                            levelResultInfo.questionResultByFive = newResultInfo.questionResultByFive;
                        }
                    }
                    #endregion

                    // If a change moved the last answered level elsewhere, the brief view of the
                    // previously shown level is hidden so only one stays visible.
                    if (bIsBeengaged && RoughlyVisibility == Visibility.Visible)
                    {
                        var tempLeInfo = GetLevelResultInfo(studentInfo.paperLevelList);
                        if (needShowLeInfo != tempLeInfo && needShowLeInfo != null)
                        {
                            needShowLeInfo.StudentResultRoughlyVisibility = Visibility.Collapsed;
                        }
                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, "试卷任务记录界面学生作答情况刷新失败: " + e, "", "");
            }
        }
        #endregion

        #region
        /// <summary>
        /// 获取作答过试题的结果信息
        /// </summary>
        /// <param name="paperLevelList"></param>
        /// <returns></returns>
        public LevelResultInfo GetLevelResultInfo(List<LevelResultInfo> paperLevelList)
        {
            // 返回的对象
            LevelResultInfo resultInfo = null;

            // Returns the last level in which any question group's resultList contains "1", "2" or
            // "3"; levels with no question groups are skipped, and null comes back when none
            // qualifies. Example: levels [A without such a value, B containing "2", C containing
            // "1"] give C.
            foreach (LevelResultInfo levelResultInfo in paperLevelList)
            {
                if (levelResultInfo.questionResultByFive == null || (levelResultInfo.questionResultByFive.Count <= 0)) continue;

                var bIsAnswer = false;

                foreach (FiveQuestionResult resultByFive in levelResultInfo.questionResultByFive)
                {
                    if (resultByFive.resultList.Contains("1") || resultByFive.resultList.Contains("2") ||
                        resultByFive.resultList.Contains("3"))
                    {
                        // 作答过的试题结果信息
                        bIsAnswer = true;
                    }
                }

                if (bIsAnswer)
                {
                    resultInfo = levelResultInfo;
                }
            }
            return resultInfo;
        }
        #endregion
        #region 停止当前试卷答题
        /// <summary>
        /// 停止当前试卷答题
        /// </summary>
        private void EndCurrentExercise()
        {
            // Only a set record whose result status is Exercising can be ended; otherwise nothing
            // happens.
            if ((_record == null) || PaperResult.status != PapperExerciseStatus.Exercising.EnumToString())
            {
                return;
            }

            // Exam papers ask with the exam confirmation text. The question is shown as OK/Cancel,
            // in the preparation show mode outside the teaching centre, and Cancel stops before
            // any request is sent.
            string errStr = TaskRecordLanguageFactory.LanguageKeys.TaskRecord_EndExercise;
            if (PaperType == PaperType.ExamPaper)
            {
                errStr = LanguageFactory.GetStringByKey("TaskRecord_ConfirmEndExam");
            }

            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                if (MsgBoxService.MsgBoxService.ShowMsg(errStr,
                    MsgButton.OkCancel) ==
                    MsgResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                if (MsgBoxService.MsgBoxService.ShowMsg(errStr, MsgButton.OkCancel, showMode: ShowModes.Prepare) ==
                    MsgResult.Cancel)
                {
                    return;
                }
            }

            // A stop-exercise control message goes to the class group, with the record id as
            // content and no receipt requested; the reply is handled by EndExercise_Callback.
            SendControlMessageReq req = new SendControlMessageReq
            {
                messageType = SendControlMessageReq.MessageTypeEnum.MT_STOPEXERCISE.EnumToString(),
                recipientType = SendControlMessageReq.RecipientTypeEnum.RT_CLASSGROUP.EnumToString(),
                classId = ClassId,
                needReceipt = "0",
                content = _record.courseRecordId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendControlMessageReq, SendControlMessageResp>()
                .GetJsonData(req, EndExercise_Callback, true);
        }
        #endregion

        #region 提前结束试卷答题回调
        // Success marks the view and the record as ended, hides republishing, removes the
        // countdown, shows a popup, stops the student status refresh, runs one last refresh and
        // then removes the auto-refresh timer so polling ends.
        private void EndExercise_Callback(bool isSuccess, SendControlMessageResp sendControlMessageResp, Exception arg3)
        {
            if (isSuccess)
            {
                DispatcherUtils.Invoke(() =>
                {
                    Status = PapperExerciseStatus.Ended.EnumToString();
                    _record.status = PapperExerciseStatus.Ended.EnumToString();
                    RepublishVisibility = Visibility.Collapsed;

                    // 取消倒计时显示
                    if (BdCountDown!= null && BdCountDown.Child!= null)
                    {
                        BdCountDown.Child = null;
                    }

                    // A publishType equal to "5" selects a different completion message key; every
                    // other value gets the paper message.
                    if (_paperResult.publishType.Equals("5"))
                    {
                        MsgBoxService.MsgBoxService.ShowPopupMsg(TaskRecordLanguageFactory.LanguageKeys.TaskRecord_GameExerciseFinishOk);
                    }
                    else
                    {
                        MsgBoxService.MsgBoxService.ShowPopupMsg(TaskRecordLanguageFactory.LanguageKeys.TaskRecord_PaperFinishOk);
                    }

                    if (StopRefreshStudentsStatusAction != null)
                    {
                        StopRefreshStudentsStatusAction();
                    }

                    #region 刷新最终状态
                    // This final refresh runs before the timer is removed, so the status shown is
                    // the server's state after ending.
                    RefreshPapperResult();
                    #endregion

                    if (_refreshResultsTimer != null)
                    {
                        _refreshResultsTimer.Stop();
                        _refreshResultsTimer.Elapsed -= RefreshResultsTimerOnElapsed;
                        _refreshResultsTimer = null;
                    }
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    // On failure a server message is preferred when resultCode is non-zero, else
                    // the exception text; when neither is present no message is shown. Only the
                    // exception message uses the preparation show mode outside the teaching
                    // centre.
                    var strModuleName = LanguageFactory.LanguageKeys.GlobalLanguage_Error;

                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                    {
                        if (sendControlMessageResp != null && sendControlMessageResp.serverResult != null &&
                            sendControlMessageResp.serverResult.resultCode != 0)
                        {
                            MsgBoxService.MsgBoxService.ShowMsg(sendControlMessageResp.serverResult.resultMessage,
                                MsgButton.OK,
                                strModuleName);
                        }
                        else if (arg3 != null)
                        {
                            MsgBoxService.MsgBoxService.ShowMsg(arg3.Message, MsgButton.OK, strModuleName);
                        }
                    }
                    else
                    {
                        if (sendControlMessageResp != null && sendControlMessageResp.serverResult != null &&
                            sendControlMessageResp.serverResult.resultCode != 0)
                        {
                            MsgBoxService.MsgBoxService.ShowMsg(sendControlMessageResp.serverResult.resultMessage,
                                MsgButton.OK,
                                strModuleName);
                        }
                        else if (arg3 != null)
                        {
                            MsgBoxService.MsgBoxService.ShowMsg(arg3.Message, MsgButton.OK, strModuleName, ShowModes.Prepare);
                        }
                    }
                });
            }
        }
        #endregion

        #region 重新发放作业
        /// <summary>
        /// 重新发放作业
        /// </summary>
        private void RePublishExercise()
        {
            // Resends the exercise message for the record with a blocking request. A server
            // ActivityEnd code gets its own popup; other failures show the returned error text. On
            // success the results are refreshed and a popup confirms.
            if ((Record == null) || string.IsNullOrEmpty(Record.courseRecordId))
            {
                return;
            }

            var req = new SendMessageAgainReq
            {
                messageType = MessageTypeEnum.EXERCISEPAPER.EnumToString(),
                messageId = Record.courseRecordId
            };

            SendMessageAgainResp resp;
            string errStr;
            bool success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SendMessageAgainReq, SendMessageAgainResp>
                ().GetJsonData(req, out resp, out errStr);
            if (success == false)
            {
                if (resp != null && resp.serverResult != null && resp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.ActivityEnd)
                {
                    MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ActivityCanNotResend"));
                    return;
                }

                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    MsgBoxService.MsgBoxService.ShowMsg(errStr,
                        MsgButton.OK);
                }
                else
                {
                    MsgBoxService.MsgBoxService.ShowMsg(errStr,
                        MsgButton.OK, showMode: ShowModes.Prepare);
                }
                return;
            }

            RefreshPapperResult();
            MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_AgainSendSuccess);
        }
        #endregion

        #region 创建试卷任务记录图表数据
        /// <summary>
        /// 创建试卷任务记录图表数据
        /// </summary>
        private void CreateChartData()
        {
            // The list is cleared even when there is no result, so an empty chart is shown instead
            // of stale items.
            AiChartDataList.Clear();

            if (_paperResult == null)
            {
                return;
            }

            // Four items are built in the order "3", "2", "1", "0", each paired with one count.
            // Negative counts show as 0, an item is enabled only when its count is above 0, and it
            // is checked when its id equals ChartSelectedItemID. The same ids are compared with
            // student status strings when filtering.
            AiChartItemData itemData = new AiChartItemData
            {
                ItemID = "3",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_Answered,
                ItemValue = PaperResult.answerCount > 0 ? PaperResult.answerCount : 0,
                ItemBrush = AiCharBrushes.Green,
                ChartItemIsChecked = (ChartSelectedItemID == "3"),
                ChartItemIsEnabled = PaperResult.answerCount > 0
            };
            AiChartDataList.Add(itemData);

            itemData = new AiChartItemData
            {
                ItemID = "2",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NoAnswer,
                ItemValue = PaperResult.notAnswerCount > 0 ? PaperResult.notAnswerCount : 0,
                ItemBrush = AiCharBrushes.Orange,
                ChartItemIsChecked = (ChartSelectedItemID == "2"),
                ChartItemIsEnabled = PaperResult.notAnswerCount > 0
            };
            AiChartDataList.Add(itemData);

            itemData = new AiChartItemData
            {
                ItemID = "1",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NotReceived,
                ItemValue = PaperResult.notReceiveCount > 0 ? PaperResult.notReceiveCount : 0,
                ItemBrush = AiCharBrushes.LightGray,
                ChartItemIsChecked = (ChartSelectedItemID == "1"),
                ChartItemIsEnabled = PaperResult.notReceiveCount > 0
            };
            AiChartDataList.Add(itemData);

            itemData = new AiChartItemData
            {
                ItemID = "0",
                ItemName = LanguageFactory.LanguageKeys.GlobalLanguage_NotParticipating,
                ItemValue = PaperResult.notJoinCount > 0 ? PaperResult.notJoinCount : 0,
                ItemBrush = AiCharBrushes.DarkGray,
                ChartItemIsChecked = (ChartSelectedItemID == "0"),
                ChartItemIsEnabled = PaperResult.notJoinCount > 0
            };
            AiChartDataList.Add(itemData);
        }
        #endregion

        #region 重新发放
        /// <summary>
        /// 重新发放
        /// </summary>
        /// <param name="bSendStandard">是否重新发送标准答案</param>
        /// <param name="bSendMark">是否重新发送评分公式</param>
        /// <param name="errMsg">返回错误消息</param>
        /// <returns></returns>
        public bool RebackPublishPapper(bool bSendStandard, bool bSendMark, bool bSendAnalyse, out string errMsg)
        {
            // Blocking request: bSendAnalyse fills sendBackNote, bSendStandard fills
            // sendBackAnswer and bSendMark fills sendBackResult, each as "1" or "0". It returns
            // the service's success flag, with the error text in errMsg.
            var req = new RebackPublishReq
            {
                classId = ClassId,
                publishId = Record.courseRecordId,
                sendBackNote = bSendAnalyse ? "1" : "0",
                sendBackAnswer = bSendStandard ? "1" : "0",
                sendBackResult = bSendMark ? "1" : "0",
            };

            RebackPublishResp resp;
            return BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RebackPublishReq, RebackPublishResp>
                ().GetJsonData(req, out resp, out errMsg);
        }
        #endregion

        #region SetResourceInfo

        /// <summary>
        /// 设置任务记录信息详情
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Must be called before the commands that need the record. A missing resource, missing
            // details or details that are not a GetPaperAnswerResultResp close the resource and
            // stop here.
            _currResourceInfo = resourceInfo;

            if ((resourceInfo == null) || (resourceInfo.ResourceDetails == null))
            {
                if (_currResourceInfo != null)
                {
                    _currResourceInfo.Close();
                }
                return;
            }

            // Reserve holds either an OutdatedCourseRecord or an ExamInfo; whichever cast fails
            // yields null and is handled by the ternaries below.
            _record = _currResourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            var examInfo = _currResourceInfo.AddInfo.Reserve as ExamInfo;
            var paperResult = resourceInfo.ResourceDetails as GetPaperAnswerResultResp;
            if (paperResult == null)
            {
                _currResourceInfo.Close();
                return;
            }

            // Exam resources take their ids and class from ExamInfo. Writing Record.courseRecordId
            // goes through the lazy getter, so an empty record is created to carry the publish id
            // used by later requests.
            if (_currResourceInfo.TypeInfo.TypeHot == HotType.HtExam)
            {
                ExamCenterShow = Visibility.Visible;
                ExamCenterHide = Visibility.Collapsed;

                PublishId = examInfo != null ? examInfo.publishId : "";
                PaperId = examInfo != null ? examInfo.paperId : "";
                Record.courseRecordId = PublishId;

                PaperType = PaperType.ExamPaper;
                ClassId = examInfo != null ? examInfo.classId : "";
            }
            else
            {
                ExamCenterShow = Visibility.Collapsed;
                ExamCenterHide = Visibility.Visible;

                // For other resource types both PublishId and PaperId come from the record's
                // courseRecordId, and the class from the record.
                PublishId = _record != null ? _record.courseRecordId : "";
                PaperId = _record != null ? _record.courseRecordId : "";
                PaperType = PaperType.ExercisePaper;
                ClassId = _record != null ? _record.classId : "";
            }

            // The auto-group result area is shown only when the response carries an autoGroupId.
            AutoGroupResultHide = string.IsNullOrEmpty(paperResult.autoGroupId)
                ? Visibility.Collapsed
                : Visibility.Visible;
            GetPaperResultDetails.ConvertResult(ref paperResult, IsComparisonAnswer);

            // Initial load: the response's students go into the cache and the insert timer starts.
            SlowlyShowResult(paperResult);

            #region 定时刷新
            // The auto-refresh timer is created but not started here. It is first started by the
            // IsRefreshing setter when the initial insert finishes and refreshing turns false.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                && PaperResult != null
                && PaperResult.status == PapperExerciseStatus.Exercising.EnumToString())
            {
                _refreshResultsTimer = new Timer()
                {
                    AutoReset = false,
                    Interval = 3000,
                };
                _refreshResultsTimer.Elapsed += RefreshResultsTimerOnElapsed;
            }
            #endregion
        }

        // Pool-thread tick: it marks the refresh as automatic and runs the refresh on the
        // dispatcher.
        private void RefreshResultsTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            IsAutoRefresh = true;
            DispatcherUtils.Invoke(RefreshPapperResult);
        }

        #endregion

        #region 是否需要下载完成
        /// <summary>
        /// 是否需要下载完成
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // This view never waits for a download.
            return false;
        }
        #endregion
        #region 资源释放
        /// <summary>
        /// 资源释放
        /// </summary>
        public override void Dispose()
        {
            // Timers are stopped and unhooked first so no tick can run against the cleared caches
            // below.
            if (_timerInsert != null)
            {
                _timerInsert.Stop();
                _timerInsert.Elapsed -= TimerInsertOnElapsed;
                _timerInsert = null;
            }

            if (_refreshResultsTimer != null)
            {
                _refreshResultsTimer.Stop();
                _refreshResultsTimer.Elapsed -= RefreshResultsTimerOnElapsed;
                _refreshResultsTimer = null;
            }

            if (_tempGroupInfos != null)
            {
                _tempGroupInfos.Clear();
                _tempGroupInfos = null;
            }

            if (_tempStudentInfos != null)
            {
                _tempStudentInfos.Clear();
                _tempStudentInfos = null;
            }

            if (_oldSelectStudents != null)
            {
                _oldSelectStudents.Clear();
                _oldSelectStudents = null;
            }

            // Removes the two registrations made in the constructor, matched by key and owner.
            Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //unregister
            messanger.UnRegister(SystemMsg.MSG_CLOSEPAPERWINAFTERDELETED, this);
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);

            // Reading PaperResult here creates an empty result if none exists before disposing it.
            PaperResult.Dispose();
            base.Dispose();
        }
        #endregion

        #region 设置选择学生的控件状态
        /// <summary>
        /// 设置选择学生的控件状态
        /// </summary>
        /// <param name="visibility">显示状态</param>
        public void SetSelectStudentControlVisibility(Visibility visibility)
        {
            // Only students already displayed are changed; cached students get the selection
            // control when they are inserted.
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            foreach (GroupInfo groupInfo in PaperResult.groupInfoList)
            {
                //改变可见性
                if ((groupInfo.student4GroupList != null) && (groupInfo.student4GroupList.Count > 0))
                {
                    foreach (GroupStudent student in groupInfo.student4GroupList)
                    {
                        student.SelectStudentVisibility = visibility;
                    }
                }
            }
        }
        #endregion
        #region 设置默认选择的学生
        /// <summary>
        /// 设置默认选择的学生
        /// </summary>
        public void SetDefaultSelectStudent()
        {
            // Only works when the resource's Reserve is an OutdatedCourseRecord. Every displayed
            // student is unchecked, then checked when its id appears in the record's
            // SelectStudetIdList; an empty or null list leaves all unchecked.
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            if (_currResourceInfo == null || _currResourceInfo.AddInfo == null || !(_currResourceInfo.AddInfo.Reserve is OutdatedCourseRecord))
            {
                return;
            }

            OutdatedCourseRecord record = _currResourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            foreach (GroupInfo groupInfo in PaperResult.groupInfoList)
            {
                //判断哪些需要选中
                if ((groupInfo.student4GroupList != null) && (groupInfo.student4GroupList.Count > 0))
                {
                    foreach (GroupStudent student in groupInfo.student4GroupList)
                    {
                        student.IsChecked = false;

                        #region 设置选择的图片
                        if (record.SelectStudetIdList != null && record.SelectStudetIdList.Count > 0)
                        {
                            foreach (var s in record.SelectStudetIdList)
                            {
                                if (student.studentId == s)
                                {
                                    student.IsChecked = true;
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
        }
        #endregion

        #region 定时动态添加学生
        /// <summary>
        /// 试卷记录界面动态查找新增学生
        /// </summary>
        /// <returns></returns>
        public bool QueryStudentInfo(string status, int addCount = 1)
        {
            // Shows up to addCount more students matching status, where an empty status matches
            // everyone and worked also matches commited. It returns false once the last group has
            // nothing more to offer and true otherwise. When filtering, GetAllGroupInfo first adds
            // shells for cached groups so matches have a group to join.
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(status) && (_tempGroupInfos != null) && (_tempGroupInfos.Count > 0))
            {
                GetAllGroupInfo();
            }

            var nCount = 0;
            var bNoneVisible = true;
            var helper = new PaperTaskRecordHelp();
            //判断本组是否有显示学生
            foreach (var groupInfo in PaperResult.groupInfoList)
            {

                Visibility visibility = Visibility.Collapsed;
                if (groupInfo.student4GroupList == null)
                {
                    groupInfo.student4GroupList = new ObservableCollection<GroupStudent>();
                }
                var bIsAnyStudentVisibility = false;
                // 标记本组添加了学生
                var bIsGroupAnyAddStudent = false;
                // 检验新增学生显示
                foreach (var studentGroup in groupInfo.student4GroupList)
                {
                    // Hidden students are re-evaluated against the filter and counted when they
                    // become visible; already visible students only keep their group visible.
                    if (studentGroup.IsVisibility != Visibility.Visible)
                    {
                        helper.SetStudentResultStatus(studentGroup, RoughlyVisibility, StudentScoreHide);
                        if (string.IsNullOrEmpty(status))
                        {
                            studentGroup.IsVisibility = Visibility.Visible;
                        }
                        else
                        {
                            studentGroup.IsVisibility = studentGroup.status == status ? Visibility.Visible : Visibility.Collapsed;
                            if (studentGroup.status != status &&
                                status == ParticipateStatus.worked.EnumToString())
                            {
                                studentGroup.IsVisibility = studentGroup.status == ParticipateStatus.commited.EnumToString() ? Visibility.Visible : Visibility.Collapsed;
                            }
                        }
                        // 判断学生是否有显示 
                        if (studentGroup.IsVisibility != Visibility.Visible)
                        {
                            continue;
                        }
                        nCount++;
                        bIsAnyStudentVisibility = true;
                        bIsGroupAnyAddStudent = true;
                        visibility = Visibility.Visible;
                        if (nCount >= addCount)
                        {
                            break;
                        }
                    }
                    else
                    {
                        visibility = Visibility.Visible;
                    }
                }

                // 增加学生
                if (!bIsGroupAnyAddStudent)
                {
                    List<GroupStudent> tempStudents = GetStudentInfo(status, groupInfo.groupId, addCount - nCount);
                    if (tempStudents != null)
                    {
                        foreach (GroupStudent student in tempStudents)
                        {
                            nCount++;
                            bIsAnyStudentVisibility = true;
                            visibility = Visibility.Visible;

                            // 调查问卷界面
                            if (IsComparisonAnswer)
                            {
                                student.SelectStudentVisibility = Visibility.Visible;
                            }

                            helper.SetStudentResultStatus(student, RoughlyVisibility, StudentScoreHide);
                            groupInfo.student4GroupList.Add(student);

                            if (nCount >= addCount)
                            {
                                break;
                            }
                        }

                    }
                }

                groupInfo.IsGroupVisibility = visibility;

                // 判断是否最后一个
                if (PaperResult.groupInfoList.Last().groupId == groupInfo.groupId && !bIsGroupAnyAddStudent)
                {
                    List<GroupStudent> tempStudents = GetStudentInfo(status, groupInfo.groupId, 1, false);
                    if (tempStudents == null || !tempStudents.Any())
                    {
                        bNoneVisible = false;
                    }

                }
                // The loop stops at the first group where any student became visible, so one call
                // fills at most one group.
                if (bIsAnyStudentVisibility)
                {
                    break;
                }
            }

            return bNoneVisible;
        }

        #endregion

        #region 设置当前任务记录界面的学生都不可见
        /// <summary>
        /// 设置当前任务记录界面的学生都不可见
        /// </summary>
        public void SetStudentInfoCollapsed()
        {
            // Hides every displayed group and student without removing any; missing student lists
            // are created so later filters can add to them.
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            foreach (var groupInfo in PaperResult.groupInfoList)
            {
                if (groupInfo.student4GroupList == null)
                {
                    groupInfo.student4GroupList = new ObservableCollection<GroupStudent>();
                }
                groupInfo.IsGroupVisibility = Visibility.Collapsed;
                foreach (var studentGroup in groupInfo.student4GroupList)
                {
                    studentGroup.IsVisibility = Visibility.Collapsed;
                }
            }
        }
        #endregion

        #region 获取所有组信息

        /// <summary>
        /// 获取所有组信息
        /// </summary>
        public void GetAllGroupInfo()
        {
            // Adds a collapsed, empty shell for each cached group not yet displayed, matched by
            // groupId. _tempGroupInfos must not be null.
            foreach (GroupInfo tempGroup in _tempGroupInfos)
            {
                if (PaperResult.groupInfoList.Where(o => o.groupId == tempGroup.groupId).Any())
                {
                    continue;
                }

                GroupInfo groupInfo = new GroupInfo
                {
                    groupId = tempGroup.groupId,
                    groupName = tempGroup.groupName,
                    groupNo = tempGroup.groupNo,
                    IsGroupVisibility = Visibility.Collapsed,
                    student4GroupList = new ObservableCollection<GroupStudent>()
                };

                PaperResult.groupInfoList.Add(groupInfo);
            }
        }

        #endregion

        /// <summary>
        /// 获取指定小组的学生信息
        /// </summary>
        /// <param name="status">过滤条件: commited 已完成 worked 未完成</param>
        /// <param name="groupId">小组Id</param>
        /// <returns></returns>
        public List<GroupStudent> GetStudentInfo(string status, string groupId, int addCount, bool isRemove = true)
        {
            // 符合条件的情况下返回 缓存 组信息找不到返回 null
            if (string.IsNullOrEmpty(status) || _tempGroupInfos == null || _tempGroupInfos.Count <= 0)
            {
                // Returns null without a status filter or when nothing is cached. Otherwise it
                // gives up to addCount students of the group whose status matches (worked also
                // matches commited), skipping students already displayed in any group.
                return null;
            }
            // 遍历取得组信息
            List<GroupInfo> tempGroupInfos = _tempGroupInfos.Where(o => o.groupId == groupId).ToList();
            if (!tempGroupInfos.Any())
            {
                return null;
            }

            GroupInfo groupInfo = tempGroupInfos[0];
            if (groupInfo.student4GroupList == null || groupInfo.student4GroupList.Count <= 0)
            {
                return null;
            }
            //缓存原始数据 以免直接修改原始数据
            ObservableCollection<GroupStudent> tempGroupStudent = new ObservableCollection<GroupStudent>();
            // Iterating a copy lets matches be removed from the cached collection inside the loop;
            // removing from the collection being enumerated would throw.
            foreach (GroupStudent student in groupInfo.student4GroupList)
            {
                tempGroupStudent.Add(student);
            }

            //遍历搜索指定数量的状态学生个数
            var groupStudents = new List<GroupStudent>();
            var nCount = 0;
            foreach (var student in tempGroupStudent)
            {
                var bIsContainCondition = false;
                if (student != null)
                {
                    if (status == student.status
                        || ((status == ParticipateStatus.worked.EnumToString()) &&
                            (student.status == ParticipateStatus.commited.EnumToString())))
                    {
                        #region 判断学生是否在任务记录界面已经显示
                        foreach (GroupInfo info in PaperResult.groupInfoList)
                        {
                            if (info.student4GroupList == null || info.student4GroupList.Count <= 0)
                            {
                                continue;
                            }

                            if (info.student4GroupList.Where(o => o.studentId == student.studentId).ToList().Any())
                            {
                                bIsContainCondition = true;
                            }
                        }
                        if (bIsContainCondition)
                        {
                            continue;
                        }
                        // The limit is checked only for matching, not-yet-displayed students.
                        // Example: with addCount 2 and matches s2, s4, s5 it returns s2 and s4 and
                        // stops on reaching s5.
                        if (nCount >= addCount)
                        {
                            break;
                        }
                        #endregion

                        groupStudents.Add(student);
                        if (isRemove)
                            groupInfo.student4GroupList.Remove(student);
                        nCount++;
                    }
                }
            }

            // A cached group left empty is removed from the cache, so FetchNextStudent and later
            // lookups skip it.
            if (groupInfo.student4GroupList == null || groupInfo.student4GroupList.Count <= 0)
            {
                _tempGroupInfos.Remove(groupInfo);
            }

            return groupStudents;
        }


        /// <summary>
        /// 设置指定小组的任务记录界面中学生的可见性 (用于切换显示状态)
        /// </summary>
        /// <param name="groupId"></param>
        public void SetSpecificGroupStudentVisibility(string groupId)
        {
            //判断本组是否有显示学生
            List<GroupInfo> groupInfos =
                PaperResult.groupInfoList.Where(o => o.groupId == groupId).ToList();
            // Applies the chart filter to one displayed group: it needs the group to be shown and
            // a chart item selected. Existing students stay visible only when their status equals
            // the selected id, then up to 1000 matching cached students are added.
            if (!groupInfos.Any())
            {
                return;
            }

            if (string.IsNullOrEmpty(ChartSelectedItemID))
            {
                return;
            }

            // 判断是否第一次切换
            if (groupInfos[0].student4GroupList == null)
            {
                groupInfos[0].student4GroupList = new ObservableCollection<GroupStudent>();
            }

            foreach (GroupStudent studentGroup in groupInfos[0].student4GroupList) //编辑已存在的学生
            {
                if (!string.IsNullOrEmpty(ChartSelectedItemID))
                {
                    studentGroup.IsVisibility = studentGroup.status == ChartSelectedItemID
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }
                else
                {
                    studentGroup.IsVisibility = Visibility.Visible;
                }
            }

            //增加学生
            List<GroupStudent> tempStudents = GetStudentInfo(ChartSelectedItemID, groupId, 1000);
            if (tempStudents != null)
            {
                foreach (GroupStudent student in tempStudents) //新增学生
                {
                    groupInfos[0].student4GroupList.Add(student);
                }
            }

            // Every student in the group gets the current display mode and, in comparison mode,
            // the selection control. The group stays visible only when at least one student is.
            var helper = new PaperTaskRecordHelp();
            Visibility bIsVisibility = Visibility.Collapsed;
            foreach (GroupStudent student in groupInfos[0].student4GroupList)
            {
                helper.SetStudentResultStatus(student, RoughlyVisibility, StudentScoreHide);
                if (IsComparisonAnswer)
                {
                    student.SelectStudentVisibility = Visibility.Visible;
                }
                if (student.IsVisibility == Visibility.Visible)
                {
                    bIsVisibility = Visibility.Visible;
                }
            }

            groupInfos[0].IsGroupVisibility = bIsVisibility;
        }
        #region 在试卷任务记录中排序学生
        /// <summary>
        /// 在试卷任务记录中排序学生
        /// </summary>
        public void PaperStudentOrderBy()
        {
            // Sorting is delegated to PaperTaskRecordHelp group by group; students still in the
            // cache are not sorted.
            if ((PaperResult == null) || (PaperResult.groupInfoList == null) || (PaperResult.groupInfoList.Count <= 0))
            {
                return;
            }

            PaperTaskRecordHelp helper = new PaperTaskRecordHelp();
            foreach (GroupInfo groupInfo in PaperResult.groupInfoList)
            {
                helper.StudentOrderBy(groupInfo.student4GroupList);
            }
        }
        #endregion
        #region 获取选择的学生
        /// <summary>
        /// 获取选择的学生
        /// </summary>
        /// <returns></returns>
        public List<GroupStudent> GetSelectedStudentList()
        {
            // Collects every displayed student followed by every cached student, without looking
            // at IsChecked; the result is empty when there is no group list.
            List<GroupStudent> needLoadGroupStudents = new List<GroupStudent>();
            if (PaperResult != null)
            {
                if (PaperResult.groupInfoList != null)
                {
                    foreach (GroupInfo info in PaperResult.groupInfoList)
                    {
                        foreach (GroupStudent student in info.student4GroupList)
                        {
                            needLoadGroupStudents.Add(student);
                        }
                    }

                    if (_tempGroupInfos.IsNotEmpty())
                    {
                        foreach (GroupInfo info in _tempGroupInfos)
                        {
                            foreach (GroupStudent student in info.student4GroupList)
                            {
                                needLoadGroupStudents.Add(student);
                            }
                        }
                    }
                }
            }

            return needLoadGroupStudents;
        }
        #endregion
        #endregion

    }
}
