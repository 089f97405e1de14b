/*
 * Loads a micro-course's answer results for one class from a JSON data service and keeps them
 * merged for display. LoadData fetches the full list. Later ticks of a 3-second timer, created by
 * InitTimer and then started by the caller, fetch only the changes since the previous response's
 * currentTime. UIPresent merges each response into AllTaskGroupList, tracks unsubmitted students
 * and builds snapshot controls. UpdateStudentsToShow then rebuilds TaskGroupList, the bound view,
 * as per-group copies that can be narrowed to a student filter and are sorted by groupId. The
 * _resp field is both the latest response and the cursor for the next incremental request, and
 * _isRefreshing stops a timer tick from starting a fetch while a load or another tick is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using Ex = RalmeNix.JsonModel.MicroCurriculum;
using System.Collections.ObjectModel;
using System.Timers;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Model.TeachTask;
using RalmeNix.JsonModel.MicroCurriculum;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using System.Windows;
using RalmeNix.MicroCurriculum.Service;
using AddinService.Model.Ratio;
using AddinService.Interface.BusinessCommon;

namespace RalmeNix.MicroCurriculum.ViewModel
{
    /// <summary>
    /// Built from a task, a child task, a class id and a layer key. LoadData does the full fetch;
    /// InitTimer must run before RefreshTimer can be started, and each tick after that fetches
    /// incrementally.
    /// </summary>
    public class MicroCourseAnswerListViewModel : ViewModelBase
    {
        #region 界面显示相关属性
        private int _currentStudentsCount;
        /// <summary>
        /// 显示的人数
        /// </summary>
        public int CurrentStudentsCount
        {
            get { return _currentStudentsCount; }
            set { _currentStudentsCount = value; RaisePropertyChanged("CurrentStudentsCount"); }

        }

        /// <summary>
        /// Group ids that were selected in TaskGroupList before it is rebuilt; UpdateStudentsToShow
        /// sets IsSelected on each new copy whose groupId is listed here.
        /// </summary>
        private IList<string> _selectedGroupIds = new List<string>();

        /// <summary>
        /// Master list of groups merged from every response. TaskGroupList is rebuilt from it, and
        /// after each merge CurrTaskResult.taskGroupList refers to this same collection.
        /// </summary>
        private ObservableCollection<TaskResultGroupInfo> _allTaskGroupList;
        /// <summary>
        /// 作答成果集合
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> AllTaskGroupList
        {
            get { return _allTaskGroupList ?? (_allTaskGroupList = new ObservableCollection<TaskResultGroupInfo>()); }
            set { _allTaskGroupList = value; RaisePropertyChanged("AllTaskGroupList"); }
        }

        public string _classId;
        /// <summary>
        /// Student filter last passed to UpdateStudentsToShow; null or empty means every student is
        /// shown, and UIPresent reapplies it after each merge.
        /// </summary>
        private List<string> _stuIds= null;
        private readonly AddinService.Model.TeachTask.TeachTaskInfo _teachTaskInfo;

        public AddinService.Model.TeachTask.TeachChildTaskInfo _teachChildTaskInfo;
        /// <summary>
        /// 是否是老师端模式
        /// </summary>
        public bool IsTeacherMode { get; set; }
        /// <summary>
        /// 自动刷新作答成果
        /// </summary>
        public bool AutoRefreshEnable { get; set; }
        private bool _canResubmit;
        /// <summary>
        /// 是否可以重新提交成果
        /// </summary>
        public bool CanResubmit
        {
            get { return _canResubmit; }
            set { _canResubmit = value; RaisePropertyChanged("CanResubmit"); }
        }

        private string _endTime;
        /// <summary>
        /// 任务结束时间
        /// </summary>
        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value; this.RaisePropertyChanged("EndTime"); }
        }
        /// <summary>
        /// 显示加载Loading
        /// </summary>
        private Visibility _loadingVisibility = Visibility.Collapsed;
        /// <summary>
        /// 显示加载Loading
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set { _loadingVisibility = value; RaisePropertyChanged("LoadingVisibility"); }
        }
        #endregion
        #region 刷新数据相关属性
        /// <summary>
        /// Set while LoadData or AutoRefresh is working; a timer tick that finds it set returns at
        /// once instead of starting a second fetch.
        /// </summary>
        public volatile bool _isRefreshing = false;
        /// <summary>
        /// Created by InitTimer but not started there; AutoRefresh stops it for the duration of
        /// each fetch and starts it again afterwards.
        /// </summary>
        public System.Timers.Timer RefreshTimer;

        private ICommand _refreshCommand;
        /// <summary>
        /// 刷新命令
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new RelayCommand(() =>
                    {
                        ManualRefresh();
                    }));
            }
        }

        public string LayerKey { get; set; }
        #endregion
        #region 辅助班型公共属性
        /// <summary>
        /// Service taken from the business factory when the object is created; used to build each
        /// submitted student's ResultSnapShot control, with a null guard at every call.
        /// </summary>
        private readonly IMicroCourseService controlCreater = BusinessFactory.GetInstance().GetMicroCourseService();

        /// <summary>
        /// 操作的那个学生的数据
        /// </summary>
        public TaskResultStuInfo CurrStuResult { get; private set; }

        private ResultTask _currTaskResult;
        /// <summary>
        /// 当前显示的微课程信息
        /// </summary>
        public ResultTask CurrTaskResult
        {
            get { return _currTaskResult; }
            set { _currTaskResult = value; RaisePropertyChanged("CurrTaskResult"); }
        }

        /// <summary>
        /// 是否包含试卷
        /// </summary>
        public bool isExistencePaper { get; set; }
        #endregion


        private ObservableCollection<TaskResultStuInfo> _selectedStudentList;
        public ObservableCollection<TaskResultStuInfo> SelectedStudentList
        {
            get { return _selectedStudentList ?? (_selectedStudentList = new ObservableCollection<TaskResultStuInfo>()); }
            set { _selectedStudentList = value; RaisePropertyChanged("SelectedStudentList"); }
        }

        private ObservableCollection<ResultTask> _taskResultList;
        /// <summary>
        /// 成绩列表
        /// </summary>
        public ObservableCollection<ResultTask> TaskResultList
        {
            get { return _taskResultList; }
            set { _taskResultList = value; RaisePropertyChanged("TaskResultList"); }
        }
        /// <summary>
        /// 未提交的学生
        /// </summary>
        public ObservableCollection<AddinService.Model.Ratio.RatioGroupInfo> UnSubmitStudentList = new ObservableCollection<RatioGroupInfo>();

        /// <summary>
        /// The collection the view binds to: copies of groups from AllTaskGroupList that hold only
        /// the filtered students. The student objects inside are the same instances as in
        /// AllTaskGroupList, so a status change shows in both.
        /// </summary>
        private ObservableCollection<TaskResultGroupInfo> _taskGroupList;
        /// <summary>
        /// 作答成果集合
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> TaskGroupList
        {
            get { return _taskGroupList ?? (_taskGroupList = new ObservableCollection<Ex.TaskResultGroupInfo>()); }
            set { _taskGroupList = value; RaisePropertyChanged("TaskGroupList"); }
        }
        /// <summary>
        /// 专门用记录搜索条件的
        /// </summary>
        public List<TaskResultStuInfo> AllStudentList =new List<TaskResultStuInfo>();

        /// <summary>
        /// Latest response from GetMicroCurriculumList. While it is non-null its currentTime is
        /// sent as lastRequestTime, making each fetch incremental; while it is null the next fetch
        /// requests the full list.
        /// </summary>
        private MicroCourseResultListResp _resp;
        /// <summary>
        /// 微课程作答成果最原生的数据做备份
        /// </summary>
        private MicroCourseResultListResp _microCurriculum;
        /// <summary>
        /// 微课程作答成果最原生的数据做备份
        /// </summary>
        public MicroCourseResultListResp MicroCurriculum
        {
            get { return _microCurriculum; }
            set { _microCurriculum = value; RaisePropertyChanged("MicroCurriculum"); }
        }

        public MicroCourseAnswerListViewModel(AddinService.Model.TeachTask.TeachTaskInfo teachTaskInfo, AddinService.Model.TeachTask.TeachChildTaskInfo teachChildTaskInfo, string classId, string _layerKey)
        {
            // IsTeacherMode is read from the add-in environment once, here, and is not recomputed
            // later.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher;
            _teachTaskInfo = teachTaskInfo;
            _teachChildTaskInfo = teachChildTaskInfo;
            _classId = classId;
            LayerKey = _layerKey;
        }

        private void ManualRefresh()
        {
        }

        #region 增量刷新
        /// <summary>
        /// 实际上每次去作答成果
        /// </summary>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {
            // Elapsed handler of RefreshTimer, so it runs on a thread-pool thread rather than the
            // UI thread.
            Log.WritePerformance("M.AutoRefresh begin");
            // Returns without stopping the timer, so while AutoRefreshEnable is false the timer
            // keeps ticking and every tick leaves here.
            if (_isRefreshing || !AutoRefreshEnable)
            {
                return;
            }
            try
            {
                _isRefreshing = true;
                // Stopping the timer keeps ticks from piling up while a slow fetch is in progress;
                // the finally block restarts it.
                RefreshTimer.Stop();
                Log.WritePerformance("M.AutoRefresh.GetMicroCurriculumList begin");
                // _resp is overwritten even with null. After a failed fetch there is no cursor, so
                // the next tick asks for the full list and UIPresent merges it into the existing
                // groups.
                _resp = GetMicroCurriculumList();
                Log.WritePerformance("M.AutoRefresh.GetMicroCurriculumList end");
                if (_resp != null)
                {
                    // The merge changes collections bound to the view, so it is marshalled through
                    // DispatcherUtils instead of running on the timer thread.
                    DispatcherUtils.Invoke(() => UIPresent());
                }
            }
            catch (Exception ex)
            {
                string message = string.Format("刷新微课程作答成果异常，失败信息: :{0}", ex.Message);
                Log.Write(Log.LogType.Error, message, "刷新微课程作答成果异常", "M.AutoRefresh");
            }
            finally
            {
                // Runs after success and after an exception alike, so a failed fetch leaves
                // neither the flag set nor the timer stopped.
                _isRefreshing = false;
                if (RefreshTimer != null)
                {
                    RefreshTimer.Start();
                }
            }
            Log.WritePerformance("M.AutoRefresh end");
        }

        /// <summary>
        /// 获取每个组的人，用于后续接收刷新数据，以便合并
        /// </summary>
        /// <returns></returns>
        public List<string> GetStudentsId()
        {
            // Flattens the ids of the students currently shown in TaskGroupList, group by group; a
            // student listed in two groups appears twice.
            if (TaskGroupList != null)
            {
                return (from g in TaskGroupList from s in g.studentList select s.studentId).ToList();
            }
            return null;
        }

        /// <summary>
        /// 获取被选中的学生的Id列表
        /// </summary>
        /// <returns></returns>
        internal List<string> GetSelectedStudents()
        {
            // Reads CurrTaskResult.taskGroupList, which UIPresent points at AllTaskGroupList, so
            // the result covers every merged student regardless of the current filter. Returns an
            // empty list when nothing is loaded.
            List<string> ret = new List<string>();
            if (CurrTaskResult != null && CurrTaskResult.taskGroupList != null)
            {
                foreach (var taskResult in CurrTaskResult.taskGroupList)
                {
                    foreach (var stu in taskResult.studentList)
                    {
                        ret.Add(stu.studentId);
                    }
                }
            }
            return ret;
        }

        string GetPublisthId()
        {
            // Uses the publish id of the entry whose ClassId matches _classId. When the list
            // exists but nothing matches, a fixed default id is returned; when the list is null,
            // an empty string is. Needs _teachChildTaskInfo to be non-null, which
            // GetMicroCurriculumList checks first.
            if (_teachChildTaskInfo.TeachTaskPublishClasses != null)
            {
                var p = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
                if (p != null)
                    return p.PublishId;
                else
                    return "C05CCE6600000000210"; //默认发布ID
            }
            return "";
        }

        /// <summary>
        /// 获取微课程作答成果数据列表
        /// </summary>
        /// <returns></returns>
        private MicroCourseResultListResp GetMicroCurriculumList()
        {
            // Without a child task or a class id no request is sent and null is returned.
            if (_teachChildTaskInfo != null && !string.IsNullOrEmpty(_classId))
            {
                var publishId = GetPublisthId();
                // Filters on task type, the child task's ContentId as prepareLessonId, the class
                // id and the publish id, each with EQUAL.
                var request = new MicroCourseResultListReq
                {
                    orderBySupport = "support",
                    searchConditionList = new List<SearchCondition>()
                    {
                          new SearchCondition()
                        {
                            key = "taskType",
                            @operator = "EQUAL",
                            value = "1"
                        },
                        new SearchCondition()
                        {
                            key ="prepareLessonId",
                            @operator = "EQUAL",
                            value =_teachChildTaskInfo.ContentId
                        },
                        new SearchCondition()
                        {
                            key = "classId",
                            @operator = "EQUAL",
                            value =_classId
                        },
                        new SearchCondition()
                        {
                            key = "publishId",
                            @operator = "EQUAL",
                            value = publishId
                        }
                    }
                };
                // Incremental mode: if the previous response carried currentTime T, this adds
                // lastRequestTime GREATER_EQUAL T. LoadData clears _resp beforehand, so the first
                // load leaves this condition out.
                if (_resp != null)
                {
                    request.searchConditionList.Add(new SearchCondition()
                    {
                        key = "lastRequestTime",
                        @operator = "GREATER_EQUAL",
                        value = _resp.currentTime
                    });
                }

                //当_resp对象为空的时候，开始请求获取该微课程作答成果的所有数据
                string msg;
                MicroCourseResultListResp result;
                // On success CanResubmit is updated from the response as a side effect. On failure
                // the service message is logged and null is returned, which callers treat as
                // nothing to merge.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MicroCourseResultListReq, MicroCourseResultListResp>().GetJsonData(request, out result, out msg, true))
                {
                    var ret = result;
                    CanResubmit = result.IsResubmit;
                    return ret;
                }
                else
                {
                    Log.Write(Log.LogType.Error, msg, "获取微课程成果列表增量数据出错", "GetMicroCurriculumList()");
                    return null;
                }
            }
            return null;
        }

        private void UIPresent(bool flag = false)
        {
            // The selection is captured before merging because UpdateStudentsToShow, at the end,
            // rebuilds TaskGroupList and restores IsSelected from these ids.
            _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
            if (_resp == null)
            {
                Log.WritePerformance("M.UIPresent end");
                return;
            }

            // Only the first entry of taskList is read, and at least one entry is expected.
            if (_resp.taskList[0].taskGroupList != null)
            {
                foreach (TaskResultGroupInfo group in _resp.taskList[0].taskGroupList)
                {
                    // 找到任务组
                    var _group = AllTaskGroupList.FirstOrDefault(o => o.groupId == group.groupId);

                    // _group is the matching group in AllTaskGroupList, or null for a group seen
                    // for the first time. An index loop is used because students can be removed
                    // from group.studentList during the pass.
                    for (int i = 0; i < group.studentList.Count; i++)
                    {
                        TaskResultStuInfo queryStuInfo = group.studentList[i];
                        TaskResultStuInfo stuInfo = null;

                        // For a known group, the local student object is reused when its id is
                        // present, so updates land on the instance the view already holds; an
                        // unknown student is added to the local group.
                        if (_group != null)
                        {
                            if (_group.studentList == null)
                            {
                                _group.studentList = new List<TaskResultStuInfo>();
                            }
                            if (_group.studentList.Any(s => s.studentId == queryStuInfo.studentId))
                            {
                                stuInfo = _group.studentList.First(s => s.studentId == queryStuInfo.studentId);
                            }
                            else
                            {
                                stuInfo = group.studentList.First(p => p.studentId == queryStuInfo.studentId);
                                _group.studentList.Add(stuInfo);
                            }
                        }
                        // 找到学生
                        if (stuInfo == null)
                        {
                            // With no local group, the response's own student object is used, and
                            // it later becomes part of the group added to AllTaskGroupList.
                            stuInfo = group.studentList.First(p => p.studentId == queryStuInfo.studentId);
                        }
                        stuInfo.status = queryStuInfo.status; //更新状态

                        //增加优化一次
                        if ("3".Equals(stuInfo.status))
                        {
                            // Only students with status "3" stay in the lists. They get a
                            // snapshot, their result and removal from the unsubmitted list, and
                            // the continue below keeps them; any other status falls through to
                            // removal at the end of the loop body.
                            stuInfo.everCompared = queryStuInfo.everCompared;

                            // The snapshot control has to be created on the UI thread, and this
                            // method may also be called from another thread.
                            DispatcherUtils.Invoke(() =>
                            {
                                //变化的时候,创造该学生的作答成果呈现ui（stuInfo.taskResult在下面被赋值）
                                if (controlCreater != null) stuInfo.ResultSnapShot = controlCreater.CreaterSnapShot(stuInfo,false);
                            });

                            // A result is taken only when it has a non-empty createUserId. Its
                            // resultContent is passed through CharsToSign, and entries whose
                            // fileType is "zip" in any letter case are dropped from resultPicList.
                            if (queryStuInfo.taskResult != null && (!string.IsNullOrEmpty(queryStuInfo.taskResult.createUserId)))
                            {
                                stuInfo.taskResult = queryStuInfo.taskResult;//更新数据
                                stuInfo.taskResult.resultContent = StringUtils.SpecialSignConvert.CharsToSign(queryStuInfo.taskResult.resultContent);
                                //如果此时来的作答成果是压缩包，那么就不显示在图片预览中
                                if (queryStuInfo.taskResult.resultPicList != null)
                                    stuInfo.taskResult.resultPicList = new ObservableCollection<ResultPicList>(
                                        queryStuInfo.taskResult.resultPicList.Where(o => !o.fileType.ToLower().Equals("zip")));
                            }
                            //增加删除未提交数据
                            var unsubmittedGroup = UnSubmitStudentList.FirstOrDefault(o => o.groupId.Equals(group.groupId));
                            // Removes the student from their group's unsubmitted entry, and
                            // removes the whole entry once no students are left in it.
                            if (unsubmittedGroup != null)
                            {
                                var unsubmittedStudent  = unsubmittedGroup.studentList.FirstOrDefault(o => o.studentId.Equals(stuInfo.studentId));
                                if (unsubmittedStudent!=null)
                                {
                                    unsubmittedGroup.studentList.Remove(unsubmittedStudent);
                                    if (unsubmittedGroup.studentList.Count==0)
                                    {
                                        UnSubmitStudentList.Remove(unsubmittedGroup);
                                    }
                                }
                            }
                            //如果状态等于3的时候,将之前的数据全部赋值过去
                            foreach (var tem in AllTaskGroupList)
                            {
                                // Copies status, everCompared, id and name onto the same student
                                // id in every group of AllTaskGroupList; the break stops after the
                                // first match within each group.
                                foreach (var p in tem.studentList.Where(rStu => rStu.studentId.Equals(stuInfo.studentId)))
                                {
                                    p.status = stuInfo.status;
                                    p.everCompared = stuInfo.everCompared;
                                    p.studentId = stuInfo.studentId;
                                    p.studentName = stuInfo.studentName;
                                    break;
                                }
                            }
                            // Skips the removal below, so this student remains in its group.
                            continue;
                        }
                        else if ("2".Equals(stuInfo.status))//增加未提交数据
                        {
                            // Status "2" records the student in UnSubmitStudentList under the
                            // group id. The group entry is created on first use and ids already
                            // listed are skipped; the student is still removed from the group
                            // lists below.
                            var unsubmittedGroup = UnSubmitStudentList.FirstOrDefault(o => o.groupId.Equals(group.groupId));
                            if (unsubmittedGroup != null)
                            {
                                var sameStudentCount = unsubmittedGroup.studentList.Count(j => j.studentId.Equals(stuInfo.studentId));
                                if (sameStudentCount == 0)
                                {
                                    unsubmittedGroup.studentList.Add(new TaskResultModel
                                    {
                                        studentId = stuInfo.studentId
                                        ,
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
                                    studentList = new ObservableCollection<TaskResultModel>(new[]{
                                               new TaskResultModel { studentId = stuInfo.studentId, studentName = stuInfo.studentName } })
                                });
                            }
                        }
                        // 清除TaskGroupList的中的数据
                        if (_group == null)
                        {
                            // Removing from the list being iterated shifts later entries left, so
                            // i is decremented to visit the next one. For example, in [a, b, c]
                            // removing a at i = 0 leaves [b, c], and i comes back to 0 to read b.
                            group.studentList.Remove(stuInfo);
                            i--;
                        }
                        else
                        {
                            // Removing from the local group leaves group.studentList, the list
                            // being iterated, unchanged, so i needs no adjustment.
                            _group.studentList.Remove(stuInfo);
                        }
                    }

                    // A new group joins AllTaskGroupList only if at least one of its students
                    // survived the loop.
                    if (_group == null && group.studentList != null && group.studentList.Count > 0)
                    {
                        AllTaskGroupList.Add(group);
                    }
                }
            }

            // CurrTaskResult takes the newest task data, but its group list is replaced by the
            // merged AllTaskGroupList so that filters and GetSelectedStudents see every
            // accumulated student.
            CurrTaskResult = _resp.taskList[0];
            CurrTaskResult.taskGroupList = AllTaskGroupList;
            // Reapplies the last student filter to rebuild the bound TaskGroupList from the merged
            // groups.
            DispatcherUtils.Invoke(() =>
            {
                    UpdateStudentsToShow(_stuIds);//
            });
        }

        /// <summary>
        /// 更新要显示的学生数据
        /// </summary>
        /// <param name="selStu"></param>
        private void UpdateStudentsToShow(List<string> selStu)
        {
            // Remembered so that UIPresent can reapply the same filter after the next merge.
            _stuIds = selStu;
            TaskGroupList.Clear();
            // Example: filter ["s1"] and group A holding s1 and s2 give TaskGroupList a copy of A
            // that holds only s1; groups without s1 are left out.
            if (selStu != null && selStu.Count > 0)
            {
                foreach (TaskResultGroupInfo group in AllTaskGroupList)
                {
                    var targetList = from o in @group.studentList where selStu.Any(s => s.Equals(o.studentId)) select o;

                    if (targetList.Any())
                    {
                        TaskResultGroupInfo groupInfo = GroupInfoDeepCopy(group);

                        if (_selectedGroupIds.Any(o => o.Equals(groupInfo.groupId)))
                        {
                            groupInfo.IsSelected = true;
                        }

                        foreach (var stu in targetList)
                        {
                            groupInfo.studentList.Add(stu);
                        }

                        if (groupInfo.studentList.Count > 0)
                        {
                            TaskGroupList.Add(groupInfo);
                        }
                    }
                }
            }
            else
            {
                // Empty or null filter: every non-empty group of AllTaskGroupList is copied with
                // all of its students.
                foreach (TaskResultGroupInfo group in from o in AllTaskGroupList where o.studentList != null && o.studentList.Count > 0 select o)
                {//TaskGroupList的小组是队列里的小组
                    TaskResultGroupInfo groupInfo = GroupInfoDeepCopy(group);

                    if (_selectedGroupIds.Any(o => o.Equals(groupInfo.groupId)))
                    {
                        groupInfo.IsSelected = true;
                    }

                    foreach (var stu in group.studentList)
                    {
                        groupInfo.studentList.Add(stu);
                    }

                    TaskGroupList.Add(groupInfo);
                }
            }

            if (TaskGroupList.Count > 0)
            {
                // If no copy carried a restored selection, the first group is selected, so at
                // least one group is selected whenever any are shown. With a single group, its
                // group button is hidden.
                if (TaskGroupList.Count(o => o.IsSelected) == 0)
                {
                    TaskGroupList[0].IsSelected = true;
                }
                //这个是用来控制缩略其他小组什么的,等于1的话需要将这些东西隐藏
                if (TaskGroupList.Count == 1)
                {
                    TaskGroupList[0].GroupButtonVisibility = Visibility.Collapsed;
                }
            }
            // Counts students across the shown groups, so the number follows the filter.
            CurrentStudentsCount = TaskGroupList.SelectMany(g => g.studentList).Count();
            //给组和人进行排序的操作
            for (int j = 0; j < TaskGroupList.Count; j++)
            {
                // Exchange sort by groupId using culture-sensitive string.Compare. Example: g2,
                // g1, g3 at j = 0 swaps g2 and g1, giving g1, g2, g3. The sort runs after the
                // first group was selected, so the selected group may not end up first.
                for (int i = j + 1; i < TaskGroupList.Count; i++)
                {
                    if (string.Compare(TaskGroupList[j].groupId, TaskGroupList[i].groupId) > 0)
                    {
                        var swappedGroup = TaskGroupList[j];
                        TaskGroupList[j] = TaskGroupList[i];
                        TaskGroupList[i] = swappedGroup;
                    }
                }
            }
                // Assigning the collection to itself runs the setter, which raises PropertyChanged
                // for TaskGroupList so bindings re-read it after the in-place swaps.
                TaskGroupList = TaskGroupList;
        }
        /// <summary>
        /// 小组的深度拷贝
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private TaskResultGroupInfo GroupInfoDeepCopy(TaskResultGroupInfo info)
        {
            // Copies only the group's header fields. studentList is a new empty list that the
            // caller fills, and IsSelected and GroupButtonVisibility are not copied, so they keep
            // their defaults.
            var taskResultGroupInfo = new TaskResultGroupInfo();
            taskResultGroupInfo.EditFlag = info.EditFlag;
            taskResultGroupInfo.GroupCanVisible = info.GroupCanVisible;
            taskResultGroupInfo.groupId = info.groupId;
            taskResultGroupInfo.groupName = info.groupName;
            taskResultGroupInfo.groupNo = info.groupNo;
            taskResultGroupInfo.IsLoaded = info.IsLoaded;
            taskResultGroupInfo.studentList = new List<Ex.TaskResultStuInfo>();
            return taskResultGroupInfo;
        }

        /// <summary>
        /// UI呈现
        /// </summary>
        private void UIPresent(ObservableCollection<TaskResultGroupInfo> taskGroupList, ObservableCollection<TaskResultGroupInfo> queryTaskGroupList)
        {
            if (taskGroupList != null && queryTaskGroupList != null)
            {
                foreach (TaskResultGroupInfo taskResultGroupInfo in taskGroupList)//第一次打开的数据
                {
                    TaskResultGroupInfo queryTaskGroup = queryTaskGroupList.FirstOrDefault(p => p.groupId == taskResultGroupInfo.groupId);
                    if (queryTaskGroup != null && taskResultGroupInfo.studentList != null && queryTaskGroup.studentList != null)
                    {
                        foreach (TaskResultStuInfo queryStuInfo in queryTaskGroup.studentList)
                        {
                            TaskResultStuInfo stuInfo = taskResultGroupInfo.studentList.FirstOrDefault(p => p.studentId == queryStuInfo.studentId);

                            if (stuInfo != null)
                            {
                                //更新状态和答案
                                stuInfo.status = queryStuInfo.status;
                                if (queryStuInfo.taskResult != null)
                                {
                                    stuInfo.taskResult = queryStuInfo.taskResult;
                                }
                                //每次增量刷新的情况下,都创造一次状态
                                DispatcherUtils.Invoke(() =>
                                {
                                    if (controlCreater != null) stuInfo.ResultSnapShot = controlCreater.CreaterSnapShot(stuInfo, false);
                                });
                            }
                            else
                            {
                                String message = string.Format("增量学生数据(Id:{0},Name:{1})在本地缓存中找不到", queryStuInfo.studentId, queryStuInfo.studentName);
                                Log.Write(Log.LogType.Error, message, "微课程成果增量刷新UI呈现", "UIPresent");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 对已选择学生数据进行过滤并排序
        /// </summary>
        internal void TaskResultStuInfoFilter()
        {
            InnerTaskResultStuInfoFilter();
        }
        /// <summary>
        /// 对TaskResultStuInfo进行排序
        /// </summary>
        private void InnerTaskResultStuInfoFilter()
        {
            InnerTaskResultStuInfoFilter(CurrTaskResult);
        }
        /// <summary>
        /// 对TaskResultStuInfo进行排序
        /// </summary>
        private void InnerTaskResultStuInfoFilter(ResultTask taskResult)
        {
            if (taskResult != null)
            {
                // Builds studentListView for each group of the given task and sets the group's
                // visibility from it.
                foreach (TaskResultGroupInfo group in taskResult.taskGroupList)
                {
                        // Students are sorted with the latest topTime first, then by name. A
                        // student without a taskResult is placed last.
                        group.studentListView = group.studentList.OrderByDescending(p => p.taskResult == null ? null : (object)p.taskResult.topTime).ThenBy(p => p.studentName).ToList();
                    // A group is visible when it has students, and its button is visible only when
                    // the task has more than one group and this group has students.
                    group.GroupCanVisible = group.studentListView.Count > 0;
                    if (taskResult.taskGroupList.Count > 1 && group.GroupCanVisible)
                    {
                        group.GroupButtonVisibility = Visibility.Visible;
                    }
                    else
                    {
                        group.GroupButtonVisibility = Visibility.Collapsed;
                    }
                }
            }
        }
        #endregion
        public void ShowTimer()
        {
            // Nothing is shown when there is no task or its active time has no limit; otherwise
            // EndTime is ActiveEndTime formatted with the localized format string.
            if (_teachTaskInfo == null || _teachTaskInfo.IsActiveTimeNoLimit)
            {
                return;
            }

            if (!_teachTaskInfo.IsActiveTimeNoLimit)
            {
                EndTime = _teachTaskInfo.ActiveEndTime.ToString(LanguageFactory.GetStringByKey("MicroCourse_EntTimeFormat"));
            }
        }
        public void InitTimer()
        {
            // Interval of 3000 ms. The null guard means repeated calls keep one timer with one
            // handler attached.
            if (RefreshTimer == null)
            {
                RefreshTimer = new System.Timers.Timer(3000);
                RefreshTimer.Elapsed += AutoRefresh;
            }
        }

        public void LoadData(List<string> stuIds =null)
        {
            // The whole load counts as refreshing, so a timer tick arriving meanwhile returns at
            // once; the finally block clears the flag even on the early return or an exception.
            _isRefreshing = true;
            try
            {
            // Clearing _resp makes the request a full one instead of an incremental one, and
            // clearing both lists makes the merge start from nothing.
            _resp = null;
            // Clear the TaskResult first.
            TaskGroupList.Clear();
            AllTaskGroupList.Clear();
            _resp = GetMicroCurriculumList();
            if (_resp != null)
            {
                UIPresent(true);
            }
            else
            {
                // After a failed fetch the lists stay empty and isExistencePaper is left as it
                // was.
                return;
            }
            // isExistencePaper becomes true when any resource has either of two subContentType
            // values; this method never sets it back to false.
            foreach (var resource in CurrTaskResult.resourceList)
            {
                if (resource.subContentType == "60004" || resource.subContentType == "110001")
                {
                    isExistencePaper = true;
                }
            }
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        public void UpdateStudents(List<string> selStu)
        {
            // Captures the selection the same way UIPresent does, so changing the filter keeps the
            // selected groups.
            _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
            UpdateStudentsToShow(selStu);
        }
        #region 与公共方法对接

        public void SetEndStatus()
        {
            // Changes only the status of the response held now; the next AutoRefresh tick replaces
            // _resp, and the status then comes from the new response.
            if (_resp!=null)
            {
                _resp.status = "2";
            }
        }
        /// <summary>
        /// 获取当前微课的状态是继续还是暂停
        /// </summary>
        /// <returns></returns>
        public string GetEndStatus()
        {
            // Returns an empty string when nothing has been loaded.
            if (_resp != null)
            {
                return _resp.status;
            }
            return "";
        }
        /// <summary>
        /// 获取学生列表(自动刷新下获取学生完整名单)
        /// </summary>
        /// <returns></returns>
        public List<GroupStudent> GetAllStudent()
        {
            // Built from TaskGroupList, so while a filter is active only the shown students are
            // included.
            List<GroupStudent> ret = new List<GroupStudent>();
            if (TaskGroupList == null) return ret;
            foreach (TaskResultGroupInfo groupInfo in TaskGroupList)
            {
                if (groupInfo.studentList != null)
                {
                    foreach (TaskResultStuInfo stu in groupInfo.studentList)
                    {
                        GroupStudent student = new GroupStudent() { studentId = stu.studentId, studentName = stu.studentName, status = stu.status };
                        ret.Add(student);
                    }
                }
            }
            return ret;
        }

        public string GetPublishId()
        {
            // Delegates to TeachChildTaskInfo's static GetPublisthId with this child task and
            // class id, not to the private GetPublisthId above.
            return TeachChildTaskInfo.GetPublisthId(_teachChildTaskInfo, _classId);
        }
        #endregion
    }
}
