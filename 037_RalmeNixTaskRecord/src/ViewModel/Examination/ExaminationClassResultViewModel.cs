/*
 * Shows one class's answers to a published paper. The record's courseRecordId and classId identify
 * the data, which is fetched through the JSON data service. The first load replaces PaperResult,
 * counts answered and unanswered students, rebuilds the unsubmitted-groups list and starts a
 * one-shot 3-second timer. While AutoRefreshEnable is set and the paper status is Exercising, each
 * tick fetches again in the background. Those results are merged into the existing group and
 * student objects instead of replacing them, and the timer is re-armed after every background
 * callback. A comparison list of checked students is shared with ExamRatioLibraryViewModel; it is
 * updated from a command, from MSG_ADDANSWERRATION messages and when the comparison view closes.
 * LoadCommand must run first, and Dispose unregisters the message and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Language;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.View.Examination;
using RalmeNix.TaskRecord.ViewModel.Papper;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Application = System.Windows.Application;
using GetRecordOfTeachingActivity = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using OutdatedCourseRecord = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord;

namespace RalmeNix.TaskRecord.ViewModel.Examination
{
    public class ExaminationClassResultViewModel: ViewModelBase
    {
        /// <summary>
        /// Backing field for PaperResult. It is replaced as a whole by a foreground load and only
        /// mutated in place by a background refresh, so bindings to its groups and students survive
        /// polling.
        /// </summary>
        private GetPaperAnswerResultResp _paperResult;
        private ICommand _loadCommand;
        /// <summary>
        /// 已答题人数
        /// </summary>
        private string _answeredNum;
        /// <summary>
        /// 未答题人数
        /// </summary>
        private string _notAnsweredNum;
        /// <summary>
        /// Holds the courseRecordId and classId that both build each request and filter incoming
        /// comparison messages.
        /// </summary>
        private readonly OutdatedCourseRecord _answerResultMode;
        /// <summary>
        /// Created once in the constructor and reused each time the comparison view opens, so its
        /// Student4GroupList persists between openings; it is disposed together with this view
        /// model.
        /// </summary>
        private readonly ExamRatioLibraryViewModel _examRatioLibraryViewModel;
        /// <summary>
        /// Set only by SelectedStudents. Once true, InitAnsweredNum shows only answered students
        /// whose id is in _selectStudentIdList.
        /// </summary>
        private bool _bHasSelectStudent;
        /// <summary>
        /// Holds either an explicit selection from SelectedStudents or, while no selection is
        /// active, the ids of every answered student as rebuilt by InitAnsweredNum.
        /// </summary>
        private List<string> _selectStudentIdList;
        public TeachChildTaskInfo ChildTaskInfo { get; set; }
        public List<string> SelectStudentIdList
        {
            get
            {
                // Created on first read, so callers never receive null from this getter.
                return _selectStudentIdList ?? (_selectStudentIdList = new List<string>());
            }
            set
            {
                _selectStudentIdList = value;
            }
        }
        private string _rationNum;
        private ICommand _stuResultClickCommand;
        private ICommand _openRatioLibrary;
        private ICommand _addAnswerRationCommand;
        private Visibility _answerRatioVisibility;
        /// <summary>
        /// Returns the instance itself, so lock(SyncRoot) is lock(this); the foreground and
        /// background callbacks serialize on it.
        /// </summary>
        protected object SyncRoot
        {
            get
            {
                return this;
            }
        }
        /// <summary>
        /// 是否自动刷新
        /// </summary>
        public bool AutoRefreshEnable { get; set; }
        public GetPaperAnswerResultResp PaperResult
        {
            get
            {
                // A null backing field is replaced by an empty response, so callers reach its
                // groupInfoList without a null check on PaperResult itself.
                return _paperResult ?? (_paperResult = new GetPaperAnswerResultResp());
            }
            set
            {
                // Notifies only when a different response object is assigned; in-place changes
                // made by RefreshSummaryResult raise nothing here.
                if(_paperResult != value)
                {
                    _paperResult = value;
                    RaisePropertyChanged("PaperResult");
                }
            }
        }


        public Visibility AnswerRatioVisibility
        {
            get
            {
                return _answerRatioVisibility;
            }
            set
            {
                _answerRatioVisibility = value;
                RaisePropertyChanged("AnswerRatioVisibility");
            }
        }
        public string AnsweredNum
        {
            get
            {
                return _answeredNum;
            }
            set
            {
                _answeredNum = value;
                RaisePropertyChanged("AnsweredNum");
            }
        }
        public string NotAnsweredNum
        {
            get
            {
                return _notAnsweredNum;
            }
            set
            {
                _notAnsweredNum = value;
                RaisePropertyChanged("NotAnsweredNum");
            }
        }
        public string RationNum
        {
            get
            {
                return _rationNum;
            }
            set
            {
                _rationNum = value;
                RaisePropertyChanged("RationNum");
            }
        }


        /// <summary>
        /// Remembers the last value given to SetScoreVisiable, because a foreground load brings new
        /// student objects that must have it applied again.
        /// </summary>
        private Visibility _scoreVisiable = Visibility.Collapsed;

        /// <summary>
        /// True until the first foreground callback. It makes later LoadCommand runs refresh in the
        /// background, and it ensures the timer is started from the first callback only.
        /// </summary>
        private bool _firstLoad = true;

        /// <summary>
        /// With AutoReset false the timer fires once per Start, so each tick must re-arm it; this
        /// keeps at most one polling request in flight. System.Timers raises Elapsed on a pool
        /// thread, which is why UI-bound changes go through DispatcherUtils.Invoke.
        /// </summary>
        private readonly Timer _refreshTimer = new Timer(3000) {AutoReset = false};
        public ExaminationClassResultViewModel(OutdatedCourseRecord taskRecord)
        {
            _answerResultMode = taskRecord;
            _examRatioLibraryViewModel = new ExamRatioLibraryViewModel(taskRecord);

            // The comparison entry is shown only in the teaching centre in Self teach mode.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
            {
                AnswerRatioVisibility = ContextService.AddInDataCtx.TeachModel == TeachModel.Self ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                AnswerRatioVisibility =  Visibility.Collapsed;
            }


            #region 注册消息

            // The handler is registered with this instance as its owner, and Dispose unregisters
            // it by the same message key and owner.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<AddRatioParam>(QuestionMessage.MSG_ADDANSWERRATION, AddAnswerRation,this);

            #endregion


        }

        public ICommand LoadCommand
        {
            get
            {
                // Commands are created lazily and cached, so the view always binds to the same
                // instance.
                return _loadCommand ?? (_loadCommand = new RelayCommand(LoadCommand_Execute));
            }
        }
        public ICommand StuResultClickCommand
        {
            get
            {
                return _stuResultClickCommand ?? (_stuResultClickCommand = new RelayCommand<GroupStudent>(StuResultClickCommand_Execute));
            }
        }
        public ICommand OpenRatioLibraryCommand
        {
            get
            {
                return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(OpenRatioLibrary_Execute));
            }
        }
        public ICommand AddAnswerRationCommand
        {
            get
            {
                return _addAnswerRationCommand ?? (_addAnswerRationCommand = new RelayCommand(AddAnswerRationCommandExec));
            }
        }

        /// <summary>
        /// The first run does a full load that replaces PaperResult and starts polling; any later
        /// run, for example when the view loads again, merges a fresh result into the objects
        /// already shown.
        /// </summary>
        private void LoadCommand_Execute()
        {
            GetExaminationClassResult(!_firstLoad);
        }
        /// <summary>
        /// Reads the hot type of the first resource of ChildTaskInfo, so ChildTaskInfo must be set
        /// and hold at least one resource. Test yields "19" and any other type yields "2"; the
        /// result is passed as the detail request's ContentType.
        /// </summary>
        private string GetPaperType()
        {
            var hot =
                    BusinessFactory.GetInstance()
                                   .GetResourceTypeService()
                                   .GetHotTypeBySubContentType(ChildTaskInfo.Resources[0].SubContentType);
            if (hot == HotType.Test)
            {
                return "19"; 
            }
            else
            {
                return "2";
            }
        }
        private void StuResultClickCommand_Execute(GroupStudent student)
        {
            // Only students in NotReply or Replyed status have details to open; for any other
            // status a prompt is shown and nothing else happens.
            if (student.status != EnumUtils.EnumToString(ParticipateStatus.NotReply)
                &&student.status != EnumUtils.EnumToString(ParticipateStatus.Replyed)
                )
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TaskRecord_StudentNotAnswer,
                                      MsgButton.YesNo, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter?ShowModes.CenterInCase:ShowModes.CenterInCanvas);
                return;
            }

            // AllStudentList comes from GetSelectedStudentList(true), so it holds only Replyed
            // students from every group, not the current selection.
            var tempSp = new StudentResultParam() { CurrentStudent = student, ClassId = _answerResultMode.classId, AllStudentList = GetSelectedStudentList(true), PublishId = _answerResultMode.courseRecordId, SourceType = EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.实施), ContentType = GetPaperType() };

            // Describes the detail page as a dialog resource titled with the student's name. It
            // has an empty URI and the course record id as its Id.
            var tempR = new ResourceInfo
            {
                Title = string.Format( LanguageFactory.LanguageKeys.TaskRecord_AnswerDetails,student.studentName),//学生作答结果
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo { FileExtension = "", TypeHot = HotType.ExaminationClassResult },
                UriInfo = new ResourceUriInfo { IsStream = false, Uri = "" },
                Id = _answerResultMode.courseRecordId,
                ShowType = ResourceShowType.Dialog
            };
            // In the Resource environment the detail opens through the resource loader as a modal
            // dialog over the owner window; in any other environment it goes through the
            // teach-center service.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Resource)
            {
                PlayerFactory.GetResourceLoader(tempR, ResourceEnvironment.Resource, ResourceShowType.Dialog, tempSp, ResourceFlowEnum.Jumped).ShowAsDialog(OwnWindowService.GetOwnWindow(), ResourceJoint.App4, ResourceLevel.Normal, true);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(tempR, ResourceShowType.Dialog, tempSp);
            }
        }
        private void OpenRatioLibrary_Execute()
        {
            // At least two comparison students are required: RationNum "" or "1" shows the prompt,
            // while "3" continues. RationNum is only ever set to a count or "", so int.Parse
            // receives digits here.
            if (string.IsNullOrEmpty(RationNum) || int.Parse(RationNum) < 2)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Least2Students"),
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter?ShowModes.CenterInCase:ShowModes.CenterInCanvas);
                return;
            }
            // The shared comparison view model gets the current result and task each time, because
            // a background refresh may have changed them since the last opening.
            _examRatioLibraryViewModel.PaperResult = PaperResult;
            _examRatioLibraryViewModel.ChildTaskInfo = ChildTaskInfo;

            var ratioView = new ExamRatioLibraryView();
            ratioView.DataContext = _examRatioLibraryViewModel;
            // The close handler writes the comparison list back into the result's check marks.
            ratioView.CloseEvent += ViewOnCloseEvent;
            CoreFactory.GetInstance()
                        .GetServiceFactory<ITeachCenterService>().LoadMedia(ratioView,null,ResourceJoint.Popup,null,ResourceLevel.Normal);
        }

        /// <summary>
        /// After the comparison view closes, every student in PaperResult becomes checked exactly
        /// when their id appears in the comparison list. If that list is null, the check marks stay
        /// as they are and RationNum is cleared. The handler always returns true.
        /// </summary>
        private bool ViewOnCloseEvent(object sender)
        {
            var times = 0;

            if (_examRatioLibraryViewModel.Student4GroupList != null)
            {
                // The count comes from the comparison list itself, not from matches in
                // PaperResult: three entries give "3", while an empty list gives "".
                times = _examRatioLibraryViewModel.Student4GroupList.Count;

                foreach (var item in PaperResult.groupInfoList)
                {
                    foreach (var groupStudent in item.student4GroupList)
                    {
                        var isExist = false;
                        foreach (var student in _examRatioLibraryViewModel.Student4GroupList)
                        {
                            if (groupStudent.studentId == student.studentId)
                            {
                                isExist = true;
                                break;
                            }
                        }
                        if (isExist)
                        {
                            groupStudent.IsChecked = true;
                        }
                        else
                        {
                            groupStudent.IsChecked = false;
                        }
                    }
                }

            }
            RationNum = times > 0 ? times.ToString() : "";
            return true;
        }

        /// <summary>
        /// Returns the ids of the comparison list, or a new empty list when there is none, so
        /// callers never get null.
        /// </summary>
        public List<string> GetRationStudents()
        {
            if (_examRatioLibraryViewModel.Student4GroupList != null)
            {
               return _examRatioLibraryViewModel.Student4GroupList.Select(groupStudent => groupStudent.studentId).ToList();
            }

            return new List<string>();
        }

        /// <summary>
        /// Handles a check or uncheck of one student sent by message. Messages for another course
        /// record or class, or arriving before any groups are loaded, are ignored. After the flag
        /// is set, the comparison list is rebuilt from all checked students.
        /// </summary>
        private void AddAnswerRation(AddRatioParam param)
        {
            if(PaperResult == null || PaperResult.groupInfoList.IsEmpty())
            {
                return;
            }

            if (!object.Equals(param.PublishId, _answerResultMode.courseRecordId)
                || !object.Equals(param.ClassId, _answerResultMode.classId))
            {
                return;
            }

            foreach (var item in PaperResult.groupInfoList)
            {
                foreach (var student in item.student4GroupList)
                {
                    if (student.studentId == param.StudentId)
                    {
                        student.IsChecked = param.IsCheck;
                        // The break leaves only the inner loop, so a student with the same id in
                        // another group is updated as well.
                        break;
                    }
                }
            }

            AddAnswerRationCommandExec();

        }
        /// <summary>
        /// Rebuilds the comparison list from scratch out of every checked student. Clones are used
        /// with IsChecked cleared, so check state in the comparison view stays separate from the
        /// result list. Two checked students give RationNum "2" and none give "". A clone that is
        /// not a GroupStudent is skipped and not counted.
        /// </summary>
        private void AddAnswerRationCommandExec()
        {
            ObservableCollection<GroupStudent> student4GroupList = new ObservableCollection<GroupStudent>();
            var times = 0;
            foreach (var item in PaperResult.groupInfoList)
            {
                foreach (var groupStudent in item.student4GroupList)
                {
                    if (groupStudent.IsChecked)
                    {
                        var clone = groupStudent.Clone() as GroupStudent;
                        if(clone != null)
                        {
                            clone.IsChecked = false;
                            student4GroupList.Add(clone);
                            times++;
                        }
                        
                    }
                }

            }
            _examRatioLibraryViewModel.Student4GroupList = student4GroupList;
            RationNum = times > 0 ? times.ToString() : "";
        }

        private void GetExaminationClassResult(  bool bBackground = false)
        {
            // The tick handler is detached before the request goes out, so no tick can start a
            // second request; each callback attaches it again.
            _refreshTimer.Elapsed -= RefreshTimerOnElapsed;
            var reqParam = new GetPaperAnswerResultReq {publishId = _answerResultMode.courseRecordId, classId = _answerResultMode.classId};
            IService<GetPaperAnswerResultReq, GetPaperAnswerResultResp> respService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperAnswerResultReq, GetPaperAnswerResultResp>();
            // A background request goes to the merging callback and a foreground one to the
            // replacing callback; both use the same request built from the record's ids.
            if (bBackground)
            {
                respService.GetJsonData(reqParam, RefreshGetResult_Callback,true);
            }
            else
            {
                respService.GetJsonData(reqParam, GetPapperResult_Callback, true);
            }
        }



        /// <summary>
        /// Holds copies of the groups that have at least one student outside NotReply and Replyed
        /// status, listing only those students; it is rebuilt by InitAnsweredNum.
        /// </summary>
        private ObservableCollection<GroupInfo> _unsubmitStudentList;
        public ObservableCollection<GroupInfo> UnsubmitStudentList
        {
            get { return _unsubmitStudentList ?? (_unsubmitStudentList = new ObservableCollection<GroupInfo>()); }
            set
            {
                _unsubmitStudentList = value;
                RaisePropertyChanged("UnsubmitStudentList");
            }
        }
        /// <summary>
        /// Full load. The response is converted with isPad true only in the teach center in Self
        /// mode. Then, on the UI thread under the lock, it becomes PaperResult, the stored score
        /// visibility is applied again and the counts are rebuilt.
        /// </summary>
        private void GetPapperResult_Callback(bool isSuccess, GetPaperAnswerResultResp resp, Exception arg3)
        {

            var isPad = (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                && ContextService.AddInDataCtx.TeachModel == TeachModel.Self);

            GetPaperResultDetails.ConvertResult(ref resp, isPad);
            DispatcherUtils.Invoke(() =>
            {
                lock (SyncRoot)
                {
                    PaperResult = resp;
                    SetScoreVisiable(_scoreVisiable);
                    InitAnsweredNum();
                    // Only the first full load starts polling; removing the handler before adding
                    // it keeps exactly one subscription.
                    if (_firstLoad)
                    {
                        _firstLoad = false;
                        _refreshTimer.Elapsed -= RefreshTimerOnElapsed;                       
                        _refreshTimer.Elapsed += RefreshTimerOnElapsed;
                        _refreshTimer.Start();
                    }
                }
            });
        }


        /// <summary>
        /// Copies only the summary fields into the existing PaperResult and leaves groupInfoList
        /// alone, so bound student objects are kept. The status copied here is what IsExercising
        /// reads on the next tick.
        /// </summary>
        private void RefreshSummaryResult(GetPaperAnswerResultResp resp)
        {
            PaperResult.answerCount = resp.answerCount; 
            PaperResult.canResubmit = resp.canResubmit; 
            PaperResult.coverPath = resp.coverPath; 
            PaperResult.examName  = resp.examName;
            PaperResult.finishTime = resp.finishTime;
            PaperResult.isAllowEval = resp.isAllowEval;
            PaperResult.isSendBackAnswer = resp.isSendBackAnswer;
            PaperResult.isSendBackNote = resp.isSendBackNote;
            PaperResult.isSendBackResult = resp.isSendBackResult;
            PaperResult.isTimeLimit = resp.isTimeLimit;
            PaperResult.limitTime = resp.limitTime;
            PaperResult.notAnswerCount = resp.notAnswerCount;
            PaperResult.notJoinCount = resp.notJoinCount;
            PaperResult.notReceiveCount = resp.notReceiveCount;
            PaperResult.paperId = resp.paperId;
            PaperResult.publishDate = resp.publishDate;
            PaperResult.publishType = resp.publishType;
            PaperResult.status = resp.status;
        }
        /// <summary>
        /// Background refresh, running off the UI thread. A response with groups has its summary
        /// copied and each eligible student merged, and the counts are rebuilt only when some
        /// student actually changed. A null or group-less response changes nothing, yet polling
        /// continues.
        /// </summary>
        private void RefreshGetResult_Callback(bool isSuccess, GetPaperAnswerResultResp resp, Exception arg3)
        {
            var isPad = (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                && ContextService.AddInDataCtx.TeachModel == TeachModel.Self);

            GetPaperResultDetails.ConvertResult(ref resp, isPad);

            lock (SyncRoot)
            {
                if (resp != null && resp.groupInfoList.IsNotEmpty())
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        RefreshSummaryResult(resp);
                    });
                    var checkResult = false;
                    foreach (var pGroup in resp.groupInfoList)
                    {
                        if (pGroup.student4GroupList.IsNotEmpty())
                        {
                            foreach (var pStudent in pGroup.student4GroupList)
                            {
                                // Only students whose new status is NotReply or Replyed are
                                // merged; any other student keeps the values already shown.
                                if (pStudent.status != EnumUtils.EnumToString(ParticipateStatus.NotReply)
                                    && pStudent.status != EnumUtils.EnumToString(ParticipateStatus.Replyed))
                                {
                                    continue;
                                }
                                if (RefreshStudentInfo(pGroup.groupId, pStudent))
                                {
                                    checkResult = true;
                                }
                            }
                        }
                    }
                    if (checkResult)
                    {
                        DispatcherUtils.Invoke(InitAnsweredNum);
                    }
                }
                

                // Re-arming inside the lock keeps the next tick from starting before this merge
                // has finished.
                _refreshTimer.Elapsed -= RefreshTimerOnElapsed;
                _refreshTimer.Elapsed += RefreshTimerOnElapsed;
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// Returns the last level in which any question's resultList contains "1", "2" or "3", or
        /// null when none does. For levels A with ["0"], B with ["2"] and C with ["1"], C is
        /// returned, because a later match overwrites an earlier one.
        /// </summary>
        public LevelResultInfo GetLevelResultInfo(List<LevelResultInfo> paperLevelList )
        {
            LevelResultInfo paperLevel = null;
            foreach (var level in paperLevelList)
            {
                if (level.questionResultByFive.IsNotEmpty())
                {
                    bool hasSelected = false;
                    foreach (var pTemp in level.questionResultByFive)
                    {
                        if (pTemp.resultList.Contains("1") || pTemp.resultList.Contains("2") ||
                            pTemp.resultList.Contains("3"))
                        {
                            hasSelected = true;
                        }
                    }
                    if (hasSelected)
                    {
                        paperLevel = level;
                    }
                }
            }
            return paperLevel;
        }

        /// <summary>
        /// Compares two question lists position by position: the lists must have the same length,
        /// and each pair must have the same resultList count and the same concatenated text. For
        /// example ["1","2"] against ["1","3"] gives "12" against "13", which returns false.
        /// </summary>
        private bool EqualLevelResult(List<FiveQuestionResult> listOrigin, List<FiveQuestionResult>listNew)
        {
            if (listOrigin.Count != listNew.Count)
            {
                return false;
            }
            var num = listOrigin.Count;
            for (int index = 0; index < num; index++)
            {
                if (listOrigin[index].resultList.Count != listNew[index].resultList.Count)
                {
                    return false;
                }

                // Aggregate is seeded with an empty string, so two empty lists compare as equal.
                var i = listOrigin[index].resultList.Aggregate(string.Empty, (a, b) => a + b);
                var j = listNew[index].resultList.Aggregate(string.Empty, (a, b) => a + b);
                if (i != j)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Merges one fetched student into the matching group and student of the current
        /// PaperResult, matched by id. Status, totalScore and each level's question results are
        /// copied on the UI thread when they differ. The method returns whether anything changed,
        /// and any exception is logged and treated as no change.
        /// </summary>
        private bool RefreshStudentInfo(string groupId, GroupStudent findStudent)
        {
            try
            {
                if (PaperResult.groupInfoList.IsEmpty())
                {
                    return false;
                }
                var group = PaperResult.groupInfoList.FirstOrDefault(o => Equals(o.groupId, groupId));
                if (group == null || group.student4GroupList.IsEmpty())
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, "后台刷新测试任务班级成功失败，无法找到对应的组 或 当前组无学生", groupId, "");
                    return false;
                }

                var studentInfo = group.student4GroupList.FirstOrDefault(o => Equals(o.studentId, findStudent.studentId));
                if (studentInfo == null)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, "后台刷新测试任务班级成功失败，当前组无此学生", findStudent.studentId, "");
                    return false;
                }

                bool changed = false;
                if (!Equals(studentInfo.status, findStudent.status))
                {
                    changed = true;
                    DispatcherUtils.Invoke(() => { studentInfo.status = findStudent.status; });
                }
                if (!Equals(studentInfo.totalScore, findStudent.totalScore))
                {
                    changed = true;
                    DispatcherUtils.Invoke(() => { studentInfo.totalScore = findStudent.totalScore; }); 
                }

                // Levels are paired by position, and the number of pairs is taken from the student
                // already shown.
                var num = studentInfo.paperLevelList.Count;

               // Captured before merging, this is the level that had a selected answer, or the
               // first level when none had one; an empty level list throws here and ends in the
               // catch.
               var chooseLevelInfo =  (GetLevelResultInfo(studentInfo.paperLevelList) ??studentInfo.paperLevelList[0] );
               

                for (int index = 0; index < num; index++)
                {
                    var level = studentInfo.paperLevelList[index];
                    var findLevel = findStudent.paperLevelList[index];
                    if (!EqualLevelResult(level.questionResultByFive, findLevel.questionResultByFive))
                    {
                        changed = true;
                        DispatcherUtils.Invoke(() =>
                        {
                            level.LevelNamevIsibliVisibility = findLevel.LevelNamevIsibliVisibility;
                            level.questionResultByFive = findLevel.questionResultByFive;
                        }); 
                                                     
                    }
                }
                // When the level holding a selected answer is no longer the one captured earlier,
                // the summary view of that earlier level is collapsed.
                if (changed)
                {
                    var paperLevel = GetLevelResultInfo(studentInfo.paperLevelList);
                    if (chooseLevelInfo != paperLevel)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            if (chooseLevelInfo != null)
                            {
                                chooseLevelInfo.StudentResultRoughlyVisibility = Visibility.Collapsed;
                            }
                        }); 
                    }
                }
                return changed;
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, "试卷任务记录界面学生作答情况刷新失败: " + ex, "", "");
            }
            return false;
        }

        /// <summary>
        /// True only when the paper's status string equals the string form of Exercising.
        /// </summary>
        private bool IsExercising()
        {
            if (PaperResult == null)
            {
                return false;
            }
            return (Equals(PaperResult.status, EnumUtils.EnumToString(PapperExerciseStatus.Exercising)));
        }
        /// <summary>
        /// When auto refresh is on and the paper is being taken, a background fetch starts and its
        /// callback re-arms the timer. Otherwise the timer is simply re-armed, so it keeps ticking
        /// every 3 seconds until both conditions hold.
        /// </summary>
        private void RefreshTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (AutoRefreshEnable && IsExercising())
            {
                GetExaminationClassResult(true);
            }
            else
            {
                _refreshTimer.Start();
            }
        }

        /// <summary>
        /// 选择学生
        /// </summary>
        /// <param name="selectedStudentsId"></param>
        public void SelectedStudents(List<string> selectedStudentsId)
        {
            // An empty selection, or a result with no groups, leaves the current selection and
            // visibility unchanged.
            if (selectedStudentsId.IsEmpty() || PaperResult.groupInfoList.IsEmpty())
            {
                return;
            }
            // A copy is stored so later changes to the caller's list do not affect filtering in
            // InitAnsweredNum.
            _selectStudentIdList = new List<string>(selectedStudentsId);
            _bHasSelectStudent = true;

            // For example, with a group of a (Replyed), b (Replyed) and c (another status) and a
            // selection of [a, c], a is visible, b and c are collapsed, and the group stays
            // visible because one student shows.
            foreach (var group in PaperResult.groupInfoList )
            {
                int studentNum = 0;
                foreach (var student in group.student4GroupList)
                {
                    if (selectedStudentsId.Any(o => Equals(o, student.studentId)) )
                    {
                        if (student.status == EnumUtils.EnumToString(ParticipateStatus.Replyed)
                            || student.status == EnumUtils.EnumToString(ParticipateStatus.NotReply)
                            )
                        {
                            student.IsVisibility = Visibility.Visible;
                            studentNum++;
                            continue;
                        }                       
                    }
                    student.IsVisibility = Visibility.Collapsed;

                }
                group.IsGroupVisibility = studentNum == 0 ? Visibility.Collapsed : Visibility.Visible;
            }

        }
        /// <summary>
        /// Returns every student across all groups, or only the Replyed ones when bOnlyReplyed is
        /// set; the selection list is not consulted.
        /// </summary>
        public List<GroupStudent> GetSelectedStudentList(bool bOnlyReplyed = false)
        {
            var students = new List<GroupStudent>();
            if (PaperResult != null && PaperResult.groupInfoList != null)
            {
                foreach (var group in PaperResult.groupInfoList)
                {
                    foreach (var student in group.student4GroupList)
                    {
                        if (bOnlyReplyed)
                        {
                            if (student.status == EnumUtils.EnumToString(ParticipateStatus.Replyed))
                            {
                                students.Add(student);
                            }

                        }
                        else
                        {
                            students.Add(student);
                        }
                    }
                }
            }
            return students;
        }


        /// <summary>
        /// Rebuilds the counts and visibility from PaperResult. NotReply and Replyed students count
        /// as answered, and all others as not answered; the not-answered students are collapsed and
        /// gathered per group into UnsubmitStudentList. For example, a group with two Replyed, one
        /// NotReply and one other student gives 3 and 1, and that group is listed with one student.
        /// </summary>
        private void InitAnsweredNum()
        {
            // Cleared first because every call builds the list again from scratch.
            UnsubmitStudentList.Clear();
            var answeredNum = 0;
            var notAnsweredNum = 0;
            var tempList = new List<string>();

            if (PaperResult.groupInfoList != null)
            foreach (var group in PaperResult.groupInfoList)
            {
                if (group.student4GroupList != null)
                {
                    // The copy shares the same student objects as the result, so a change to one
                    // of these students shows in both lists.
                    var tempGro = new GroupInfo {groupName = group.groupName, studentList = new ObservableCollection<GroupStudent>()};
                    int studentNum = 0;
                    int unSubmitStudentNum = 0;
                    foreach (var student in group.student4GroupList)
                    {
                        if (student.status == EnumUtils.EnumToString(ParticipateStatus.Replyed)
                            || student.status == EnumUtils.EnumToString(ParticipateStatus.NotReply)
                            )
                        {
                            answeredNum++;
                            if (_selectStudentIdList.IsEmpty() || !_bHasSelectStudent)
                            {
                                studentNum++;
                                student.IsVisibility = Visibility.Visible;
                                tempList.Add(student.studentId);
                            }
                            else if (_selectStudentIdList.Any(o => Equals(o, student.studentId)))
                            {
                                studentNum++;
                                student.IsVisibility = Visibility.Visible;

                            }
                            else
                            {
                                student.IsVisibility = Visibility.Collapsed;

                            }
                        }
                        else
                        {
                            notAnsweredNum++;
                            unSubmitStudentNum++;
                            student.IsVisibility = Visibility.Collapsed;
                            tempGro.studentList.Add(student);
                        }
                    }

                    // A group with no visible answered student is hidden, even when it has
                    // unsubmitted students.
                    group.IsGroupVisibility = studentNum == 0 ? Visibility.Collapsed : Visibility.Visible;

                    if (unSubmitStudentNum != 0)
                    {
                        UnsubmitStudentList.Add(tempGro);
                    }
                }
            }
            AnsweredNum = answeredNum.ToString();
            NotAnsweredNum = notAnsweredNum.ToString();

            // Only without an active selection does tempList fill, so an explicit selection is
            // never overwritten, and an empty result keeps the previous ids.
            if(tempList.IsNotEmpty())
            {
                _selectStudentIdList = tempList;
            }
        }

        /// <summary>
        /// 设置试卷模式下是否显示分数
        /// </summary>
        /// <param name="visibility"></param>
        public void SetScoreVisiable(Visibility visibility)
        {
            _scoreVisiable = visibility;
            if (PaperResult != null && PaperResult.groupInfoList != null)
            {
                foreach (var group in PaperResult.groupInfoList)
                {
                    if (group.student4GroupList != null)
                    {
                        foreach (var student in group.student4GroupList)
                        {
                            student.StudentScoreVisibility = visibility;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Releases in order: the message registration, the tick handler and timer, and then the
        /// shared comparison view model, before the base class cleans up.
        /// </summary>
        public override void Dispose()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(QuestionMessage.MSG_ADDANSWERRATION, this);
            _refreshTimer.Elapsed -= RefreshTimerOnElapsed;
            _refreshTimer.Stop();
            _examRatioLibraryViewModel.Dispose();
            base.Dispose();
        }

    }
}
