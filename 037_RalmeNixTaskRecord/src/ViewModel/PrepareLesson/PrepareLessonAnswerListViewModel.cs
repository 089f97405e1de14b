/*
 * Fetches and shows one class's prepare-lesson results, grouped by student group. Responses from a
 * JSON service are merged into AllTaskGroupList, and TaskGroupList holds a filtered set of group
 * copies for binding. LoadData clears both lists and sends a full request. AutoRefresh runs on
 * each 3-second tick of RefreshTimer once InitTimer has run, and sends an incremental request
 * keyed on the last response's currentTime. CallbackForGetResultList merges each response and
 * restarts the timer unless the stored status is "2". IsRefreshing is shared by the timer thread,
 * the commands and the service callback, so refreshes and the recommend request do not overlap.
 * _ratioGroupInfos holds the students picked for comparison; it is kept in step with each
 * student's IsChoice flag by a command, the detail view and a messenger callback.
 */
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonResult;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.View.PrepareLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using AddinService.EventHandler.Resource;
using AddinService.Message;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachLayer;
using AddinService.Model.TeachTask;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core.Interface.Message;
using RalmeNix.TaskRecord.ResourceInfoConverter;
using RalmeNix.UIResources;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using Timer = System.Timers.Timer;

namespace RalmeNix.TaskRecord.ViewModel.PrepareLesson
{
    /// <summary>
    /// Keeps two views of the same student objects: the merged full list and the displayed group
    /// copies. Dispose stops the timer and drops the messenger registration made when the
    /// comparison view is opened.
    /// </summary>
    public class PrepareLessonAnswerListViewModel : ViewModelBase
    {
        /// <summary>
        /// Last successful list response, or null. Null makes the next request a full one.
        /// Otherwise its currentTime becomes the lastRequestTime condition of the next request, and
        /// its status decides whether polling resumes. LoadData and a failed request both reset it
        /// to null.
        /// </summary>
        private PrepareLessonResultListResp _resp;

        /// <summary>
        /// 教学子任务info.
        /// </summary>
        private readonly TeachChildTaskInfo _teachChildTaskInfo;

        /// <summary>
        /// 教学任务info.
        /// </summary>
        private readonly TeachTaskInfo _teachTaskInfo;

        /// <summary>
        /// 是否在刷新.
        /// </summary>
        public volatile bool IsRefreshing;

        /// <summary>
        /// 定时器.
        /// </summary>
        public Timer RefreshTimer;

        /// <summary>
        /// 班级ｉｄ
        /// </summary>
        public string ClassId;

        /// <summary>
        /// 是否允许再次提交.
        /// </summary>
        private bool _canResubmit;

        /// <summary>
        /// 是否允许评优.
        /// </summary>
        private bool _allowEval;

        /// <summary>
        /// 选择的学生ID.
        /// </summary>
        private List<string> _stuIds;

        /// <summary>
        /// 记录结束时间.  (任务结束时间)
        /// </summary>
        private string _endTime;

        /// <summary>
        /// 记录结束时间
        /// </summary>
        public string EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        /// <summary>
        /// 教师端已选择的分组.
        /// </summary>
        private List<string> _selectedGroupIds = new List<string>();

        /// <summary>
        /// 教师端展开的分组.
        /// </summary>
        private List<string> _expandedGroupIds = new List<string>();

        /// <summary>
        /// Builds each student's ResultSnapShot during a merge; that call is queued on the
        /// dispatcher from TaskGroupListDataHelper.
        /// </summary>
        private readonly PLControlCreater controlCreater = new PLControlCreater();

        private ResultTask _task;

        /// <summary>
        /// After each merge this is set to the first task of the response, with its taskGroupList
        /// replaced by AllTaskGroupList. It is handed to the detail view and, with PutId set, to
        /// the comparison view, so both read the merged data.
        /// </summary>
        public ResultTask Task
        {
            get { return _task; }
            set
            {
                _task = value;
                RaisePropertyChanged("Task");
            }
        }

        /// <summary>
        ///     包含所有学生分组的列表.
        /// </summary>
        private ObservableCollection<TaskResultGroupInfo> _allTaskGroupList;

        public ObservableCollection<TaskResultGroupInfo> AllTaskGroupList
        {
            // Created on first read so callers never get null. The setter replaces the whole
            // collection and notifies, while LoadData only clears the existing one.
            get { return _allTaskGroupList ?? (_allTaskGroupList = new ObservableCollection<TaskResultGroupInfo>()); }
            set
            {
                _allTaskGroupList = value;
                RaisePropertyChanged("AllTaskGroupList");
            }
        }

        /// <summary>
        ///     当前显示的学生分组列表.
        /// </summary>
        private ObservableCollection<TaskResultGroupInfo> _taskGroupList;

        public ObservableCollection<TaskResultGroupInfo> TaskGroupList
        {
            // Also created on first read. UpdateStudentsToShow replaces this with a new collection
            // rather than editing it in place, so code that kept the old reference still sees the
            // old groups.
            get { return _taskGroupList ?? (_taskGroupList = new ObservableCollection<TaskResultGroupInfo>()); }
            set
            {
                _taskGroupList = value;
                RaisePropertyChanged("TaskGroupList");
            }
        }

        /// <summary>
        ///     加载界面可见性.
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set visible by LoadData and collapsed in the service callback after every response,
        /// whether it succeeded or failed, so the indicator does not stay on after an error.
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                this.RaisePropertyChanged("LoadingVisibility");
            }
        }

        /// <summary>
        ///     当前显示的学生数.
        /// </summary>
        private int _currentStudentsCount;

        /// <summary>
        /// Number of students across all groups now in TaskGroupList; UpdateStudentsToShow
        /// recomputes it each time it rebuilds the display.
        /// </summary>
        public int CurrentStudentsCount
        {
            get { return _currentStudentsCount; }
            set
            {
                _currentStudentsCount = value;
                RaisePropertyChanged("CurrentStudentsCount");
            }
        }

        /// <summary>
        ///     按小组查看是否选中
        /// </summary>
        private bool _groupViewIsChecked;

        public bool GroupViewIsChecked
        {
            get { return _groupViewIsChecked; }
            set
            {
                _groupViewIsChecked = value;
                RaisePropertyChanged("GroupViewIsChecked");
            }
        }

        /// <summary>
        ///     作品对比的可见性.
        /// </summary>
        private Visibility _answerRatioVisibility = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher &&
                                                    ContextService.AddInDataCtx.TeachModel != TeachModel.ClassReport
            ? Visibility.Visible
            : Visibility.Collapsed;

        /// <summary>
        /// The backing field's initial value is visible only in the teacher environment outside
        /// class-report mode. It is decided once, when the instance is created, and changes only
        /// through this setter.
        /// </summary>
        public Visibility AnswerRatioVisibility
        {
            get { return _answerRatioVisibility; }
            set
            {
                _answerRatioVisibility = value;
                this.RaisePropertyChanged("AnswerRatioVisibility");
            }
        }

        /// <summary>
        /// 是否允许删除评论，添加结果集和教师评定.
        /// </summary>
        public bool _isOperatorVisiable;

        /// <summary>
        /// 是否允许删除评论，添加结果集和教师评定.
        /// </summary>
        public bool IsOperatorVisiable
        {
            // ShowDetailView copies this flag into the detail view model, so the detail view
            // follows the list's setting at the moment it opens.
            get { return _isOperatorVisiable; }
            set
            {
                _isOperatorVisiable = value;
                this.RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        /// <summary>
        ///     加入比较学生数量 .
        /// </summary>
        private string _rationNum;

        /// <summary>
        ///     加入比较学生数量 .
        /// </summary>
        public string RationNum
        {
            // The number of students in the comparison set, held as text, or an empty string when
            // there are none. OpenRatioLibrary_Execute parses it and needs at least 2.
            // AddAnswerRationCommandExec, view_CloseEvent and UpdateSelectedStudents keep it up to
            // date.
            get { return _rationNum; }
            set
            {
                _rationNum = value;
                this.RaisePropertyChanged("RationNum");
            }
        }

        private ICommand _editCommand;

        private ICommand _addAnswerRationCommand;

        private ICommand _recommendCommand;

        private ICommand _openRatioLibrary;

        private ICommand _deleteComment;

        private ICommand _editComment;

        public ICommand EditCommand
        {
            get
            {
                // The command action does nothing. Only its CanExecute matters: bound controls are
                // enabled only when the mode is not class report.
                return _editCommand ?? (_editCommand = new RelayCommand(() => { },
                    () => ContextService.AddInDataCtx.TeachModel != TeachModel.ClassReport));
            }
        }

        /// <summary>
        ///     添加或移除对比学生.
        /// </summary>
        public ICommand AddAnswerRationCommand
        {
            get
            {
                // This one has no CanExecute, so unlike the other commands it stays enabled in
                // class-report mode. Its parameter must be a TaskResultStuInfo whose IsChoice
                // already holds the new state.
                return _addAnswerRationCommand ??
                       (_addAnswerRationCommand = new RelayCommand<object>(AddAnswerRationCommandExec));
            }
        }

        /// <summary>
        ///     推荐学生作品.
        /// </summary>
        public ICommand RecommendCommand
        {
            get
            {
                // Enabled only outside class-report mode. A parameter that is not a
                // TaskResultStuInfo is ignored in RecommendCommandExec.
                return _recommendCommand ?? (_recommendCommand = new RelayCommand<object>(RecommendCommandExec,
                    obj => ContextService.AddInDataCtx.TeachModel != TeachModel.ClassReport));
            }
        }

        /// <summary>
        ///     打开作品对比.
        /// </summary>
        public ICommand OpenRatioLibraryCommand
        {
            // Opens the comparison view. OpenRatioLibrary_Execute refuses to open it with fewer
            // than two chosen students.
            get { return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(OpenRatioLibrary_Execute)); }
        }

        /// <summary>
        ///     删除评论.
        /// </summary>
        public ICommand DeleteComment
        {
            get
            {
                // The parameter is the element that shows the reply. Its DataContext must be the
                // ReplyInfo to delete and its Tag the TaskResultStuInfo that owns it.
                return _deleteComment ?? (_deleteComment = new RelayCommand<FrameworkElement>(DeleteCommentExec,
                    obj => ContextService.AddInDataCtx.TeachModel != TeachModel.ClassReport));
            }
        }

        /// <summary>
        ///     修改评论.
        /// </summary>
        public ICommand EditComment
        {
            get
            {
                // The parameter is cast to TextBox, so it must be the edit box itself. Its
                // DataContext carries the ReplyInfo and its Tag the owning student.
                return _editComment ?? (_editComment = new RelayCommand<FrameworkElement>(EditCommentExec,
                    obj => ContextService.AddInDataCtx.TeachModel != TeachModel.ClassReport));
            }
        }

        /// <summary>
        /// 是否教师端.
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 是否允许再次提交.
        /// </summary>
        public bool CanResubmit
        {
            // Written from the canResubmit field of each successful list response; "1" means true
            // and any other value false.
            get { return _canResubmit; }
            set
            {
                _canResubmit = value;
                this.RaisePropertyChanged("CanResubmit");
            }
        }

        /// <summary>
        /// 是否允许评优.
        /// </summary>
        public bool AllowEval
        {
            // Written from isAllowEval in each successful list response, compared with "1" in the
            // same way as CanResubmit.
            get { return _allowEval; }
            set
            {
                _allowEval = value;
                this.RaisePropertyChanged("AllowEval");
            }
        }

        /// <summary>
        /// Starts from the evaluation service's prepare-lesson mode. When that is null it falls
        /// back to the EvaluateMode setting of the system configuration.
        /// </summary>
        public string SceneType
        {
            get { return _sceneType; }
            set
            {
                _sceneType = value;
                this.RaisePropertyChanged("SceneType");
            }
        }

        /// <summary>
        ///     加入比较的学生列表.
        /// </summary>
        private ObservableCollection<RatioGroupInfo> _ratioGroupInfos = new ObservableCollection<RatioGroupInfo>();

        /// <summary>
        /// 未提交作品的学生列表.
        /// </summary>
        public ObservableCollection<RatioGroupInfo> UnSubmitStudentList = new ObservableCollection<RatioGroupInfo>();

        /// <summary>
        /// When false, timer ticks return at once and fetch nothing. LoadData does not check it, so
        /// manual reloads still work.
        /// </summary>
        public bool AutoRefreshEnable = true;

        /// <summary>
        /// The ?? means the configuration dictionaries are looked up only when the service returns
        /// null. Both lookups run once, when the instance is created.
        /// </summary>
        private string _sceneType =
            BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode ??
            ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.P_PrepareLesson].
                FunctionSettings[FunctionKey.EvaluateMode].KeyValue;

        /// <summary>
        /// Only stores the task context and class id and works out the environment. Nothing is
        /// fetched until LoadData is called, and no timer exists until InitTimer runs.
        /// </summary>
        public PrepareLessonAnswerListViewModel(TeachTaskInfo teachTaskInfo, TeachChildTaskInfo teachChildTaskInfo,
            string classId)
        {
            _teachTaskInfo = teachTaskInfo;
            _teachChildTaskInfo = teachChildTaskInfo;
            ClassId = classId;
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher;
        }

        /// <summary>
        /// Creates the 3-second timer once and hooks AutoRefresh. Repeated calls do nothing. The
        /// timer is not started here; CallbackForGetResultList starts it after the first load
        /// finishes.
        /// </summary>
        public void InitTimer()
        {
            if (RefreshTimer == null)
            {
                //3s.
                RefreshTimer = new Timer(3000);
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so AutoRefresh and
                // the merge it triggers can run off the UI thread. That is why the display is
                // swapped through the dispatcher.
                RefreshTimer.Elapsed += AutoRefresh;
            }
        }

        /// <summary>
        /// 显示结束时间.
        /// </summary>
        public void ShowTimer()
        {
            // With no task, or a task without a time limit, EndTime keeps its current value, which
            // is null until something sets it.
            if (_teachTaskInfo == null || _teachTaskInfo.IsActiveTimeNoLimit)
            {
                return;
            }

            if (!_teachTaskInfo.IsActiveTimeNoLimit)
            {
                // The localized label is joined into the format string itself, ahead of the
                // year-month-day hour:minute pattern, so one ToString call yields the label
                // followed by the end time.
                EndTime = _teachTaskInfo.ActiveEndTime.ToString(
                    LanguageFactory.GetStringByKey("GlobalLanguage_EndTime") + "yyyy-MM-dd HH:mm");
            }
        }

        public string GetPublishId()
        {
            // Same publish-id lookup that GetPrepareLessonResultList uses for its publishId search
            // condition.
            return TaskRecordService.GetPublisthId(_teachChildTaskInfo, ClassId);
        }

        /// <summary>
        ///     获取当前环境的所有学生.
        /// </summary>
        public List<GroupStudent> GetAllStudent()
        {
            // Flattens every group of the full list, skipping groups with no student list, into
            // new GroupStudent objects. Each carries only the student id, name and status.
            // Students filtered out of the display are included.
            List<GroupStudent> groupStudents = new List<GroupStudent>();
            if (TaskGroupList != null)
            {
                foreach (
                    GroupStudent stu in
                        from groupInfo in _allTaskGroupList
                        where groupInfo.studentList != null
                        from taskResultStuInfo in groupInfo.studentList
                        let curStu = new GroupStudent {studentId = taskResultStuInfo.studentId, studentName = taskResultStuInfo.studentName, status = taskResultStuInfo.status}
                        select curStu)
                {
                    groupStudents.Add(stu);
                }
            }

            return groupStudents;
        }

        /// <summary>
        ///     获取当前显示的所有学生ID.
        /// </summary>
        public List<string> GetStudentsId()
        {
            // Reads the displayed list, so the result follows the current student filter. It does
            // not check for a null studentList in a group.
            return TaskGroupList != null
                ? TaskGroupList.SelectMany(g => g.studentList, (g, s) => s.studentId).ToList()
                : null;
        }

        /// <summary>
        /// Writes "2" into the stored response. CallbackForGetResultList then stops restarting the
        /// timer. Without a stored response this does nothing, and the next successful response
        /// replaces the value.
        /// </summary>
        public void SetEndStatus()
        {
            if (_resp != null)
            {
                _resp.status = "2";
            }
        }

        /// <summary>
        /// An empty string means no successful response is stored, either before the first load or
        /// after LoadData or a failure reset it.
        /// </summary>
        public string GetEndStatus()
        {
            if (_resp != null)
            {
                return _resp.status;
            }

            return "";
        }

        /// <summary>
        ///     回调刷新.
        /// </summary>
        private void CallbackForGetResultList(bool isAutoRefresh)
        {
            //数据转换.
            TaskGroupListDataHelper(isAutoRefresh);

            // The flag is cleared only after the merge has finished. Timer ticks and
            // SetTopCommandExecute wait for or skip on it, so they do not run against a
            // half-merged list.
            IsRefreshing = false;
            if (RefreshTimer != null)
            {
                // Polling resumes unless the stored status is "2". A null response, left by a
                // failed request, also restarts it, so a failure is retried as a full request on
                // the next tick.
                if (_resp == null ||
                    (_resp != null && _resp.status != "2"))
                {
                    RefreshTimer.Start();
                }
            }
        }

        /// <summary>
        ///     第一次获取列表或者刷新.
        /// </summary>
        public void LoadData()
        {
            // The selected and expanded group ids are saved before the lists are cleared.
            // UpdateStudentsToShow copies those states onto the new group copies, so the user's
            // choices survive the reload.
            LoadingVisibility = Visibility.Visible;

            _selectedGroupIds =
                TaskGroupList.Where(
                    o => o.IsSelected).Select(o => o.groupId).ToList();

            _expandedGroupIds =
                TaskGroupList.Where(
                    o => o.IsStuInfoCollapsed == false).Select(o => o.groupId).ToList();

            // Set before clearing, so a timer tick that arrives during the reload returns at once
            // instead of sending a second request.
            IsRefreshing = true;
            // Dropping the response makes GetPrepareLessonResultList leave out lastRequestTime, so
            // the server returns the full data set that the cleared lists need.
            _resp = null;
            TaskGroupList.Clear();
            AllTaskGroupList.Clear();

            // The lists stay empty until the callback merges the response. Passing false tells the
            // merge this is not an automatic refresh.
            GetPrepareLessonResultList(delegate { CallbackForGetResultList(false); });
        }

        /// <summary>
        ///     定时刷新.
        /// </summary>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {
            // A tick is skipped while any refresh is running or auto refresh is off. The timer is
            // stopped until CallbackForGetResultList restarts it, so slow requests do not stack up
            // ticks.
            if (IsRefreshing || !AutoRefreshEnable)
                return;
            IsRefreshing = true;
            RefreshTimer.Stop();

            // Unlike LoadData, nothing is cleared here. The saved ids only matter if the merge
            // rebuilds the display.
            _selectedGroupIds =
                TaskGroupList.Where(
                    o => o.IsSelected).Select(o => o.groupId).ToList();

            _expandedGroupIds =
                TaskGroupList.Where(
                    o => o.IsStuInfoCollapsed == false).Select(o => o.groupId).ToList();

            // An incremental request: _resp is kept, so its currentTime limits the response to
            // changes since the last fetch.
            GetPrepareLessonResultList(delegate { CallbackForGetResultList(true); });
        }

        /// <summary>
        ///     获取预习成果列表.
        /// </summary>
        private void GetPrepareLessonResultList(Action callback)
        {
            // Nothing is sent without a child task or a class id, and in that case the callback is
            // not called either.
            if (_teachChildTaskInfo != null && !string.IsNullOrEmpty(ClassId))
            {
                string publishId = TaskRecordService.GetPublisthId(_teachChildTaskInfo, ClassId);

                // Results are ordered by support. The four fixed conditions restrict them to task
                // type "1" and to this content, class and publish id.
                var req = new PrepareLessonResultListReq
                          {
                              orderBySupport = "support",

                              searchConditionList = new List<SearchCondition>
                                                    {
                                                        new SearchCondition
                                                        {
                                                            key = "taskType",
                                                            @operator = "EQUAL",
                                                            value = "1"
                                                        },
                                                        new SearchCondition
                                                        {
                                                            key = "prepareLessonId",
                                                            @operator = "EQUAL",
                                                            value = _teachChildTaskInfo.ContentId
                                                        },
                                                        new SearchCondition
                                                        {
                                                            key = "classId",
                                                            @operator = "EQUAL",
                                                            value = ClassId
                                                        },
                                                        new SearchCondition
                                                        {
                                                            key = "publishId",
                                                            @operator = "EQUAL",
                                                            value = publishId
                                                        }
                                                    }
                          };

                // After a successful response, asks only for records at or after the server's
                // currentTime from that response. TaskGroupListDataHelper is built to merge such
                // partial data into lists that already hold the earlier data.
                if (_resp != null)
                {
                    //处理增量逻辑.
                    req.searchConditionList.Add(new SearchCondition {key = "lastRequestTime", @operator = "GREATER_EQUAL", value = _resp.currentTime});
                }

                // The service reports back through this lambda with a success flag, the response
                // and an exception. The caller's callback runs on both branches.
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                    <PrepareLessonResultListReq, PrepareLessonResultListResp>().
                    GetJsonData(req, (result, resp, ex) =>
                                     {
                                         // On failure _resp is reset so the next request is a
                                         // full one. The callback runs on both paths, so
                                         // IsRefreshing is cleared and polling goes on.
                                         if (result)
                                         {
                                             //回写是否再次提交.
                                             AllowEval = "1".Equals(resp.isAllowEval);
                                             // Both flags are refreshed on every successful
                                             // response, incremental ones included.
                                             CanResubmit = "1".Equals(resp.canResubmit);

                                             // Stored before the callback runs, because
                                             // TaskGroupListDataHelper reads the new data from
                                             // _resp.
                                             _resp = resp;
                                             if (callback != null)
                                             {
                                                 callback();
                                             }
                                         }
                                         else
                                         {
                                             //和服务端的通讯故障.清空增量数据,回到第一次请求的状态.
                                             _resp = null;
                                             // The error is logged with a message identifying the
                                             // incremental list request and this method's name.
                                             Log.Write(Log.LogType.Error, ex.Message, "获取预习成果列表增量数据出错",
                                                 "GetPrepareLessonResultList()");
                                             if (callback != null)
                                             {
                                                 callback();
                                             }
                                         }

                                         // Runs after either branch, so the loading indicator is
                                         // hidden even when the request failed.
                                         LoadingVisibility = Visibility.Collapsed;
                                     }, true);
            }
        }

        /// <summary>
        /// 加载某个学生成果数据
        /// </summary>
        private void LoadStudentResultData(string studentId)
        {
            // Fetches one student's result synchronously and copies only its reply list into that
            // student's entry. Other fields, such as status and pictures, keep their current
            // values. Used after a reply is edited.
            TaskResultInfo result = null;
            // Requires a publish entry for ClassId in the child task, because First throws when
            // none matches.
            string publishId =
                _teachChildTaskInfo.TeachTaskPublishClasses.First(o => o.ClassId == ClassId).
                    PublishId;
            if (!string.IsNullOrEmpty(studentId))
            {
                var studentList = new List<string> { studentId };
                var queryPrepareLessonResultListReq = new QueryPrepareLessonResultListReq
                {
                    publishId = publishId,
                    studentIdList = studentList
                };

                QueryPrepareLessonResultListResp queryPrepareLessonResultListResp;
                string msg;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                    <QueryPrepareLessonResultListReq, QueryPrepareLessonResultListResp>().
                    GetJsonData(queryPrepareLessonResultListReq, out queryPrepareLessonResultListResp,
                        out msg, true) &&
                    queryPrepareLessonResultListResp != null &&
                    queryPrepareLessonResultListResp.taskResultList != null &&
                    queryPrepareLessonResultListResp.taskResultList.Count > 0)
                {
                    // The request names a single student, so only the first returned result is
                    // used. With no result nothing is changed.
                    result = queryPrepareLessonResultListResp.taskResultList[0];
                }
            }

            if (result != null)
            {
                if (result.replyList != null)
                {
                    // Replies whose creatorId equals the logged-in account get the localized "me"
                    // label and a visible edit button. All others get the creator's name with the
                    // button hidden. Each reply's content is passed through
                    // SpecialSignConvert.CharsToSignEx, as in TaskGroupListDataHelper.
                    string me = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                    string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                    //重新设置是否可以删除
                    foreach (ReplyInfo item in result.replyList)
                    {
                        //判断是否自己创建的,提前考虑多教师讨论的情况.
                        if (userId.Equals(item.creatorId))
                        {
                            item.CreatorDisplayName = me;
                            item.EditButtonVisibility = Visibility.Visible;
                        }
                        else
                        {
                            item.CreatorDisplayName = item.creatorName;
                            item.EditButtonVisibility = Visibility.Collapsed;
                        }

                        item.content = SpecialSignConvert.CharsToSignEx(item.content);
                    }
                } 

                //更新到总列表中.
                //获取同一组的数据.
                var groupInfo =
                    TaskGroupList.FirstOrDefault(g => g.studentList.Any(o => o.studentId.Equals(studentId)));
                // UpdateStudentsToShow puts the same student objects into the displayed group
                // copies, so this assignment reaches the shared object. The second lookup, in the
                // full list, also covers a student hidden by the filter.
                if (groupInfo != null)
                {
                    groupInfo.studentList.First(o => o.studentId.Equals(studentId)).taskResult.replyList =
                        result.replyList;
                }
                groupInfo =
                    AllTaskGroupList.FirstOrDefault(g => g.studentList.Any(o => o.studentId.Equals(studentId)));
                if (groupInfo != null)
                {
                    groupInfo.studentList.First(o => o.studentId.Equals(studentId)).taskResult.replyList =
                        result.replyList;
                }
            }
        }

        /// <summary>
        ///     添加对比结果集中，移除对比结果集合.
        /// </summary>
        private void AddAnswerRationCommandExec(object obj)
        {
            // Adds the student to the comparison set or removes it from the set, following the
            // parameter's IsChoice value, which is already set when the command runs.
            var stu = obj as TaskResultStuInfo;
            if (stu == null)
            { 
                return;
            }

            // A student found in no group of the full list is ignored.
            var groupInfo =
                AllTaskGroupList.FirstOrDefault(g => g.studentList.Any(s => s.studentId == stu.studentId));

            if (groupInfo == null)
            {
                return;
            }
        
            // Comparison entries are kept per group, matched on the same groupId as the student's
            // own group.
            var ratioGroupInfo = _ratioGroupInfos.FirstOrDefault(o => o.groupId == groupInfo.groupId);

            //同一分组的数据
            AllTaskGroupList.First(g => g.groupId.Equals(groupInfo.groupId)).studentList.
                First(s => s.studentId.Equals(stu.studentId)).IsChoice = stu.IsChoice;

            //判断状态
            if (stu.IsChoice)
            {
                // The comparison group is created on first use and kept afterwards. Unchecking
                // does not remove a group that becomes empty.
                if (ratioGroupInfo == null)
                {
                    ratioGroupInfo = new RatioGroupInfo
                    {
                        groupId = groupInfo.groupId,
                        groupName = groupInfo.groupName,
                        studentList = new ObservableCollection<TaskResultModel>()
                    };

                    _ratioGroupInfos.Add(ratioGroupInfo);
                }

                // The entry copies the student's current result fields. Later merges refresh them
                // in TaskGroupListDataHelper. TaskType is always "0" for these entries.
                var currentStudent = new TaskResultModel
                {
                    groupName = groupInfo.groupName,
                    status = stu.status,
                    everCompared = stu.everCompared,
                    studentId = stu.studentId,
                    studentName = stu.studentName,
                    resultPicList = stu.taskResult.resultPicList,
                    SnapShotUrl = stu.taskResult.snapShotUrl,
                    isTop = stu.taskResult.isTop,
                    ResultContent = stu.taskResult.resultContent,
                    TaskType = "0"
                };

                ratioGroupInfo.studentList.Add(currentStudent);
            }
            else
            {
                // Unchecking expects the group and the student to be in the set already, as added
                // when the student was checked; First throws if either is missing.
                var currentStudent = ratioGroupInfo.studentList.First(s => s.studentId == stu.studentId);

                ratioGroupInfo.studentList.Remove(currentStudent);
            }

            // Counts entries across all comparison groups. For example, two students in one group
            // and one in another give 3 and RationNum "3". None gives an empty string.
            int num =
                _ratioGroupInfos.SelectMany(o => o.studentList).Count();
            RationNum = num > 0 ? num.ToString() : "";
        }

        /// <summary>
        /// Parameters of any other type are ignored.
        /// </summary>
        private void RecommendCommandExec(object stu)
        {
            if (stu is TaskResultStuInfo)
            {
                SetTopCommandExecute(stu as TaskResultStuInfo);
            }
        }

        /// <summary>
        ///     推荐学生作品.
        /// </summary>
        private void SetTopCommandExecute(TaskResultStuInfo stuResult)
        {
            // Flips a result's recommended (isTop) flag on the server. The loop first waits in 20
            // ms steps until no refresh is running, then sets IsRefreshing itself so a timer tick
            // cannot start during the request.
            if (stuResult != null && stuResult.taskResult != null)
            {
                //设置isTop需要等待刷新完成.
                while (IsRefreshing)
                {
                    Thread.Sleep(20);
                }

                IsRefreshing = true;

                // The flag flips: "1" becomes "0", and any other value, including null or empty,
                // becomes "1".
                var req = new TopPrepareLessonResultReq
                          {
                              classId = ClassId,
                              prepareLessonId = _teachChildTaskInfo.ContentId,
                              taskId = _teachChildTaskInfo.TaskId,
                              taskResultId = stuResult.taskResult.taskResultId,
                              isTop = "1".Equals(stuResult.taskResult.isTop) ? "0" : "1"
                          };

                TopPrepareLessonResultResp resp;
                string msg;
                // On success LoadData does a full reload so the list picks up the server's order.
                // The flag stays set until LoadData's callback clears it.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                    <TopPrepareLessonResultReq, TopPrepareLessonResultResp>().
                    GetJsonData(req, out resp, out msg, true))
                {
                    //推荐和取消推荐都调整显示顺序,直接刷新 ,尽量按服务器端的逻辑走.
                    LoadData();
                    // The success popup comes after LoadData returns, which may be before the
                    // reload's response has been merged.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccessful"), true);
                }
                else
                {
                    // The failure path has no reload, so the flag is released here.
                    IsRefreshing = false;
                    // Setting "" first means the next line always assigns a different value than
                    // the one before it.
                    stuResult.taskResult.isTop = "";
                    // Restores the previous flag from the flipped request value: old "1" sent "0"
                    // and is restored to "1", and old "0" sent "1" and is restored to "0".
                    stuResult.taskResult.isTop = "1".Equals(req.isTop) ? "0" : "1";
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetry"),
                        true);
                }
            }
        }

        /// <summary>
        ///     查看学生作品详情.
        /// </summary>
        public void ShowDetailView(TaskResultStuInfo stuInfo)
        {
            // Students without a result id have nothing to show. stuInfo.taskResult itself must
            // not be null.
            if (string.IsNullOrEmpty(stuInfo.taskResult.taskResultId))
            {
                return;
            }

            // Builds new objects for every student in the full list that has a result id, copying
            // only display fields and not taskResult. The detail view moves through this list,
            // starting at stuInfo.studentId.
            List<TaskResultStuInfo> result =
                AllTaskGroupList.SelectMany(
                    group => group.studentList, (group, itemInfo) => new {group, itemInfo}).Where(
                        a => !string.IsNullOrEmpty(a.itemInfo.taskResult.taskResultId)).Select(
                            a =>
                            new TaskResultStuInfo
                            {
                                studentId = a.itemInfo.studentId,
                                studentName = a.itemInfo.studentName,
                                status = a.itemInfo.status,
                                groupName = a.itemInfo.groupName,
                                everCompared = a.itemInfo.everCompared,
                                ResultSnapShot = a.itemInfo.ResultSnapShot,
                                IsChoice = a.itemInfo.IsChoice
                            }).ToList();

            // The comparison set is passed by reference. view_CloseEvent reads the detail view
            // model's RatioGroupInfos back, so changes made in the detail view replace this list
            // on close.
            var viewModel = new PrepareLessonResultDetailViewModel(Task, _teachChildTaskInfo, result, stuInfo.studentId, ClassId)
                            {
                                IsOperatorVisiable = IsOperatorVisiable,
                                RatioGroupInfos = _ratioGroupInfos
                            };

            var view = new PrepareLessonResultDetailView { DataContext = viewModel };
            
            // In the student environment the view opens in a popup, and view_CloseEvent is called
            // directly right after the Show call returns.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Stu )
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), view,
                    new Thickness(0),
                    LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"),
                    ModelStatus.Normal,
                    true, false, true, false);
                view_CloseEvent(view);
            }
            else
            {
                // In other environments the same handler is hooked to the view's CloseEvent, and
                // the view is loaded through the teach center service.
                view.CloseEvent += view_CloseEvent;
                TeachTaskPublishClass teachTaskPublishClass =
                _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == ClassId);
                // The layer key joins publish id and content id; for example, publish id P1 and
                // content C1 give "P1_C1".
                var itemGroupInfo = new LayerKey
                {
                    Key = string.Format("{0}_{1}", teachTaskPublishClass.PublishId,
                        _teachChildTaskInfo.ContentId)
                };
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                .LoadMedia(view, itemGroupInfo, ResourceJoint.ResourceIntegratedFilter,
                    LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"),
                    ResourceLevel.Level0);
            }            
        }

        /// <summary>
        /// Takes the detail view's comparison set, resets IsChoice on every displayed student by
        /// membership in it, and recounts RationNum. It always returns true.
        /// </summary>
        private bool view_CloseEvent(object sender)
        {
            var view = sender as PrepareLessonResultDetailView;
            var viewModel = view.DataContext as PrepareLessonResultDetailViewModel;

            // Replaces the local set with the detail view model's set, which may be the same
            // instance handed over in ShowDetailView.
            _ratioGroupInfos = viewModel.RatioGroupInfos;

            // A deferred query: the membership test below sees the comparison entries as they are
            // when each student is checked.
            var ratioStudentIds = _ratioGroupInfos.SelectMany(g => g.studentList);
            //修正数据
            foreach (
                TaskResultStuInfo stu in
                    from groupInfo in TaskGroupList from stu in groupInfo.studentList
                    select stu)
            {
                // Only TaskGroupList is walked, but its students are the same objects as in
                // AllTaskGroupList.
                stu.IsChoice = ratioStudentIds.Any(o => o.studentId == stu.studentId);
            }

            int num =
                _ratioGroupInfos.SelectMany(o => o.studentList).Count();
            RationNum = num > 0 ? num.ToString() : "";

            return true;
        }

        /// <summary>
        ///     删除评论.
        /// </summary>
        private void DeleteCommentExec(FrameworkElement obj)
        {
            // The ReplyInfo comes from the element's DataContext and the owning student from its
            // Tag, as the DeleteComment binding supplies them.
            var info = obj.DataContext as ReplyInfo;
            var stu = obj.Tag as TaskResultStuInfo;

            //处理请求.
            var req = new DeletePrepareLessonResultReplyReq
                      {
                          replyIdList = new List<string> { info.replyId }
                      };

            string msg;
            DeletePrepareLessonResultReplyResp resp;
            // On success the same ReplyInfo object is removed from the student's replyList in both
            // lists. A failure leaves both unchanged.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <DeletePrepareLessonResultReplyReq, DeletePrepareLessonResultReplyResp>().
                GetJsonData(req, out resp, out msg, true))
            {
                //更新到AllTaskGroupList,TaskGroupList界面会随时更新,如果忽略AllTaskGroupList自动刷新造成数据造成数据不一致,
                //这样提示话可以防止用户删除失败的情况发生.
                TaskResultGroupInfo groupInfo =
                    TaskGroupList.FirstOrDefault(
                        g => g.studentList.Any(o => o.studentId.Equals(stu.studentId)));
                if (groupInfo != null)
                {
                    groupInfo.studentList.First(o => o.studentId.Equals(stu.studentId)).taskResult.replyList.
                        Remove(info);
                }

                groupInfo = AllTaskGroupList.FirstOrDefault(
                        g => g.studentList.Any(o => o.studentId.Equals(stu.studentId)));
                if (groupInfo != null)
                {
                    groupInfo.studentList.First(o => o.studentId.Equals(stu.studentId)).taskResult.replyList.Remove(info);
                }

                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteCommentSuccess"),
                    true);
            }
            else
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteCommentFail"), true);
            }
        }

        /// <summary>
        ///     修改评论
        /// </summary>
        private void EditCommentExec(FrameworkElement obj)
        {
            // The text is trimmed before both the empty check and the comparison with the stored
            // content, so input of only whitespace counts as empty.
            string content = ((TextBox)obj).Text.Trim();
            var info = obj.DataContext as ReplyInfo;
            var stu = obj.Tag as TaskResultStuInfo;

            if (string.IsNullOrEmpty(content))
            {
                // Teachers get a box with only a confirm button; other environments use the
                // default mode. The same split is used for the failure message below.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.OnlyConfirm);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_NoReplyContent"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"));
                }
                return;
            }

            //没修改内容
            if (content.Equals(info.content))
                return;

            var req = new ModifyPrepareLessonResultReplyReq
                      {
                          replyId = info.replyId,
                          content = content
                      };

            string msg;
            ModifyPrepareLessonResultReplyResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <ModifyPrepareLessonResultReplyReq, ModifyPrepareLessonResultReplyResp>().
                GetJsonData(req, out resp, out msg, true))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentSuccess"),
                    true);
                // After a successful edit the student's replies are fetched again instead of
                // updating info.content locally. This also reapplies the "me" labels and the
                // content conversion.
                LoadStudentResultData(stu.studentId);
            }
            else
            {
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"),
                LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.OnlyConfirm);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ModifyCommentFail"),
                LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                }       
                // The server's result message from the response is written to the error log after
                // the popup.
                Log.Write(Log.LogType.Error, resp.serverResult.resultMessage, "", "");
            }
        }

        #region 添加对比学生

        /// <summary>
        /// Without publish classes nothing happens. An empty RationNum means no chosen students and
        /// a value under 2 means too few, and both show the two-student prompt.
        /// </summary>
        private void OpenRatioLibrary_Execute()
        {
            if (_teachChildTaskInfo.TeachTaskPublishClasses == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(RationNum) || int.Parse(RationNum) < 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Least2Students"),
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering first leaves exactly one UpdateSelectedStudents subscription however
            // often the command runs. Dispose removes it as well.
            messangerService.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            messangerService.GetMessanger().Register<object>(PushMsg.MSG_PLChoiceStuCallBack, UpdateSelectedStudents,
                this);

            TeachTaskPublishClass teachTaskPublishClass =
                _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == ClassId);

            // Task must already hold a merged response here. Its PutId is set to this class's
            // publish id before Task is passed to the comparison view.
            Task.PutId = teachTaskPublishClass.PublishId;

            //所有学生都可以编辑
            foreach (
                TaskResultModel tStudent in
                    _ratioGroupInfos.SelectMany(ratioGroupInfo => ratioGroupInfo.studentList))
            {
                // Every compared student is marked operable before the comparison view receives
                // the set.
                tStudent.OperateEnabled = true;
            }

            // The comparison view receives the live _ratioGroupInfos collection along with the
            // task, the content id and a title that joins the localized label and the child task
            // title.
            var ratioModel = new ResultRatioParametersModel
                            {
                                PutID = teachTaskPublishClass.PublishId,
                                TaskType = "16",
                                TaskInfo = Task,
                                GroupList = _ratioGroupInfos,
                                ResourceId = _teachChildTaskInfo.ContentId,
                                ControlTitle =LanguageFactory.GetStringByKey("GlobalLanguage_StudentsAnswerContrast") + _teachChildTaskInfo.Title
                            };

            var rt = new ResourceMetaType
                    {
                        TypeHot = HotType.StuResultRatioTask,
                        ShowType = ResourceShowType.TeacherWindowMode,
                        UageEnvironment = ResourceEnvironment.Teacher
                    };

            ITeachCenterService svr =
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            // The view is opened only if the teach center service is available; otherwise the
            // messenger registration stays without a view.
            if (svr != null)
            {
                svr.LoadMedia(rt, ratioModel, ResourceJoint.MultiResRationAreaOnlyJoint,
                    ResourceLevel.Level0);
            }
        }

        /// <summary>
        /// Messenger callback carrying the comparison view's current students. A payload of any
        /// other type is ignored.
        /// </summary>
        private void UpdateSelectedStudents(object obj)
        {
            if (obj is ObservableCollection<TaskResultModel>)
            {
                var ratioStudents = obj as ObservableCollection<TaskResultModel>;

                // IsChoice is set in both lists by student id. The displayed and full lists share
                // student objects, so the second loop assigns the same value again.
                foreach (
                    TaskResultStuInfo stu in
                        from groupInfo in AllTaskGroupList from stu in groupInfo.studentList
                        select stu)
                {
                    stu.IsChoice =
                        ratioStudents.Any(o => o.studentId == stu.studentId);
                }
                foreach (
                    TaskResultStuInfo stu in
                        from groupInfo in TaskGroupList from stu in groupInfo.studentList
                        select stu)
                {
                    stu.IsChoice =
                        ratioStudents.Any(o => o.studentId == stu.studentId);
                }

                //修正数据
                for (int i = 0; i < _ratioGroupInfos.Count;)
                {
                    // Both loops move their index forward only when nothing was removed, so a
                    // removal does not skip the next item. For students A, B and C where only B is
                    // kept: at j=0, A is removed; at j=0, B is kept and j becomes 1; at j=1, C is
                    // removed.
                    RatioGroupInfo ratioGroupInfo = _ratioGroupInfos[i];
                    for (int j = 0; j < ratioGroupInfo.studentList.Count;)
                    {
                        TaskResultModel stu = ratioGroupInfo.studentList[j];
                        if (ratioStudents.Count(o => o.studentId == stu.studentId) == 0)
                        {
                            ratioGroupInfo.studentList.Remove(stu);
                        }
                        else
                        {
                            ++j;
                        }
                    }
                    // A comparison group with no students left is dropped in the same way, without
                    // moving i.
                    if (ratioGroupInfo.studentList.Count == 0)
                    {
                        _ratioGroupInfos.Remove(ratioGroupInfo);
                    }
                    else
                    {
                        ++i;
                    }
                }

                // The count comes from the callback's list, not from _ratioGroupInfos.
                int num = ratioStudents.Count();
                RationNum = num > 0 ? num.ToString() : "";
            }
        }

        #endregion

        #region 刷新数据逻辑

        /// <summary>
        /// 信息格式转化
        /// </summary>
        private void TaskGroupListDataHelper(bool isAutoRefresh)
        {
            // Merges _resp into AllTaskGroupList, reading only the first task. Each returned
            // student is matched by id inside its group. A known local object is updated in place,
            // and an unknown one is added as the response object. Only students with status "3"
            // stay in the lists. Any other status is removed again after it is handled.
            if (_resp == null || _resp.taskList == null || _resp.taskList.Count == 0)
            {
                return;
            }

            // When the first task has no groups, nothing is merged, but Task is still replaced
            // below.
            if (_resp.taskList[0].taskGroupList != null)
            {
                foreach (
                    TaskResultGroupInfo group in _resp.taskList[0].taskGroupList)
                {
                    //获取所有学生对应分组的返回值
                    TaskResultGroupInfo groupInfo =
                        AllTaskGroupList.FirstOrDefault(o => o.groupId == group.groupId);

                    // An index loop, because students are removed from the response group during
                    // the walk, and the --i below makes up for each removal.
                    for (int i = 0; i < group.studentList.Count; i++)
                    {
                        TaskResultStuInfo queryStuInfo = group.studentList[i];
                        
                        TaskResultStuInfo stuInfo = null;

                        bool hasLocalData = false; //返回的数据是否已存在本地中

                        if (groupInfo != null)
                        {  
                            if (groupInfo.studentList == null)
                            {
                                groupInfo.studentList = new ObservableCollection<TaskResultStuInfo>();
                            }

                            // Reusing the existing local object keeps the displayed copies, which
                            // share it, and their bindings up to date.
                            if (groupInfo.studentList.Any(s => s.studentId == queryStuInfo.studentId))
                            {
                                stuInfo = groupInfo.studentList.First(s => s.studentId == queryStuInfo.studentId); 
                                hasLocalData = true;
                            }
                            else
                            {
                                //获取本地对应的一条学生数据
                                stuInfo = group.studentList.First(p => p.studentId == queryStuInfo.studentId);
                                // A student new to a known group is added as the response object
                                // itself. If its status is not "3", it is removed again at the end
                                // of this pass.
                                groupInfo.studentList.Add(stuInfo);
                            }                        
                        }
                        // The group is unknown locally. The student stays in the response group,
                        // and that group may be added whole after the loop.
                        if (stuInfo == null)
                        {
                            stuInfo = group.studentList.First(p => p.studentId == queryStuInfo.studentId);
                        }

                        // The status is copied before any branching, so even a student removed
                        // later carries the latest status.
                        stuInfo.status = queryStuInfo.status;
                        //状态匹配成果更新到界面.
                        if ("3".Equals(stuInfo.status))
                        {
                            // Status "3" is the only branch that keeps the student. everCompared
                            // is refreshed only here.
                            stuInfo.everCompared = queryStuInfo.everCompared;

                            // The lambda below runs later on the dispatcher, so it works from
                            // these captured references. stuInfo is in the same scope, so each
                            // iteration captures its own copy. The snapshot comparison is made
                            // here, before stuInfo takes the new taskResult below.
                            var info = queryStuInfo;
                            // For a new student the snapshot is always built. For a known student
                            // it is rebuilt only when SnapShotInfoCompare reports a change; an
                            // unchanged snapShotUrl, for example, gives false and keeps the
                            // current ResultSnapShot.
                            var snapShotChanged = !hasLocalData || SnapShotInfoCompare(stuInfo, info);
                            //trace:快照没有变更界面没有刷新.
                            DispatcherUtils.BeginInvoke(() =>
                                                        {
                                                            if (controlCreater != null)
                                                            {
                                                                /*
                                                                 * 有以下场景
                                                                 * 1、第一次列表中没有数据,服务器返回数据,直接添加到列表中,应该是需要刷新快照的.(hasLocalData)
                                                                 * 2、界面显示的列表中存在数据,返回数据是第二次请求的,比较快照发生变化才更新.(SnapShotInfoCompare)
                                                                 * 
                                                                 */
                                                                if (snapShotChanged)
                                                                {
                                                                    // CreaterSnapShot receives the response object. By
                                                                    // the time this runs, the loop below has already
                                                                    // moved that object's taskResult onto stuInfo.
                                                                    stuInfo.ResultSnapShot = controlCreater.CreaterSnapShot(info, true);
                                                                }
                                                            }
                                                        });

                            // A result without createUserId leaves the local taskResult untouched;
                            // only status and everCompared change.
                            if (queryStuInfo.taskResult != null &&
                                !string.IsNullOrEmpty(queryStuInfo.taskResult.createUserId))
                            {                                
                                // The shown picture list is kept for the comparison below, made
                                // before stuInfo takes the new taskResult.
                                var oldPicList = stuInfo.taskResult != null ? stuInfo.taskResult.resultPicList : null;
                                // The whole taskResult is replaced by the response's.
                                // resultContent is converted once, with
                                // SpecialSignConvert.CharsToSign.
                                stuInfo.taskResult = queryStuInfo.taskResult;
                                stuInfo.taskResult.resultContent =
                                    SpecialSignConvert.CharsToSign(queryStuInfo.taskResult.resultContent);

                                #region 判断是否是自己创建的评论,归类显示
                                // The same own-or-other reply marking as in LoadStudentResultData,
                                // applied to the incoming replies before they replace the local
                                // list.
                                if (queryStuInfo.taskResult.replyList != null)
                                {
                                    string me = LanguageFactory.GetStringByKey("GlobalLanguage_Me");
                                    string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                                    //重新设置是否可以删除
                                    foreach (ReplyInfo item in queryStuInfo.taskResult.replyList)
                                    {
                                        //判断是否自己创建的,提前考虑多教师讨论的情况.
                                        if (userId.Equals(item.creatorId))
                                        {
                                            item.CreatorDisplayName = me;
                                            item.EditButtonVisibility = Visibility.Visible;
                                        }
                                        else
                                        {
                                            item.CreatorDisplayName = item.creatorName;
                                            item.EditButtonVisibility = Visibility.Collapsed;
                                        }

                                        item.content = SpecialSignConvert.CharsToSignEx(item.content);
                                    }
                                    //回复列表
                                    stuInfo.taskResult.replyList = queryStuInfo.taskResult.replyList;
                                }

                                #endregion

                                if (queryStuInfo.taskResult.resultPicList != null)
                                {
                                    // Pictures are rebuilt for a new student, or when
                                    // ResultPicListCompare finds a change against the pictures
                                    // shown before. Entries whose fileType is "zip", in any letter
                                    // case, are left out of the rebuilt list.
                                    if (!hasLocalData ||
                                        (hasLocalData && ResultPicListCompare(oldPicList, queryStuInfo.taskResult.resultPicList)))
                                    {
                                        stuInfo.taskResult.resultPicList = new ObservableCollection<ResultPicList>(
                                            queryStuInfo.taskResult.resultPicList.Where(
                                                o => !o.fileType.ToLower().Equals("zip")));
                                    }
                                }
                            }

                            //未提交的作品
                            RatioGroupInfo unSubmitStuInfo =
                                UnSubmitStudentList.FirstOrDefault(o => o.groupId.Equals(group.groupId));
                            // A student now in status "3" leaves the unsubmitted list, and its
                            // group entry there is dropped once it is empty.
                            if (unSubmitStuInfo != null)
                            {
                                TaskResultModel unSubmitStu =
                                    unSubmitStuInfo.studentList.FirstOrDefault(o => o.studentId.Equals(stuInfo.studentId));
                                if (unSubmitStu != null)
                                {
                                    unSubmitStuInfo.studentList.Remove(unSubmitStu);
                                    if (unSubmitStuInfo.studentList.Count == 0)
                                    {
                                        UnSubmitStudentList.Remove(unSubmitStuInfo);
                                    }
                                }
                            }
                            //当前对比学生列表中的具体信息
                            foreach (
                                TaskResultModel rStu in
                                    from rGroupInfo in _ratioGroupInfos
                                    select rGroupInfo.studentList.FirstOrDefault(s => s.studentId.Equals(stuInfo.studentId)) into tempStu
                                    where tempStu != null select tempStu)
                            {
                                // Updates the first comparison entry found for this student from
                                // the merged data and marks the student as chosen. The break stops
                                // after that single entry.
                                rStu.status = stuInfo.status;
                                rStu.everCompared = stuInfo.everCompared;
                                rStu.studentId = stuInfo.studentId;
                                rStu.studentName = stuInfo.studentName;
                                rStu.resultPicList = stuInfo.taskResult.resultPicList;
                                rStu.SnapShotUrl = stuInfo.taskResult.snapShotUrl;
                                rStu.isTop = stuInfo.taskResult.isTop;
                                rStu.ResultContent = stuInfo.taskResult.resultContent;
                                rStu.TaskType = "0";
                                stuInfo.IsChoice = true;
                                break;
                            }

                            // Skips the removal at the end of the loop body, so status "3"
                            // students stay in their group.
                            continue;
                        }
                        else if ("2".Equals(stuInfo.status)) //未提交属于增量.
                        {
                            // A status "2" student is recorded once per group in
                            // UnSubmitStudentList, by id and name only. It is then removed from
                            // the group lists like any other student whose status is not "3".
                            RatioGroupInfo submitInfo =
                                UnSubmitStudentList.FirstOrDefault(o => o.groupId.Equals(group.groupId));
                            if (submitInfo != null)
                            {
                                if (submitInfo.studentList.Count(o => o.studentId.Equals(stuInfo.studentId)) == 0)
                                {
                                    submitInfo.studentList.Add(new TaskResultModel
                                    {
                                        studentId = stuInfo.studentId,
                                        studentName = stuInfo.studentName
                                    });
                                }
                            }
                            else
                            {
                                UnSubmitStudentList.Add(new RatioGroupInfo
                                {
                                    groupId = group.groupId,
                                    groupName = group.groupName,
                                    studentList =
                                        new ObservableCollection<TaskResultModel>
                                            {
                                                new TaskResultModel
                                                {
                                                    studentId = stuInfo.studentId,
                                                    studentName = stuInfo.studentName
                                                }
                                            }
                                });
                            }
                        }

                        // For an unknown group the student is removed from the response group, so
                        // that group carries only status "3" students if it is added. Otherwise
                        // the student is removed from the local group, including a new entry added
                        // above.
                        if (groupInfo == null)
                        {
                            // The removal moves every later student down one place, so i goes back
                            // one to compensate.
                            group.studentList.Remove(stuInfo);

                            //修正下标
                            --i;
                        }
                        else
                        {
                            groupInfo.studentList.Remove(stuInfo);
                        }
                    }

                    // A group unknown locally is added whole, holding only status "3" students. A
                    // group left empty is not added.
                    if (groupInfo == null && group.studentList != null &&
                        group.studentList.Count > 0)
                    {
                        AllTaskGroupList.Add(group);
                    }
                }
            }

            // Task always points at the latest response's task, with its groups replaced by the
            // merged full list.
            Task = _resp.taskList[0];
            Task.taskGroupList = AllTaskGroupList;

            //比较
            if (CompareStudentsOnShowing())
            {
                // The display is rebuilt only when a student who should be shown is missing from
                // TaskGroupList. Changes to students already shown reach the UI through the shared
                // objects.
                UpdateStudentsToShow(_stuIds);
            }
        }

        /// <summary>
        /// 判断是否需要抛出刷新事件
        /// </summary>
        private bool CompareStudentsOnShowing()
        {
            // Returns true when the full list has a student that the displayed list lacks, limited
            // to the filter ids when a filter is set. Example: with filter {A, B}, A shown and B
            // now in the full list, the result is true. Right after LoadData the displayed list is
            // empty, so any merged student gives true.
            if (_stuIds != null && _stuIds.Count > 0)
            {
                //之前的学生
                List<string> oldStuIds =
                    TaskGroupList.SelectMany(groupInfo => groupInfo.studentList, (groupInfo, stu) => stu.studentId).ToList
                        ();

                foreach (TaskResultGroupInfo groupInfo in AllTaskGroupList)
                {
                    foreach (TaskResultStuInfo stu in groupInfo.studentList.Where(o => _stuIds.Any(s => s == o.studentId)))
                    {
                        if (oldStuIds.All(o => o != stu.studentId))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // With no filter, every student in the full list is checked against the displayed
                // ids.
                List<string> oldStuIds =
                    TaskGroupList.SelectMany(groupInfo => groupInfo.studentList, (groupInfo, stu) => stu.studentId).ToList
                        ();

                foreach (TaskResultGroupInfo groupInfo in AllTaskGroupList)
                {
                    foreach (TaskResultStuInfo stu in groupInfo.studentList)
                    {
                        if (oldStuIds.All(o => o != stu.studentId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 多资源包列表比较.
        /// </summary>
        private bool ResultPicListCompare(ObservableCollection<ResultPicList> oldPics,
             ObservableCollection<ResultPicList> pics)
        {
            // Returns true when the picture lists differ. That covers: old empty and new not
            // empty; old present and new empty; different counts; or a new picture whose
            // resultPicPath and snapshotPath both match no old entry.
            if (oldPics.IsEmpty())
            {
                return pics.IsNotEmpty();
            }

            if (pics.IsEmpty())
            {
                return true;
            }

            if (oldPics.Count != pics.Count)
            {
                return true;
            }

            // Example: old pictures p1 and p2, new pictures p1 and p3, where p3 shares neither
            // path with any old entry. p3 is unmatched, so the result is true. Matching either
            // path alone counts as present.
            return pics.Any(pic => !oldPics.Any(o => o.resultPicPath == pic.resultPicPath || o.snapshotPath == pic.snapshotPath));
        }
        
        /// <summary>
        /// 快照信息比较.
        /// </summary>
        private bool SnapShotInfoCompare(TaskResultStuInfo oldInfo, TaskResultStuInfo info)
        {
            // Returns true when the shown snapshot should be rebuilt. Missing data on either side
            // counts as a change.
            if (oldInfo == null || info == null || oldInfo.taskResult == null || info.taskResult == null)
            {
                return true;
            }

            // When the new data has a snapShotUrl, only a different URL counts as a change.
            // Without one, it counts as a change if the old data had a URL or the text differs.
            // For example, old URL u1 and new empty URL with the same text gives true.
            if (!string.IsNullOrEmpty(info.taskResult.snapShotUrl))
            {
                return oldInfo.taskResult.snapShotUrl != info.taskResult.snapShotUrl;
            }

            //快照存在(老的快照存在,但是最新的快照信息表明删除了)||文字内容修改了.
            return !string.IsNullOrEmpty(oldInfo.taskResult.snapShotUrl) ||
                   oldInfo.taskResult.resultContent != info.taskResult.resultContent;
        } 

        #endregion

        #region 学生选择界面数据刷新

        /// <summary>
        /// 学生选择界面更新学生.
        /// </summary>
        /// <param name="selStu"></param>
        public void UpdateStudents(List<string> selStu)
        {
            // Only the selected-group ids are refreshed from the display here. The expanded ids
            // keep what the last LoadData or timer tick saved.
            _selectedGroupIds =
                TaskGroupList.Where(
                    o => o.IsSelected).Select(o => o.groupId).ToList();

            UpdateStudentsToShow(selStu);
        }

        /// <summary>
        /// //根据选择的学生更新学生、在底部和学生选择界面都有调用.
        /// </summary>
        /// <param name="selStu"></param>
        private void UpdateStudentsToShow(List<string> selStu)
        {
            // The filter is stored, and TaskGroupListDataHelper reuses it after later merges. Null
            // or empty means show every student.
            _stuIds = selStu;

            var groupList = new ObservableCollection<TaskResultGroupInfo>();
            // With a filter, each group that has at least one matching student becomes a copy
            // holding just those students.
            if (selStu != null && selStu.Count > 0)
            {
                foreach (TaskResultGroupInfo groupInfo in AllTaskGroupList)
                {
                    // A deferred query, evaluated again by Any and by the foreach below.
                    IEnumerable<TaskResultStuInfo> superGroupInfoList = groupInfo.studentList.Where(
                        o => selStu.Any(s => s.Equals(o.studentId)));

                    if (superGroupInfoList.Any())
                    {
                        // A copy is used so selection, expansion and the button state can be set
                        // on the displayed group without touching the full list's group.
                        TaskResultGroupInfo groupInfo1 =
                            GroupInfoDeepCopy(groupInfo);
                        if (_selectedGroupIds.Any(o => o.Equals(groupInfo1.groupId)))
                        {
                            groupInfo1.IsSelected = true;
                        }
                        //设置分组信息是否展开.
                        if (_expandedGroupIds.Any(o => o.Equals(groupInfo1.groupId)))
                        {
                            groupInfo1.IsStuInfoCollapsed = false;
                        }

                        foreach (TaskResultStuInfo item in superGroupInfoList)
                        {
                            // The copies hold the same student objects as the full list, so
                            // updates made during a merge show without a rebuild.
                            groupInfo1.studentList.Add(item);
                        }

                        if (groupInfo1.studentList.Count > 0)
                        {
                            groupList.Add(groupInfo1);
                        }
                    }
                }
            }
            else
            {
                // Without a filter, every group that has students is shown with all of its
                // students.
                foreach (
                   TaskResultGroupInfo groupInfo in AllTaskGroupList.Where(o => o.studentList != null && o.studentList.Count > 0))
                {
                    TaskResultGroupInfo groupInfo1 = GroupInfoDeepCopy(groupInfo);

                    if (_selectedGroupIds.Any(o => o.Equals(groupInfo1.groupId)))
                    {
                        groupInfo1.IsSelected = true;
                    }
                    //设置分组信息是否展开.
                    if (_expandedGroupIds.Any(o => o.Equals(groupInfo1.groupId)))
                    {
                        groupInfo1.IsStuInfoCollapsed = false;
                    }

                    foreach (TaskResultStuInfo item in groupInfo.studentList)
                    {
                        groupInfo1.studentList.Add(item);
                    }
                    groupList.Add(groupInfo1);
                }
            }
            if (groupList.Count > 0)
            {
                //有一个分组的默认值
                if (groupList.Count(o => o.IsSelected) == 0)
                {
                    // When no remembered selection matches, the first group is selected. After
                    // this step at least one group is selected whenever any are shown.
                    groupList[0].IsSelected = true;
                }

                if (groupList.Count == 1) //只有一个组,不需要收缩.
                {
                    // A single group hides its collapse button.
                    groupList[0].GroupButtonVisibility = Visibility.Collapsed;
                }
            }

            // Counted before the swap, from the new group list.
            CurrentStudentsCount = groupList.SelectMany(g => g.studentList).Count();

            // Invoke runs the swap on the UI dispatcher, whichever thread the merge or tick ran
            // on. The setter already raises the change, so a second notification follows.
            DispatcherUtils.Invoke(() =>
                                   {
                                       TaskGroupList = groupList;
                                       RaisePropertyChanged("TaskGroupList");
                                   });
        }

        /// <summary>
        /// 分组信息深拷贝.
        /// </summary>
        private TaskResultGroupInfo GroupInfoDeepCopy(TaskResultGroupInfo info)
        {
            // Copies only the group's own fields into a new object with an empty student list.
            // IsSelected, IsStuInfoCollapsed and GroupButtonVisibility keep their defaults unless
            // the caller sets them.
            var newGroupInfo = new TaskResultGroupInfo();
            newGroupInfo.EditFlag = info.EditFlag;
            newGroupInfo.GroupCanVisible = info.GroupCanVisible;
            newGroupInfo.groupId = info.groupId;
            newGroupInfo.groupName = info.groupName;
            newGroupInfo.groupNo = info.groupNo;
            newGroupInfo.IsLoaded = info.IsLoaded;
            newGroupInfo.studentList = new ObservableCollection<TaskResultStuInfo>();

            return newGroupInfo;
        }

        #endregion

        /// <summary>
        /// 教师评分.
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="studentInfo"></param>
        public void TeacherEvaluate(string itemId, object studentInfo)
        {
            // studentInfo must be a TaskResultStuInfo. A student with no result, or a result with
            // no id, is skipped.
            var taskStuInfo = studentInfo as TaskResultStuInfo;
            if (taskStuInfo.taskResult != null)
            {
                if (string.IsNullOrEmpty(taskStuInfo.taskResult.taskResultId))
                {
                    return;
                }

                var req = new AddPrepareLessonResultRankReq
                       {
                           resultId = taskStuInfo.taskResult.taskResultId,
                           evaluateItemId = itemId
                       };

                string msg;
                AddPrepareLessonResultRankResp resp;
                // The local teacherEvaluateItemId changes only after the server accepts the rank;
                // a failure leaves it as it was.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                    <AddPrepareLessonResultRankReq, AddPrepareLessonResultRankResp>().
                    GetJsonData(req, out resp, out msg, true))
                {
                    //更新本地的数据.
                    taskStuInfo.taskResult.teacherEvaluateItemId = itemId;

                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_EvaluateSuccess"), true);
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_EvaluateFail"), true);
                }
            }
        }

        /// <summary>
        /// 获取图片.
        /// </summary>
        /// <param name="stu"></param>
        public List<ResourceInfo> GetAnswerPicture(TaskResultStuInfo stu)
        {
            // Converts the student's result pictures whose file type maps to FormatType.Photo into
            // ResourceInfo items. Each gets the child task's title and names the student as
            // author.
            var resourceList = new List<ResourceInfo>();
            foreach (ResultPicList scoreType in stu.taskResult.resultPicList)
            {
                // fileType goes through FileUtils.GetFileExtNonePoint before the format lookup.
                // Entries of any other format are skipped.
                if (
                    BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(
                        //need convert.
                        FileUtils.GetFileExtNonePoint(scoreType.fileType)) == FormatType.Photo)
                {
                    var pictureConverter = new ResultPicListConverter();
                    ResourceInfo resourceInfo = pictureConverter.Convert(scoreType);
                    resourceInfo.Title =
                        string.Format("{0}", _teachChildTaskInfo.Title);
                    resourceInfo.AuthorId = stu.studentId;
                    resourceInfo.AuthorName = stu.studentName;
                    resourceList.Add(resourceInfo);
                }
            }
            return resourceList;
        }

        /// <summary>
        /// Stops and releases the timer and removes the messenger registration made by
        /// OpenRatioLibrary_Execute, then runs the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (RefreshTimer != null)
            {
                RefreshTimer.Stop();
                RefreshTimer = null;
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            base.Dispose();
        }
    }
}
