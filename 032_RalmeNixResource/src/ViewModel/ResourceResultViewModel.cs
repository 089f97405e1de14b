//-----------------------------------------------------------------------------------------
// FileName：ResourceResultViewModel.cs
// Create Time:2015/5/9
// Description:资源ViewModel
//-----------------------------------------------------------------------------------------
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachLayer;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Resource.Service;
using RalmeNix.Resource.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using MelroRex.LaunchUtils;

namespace RalmeNix.Resource.ViewModel
{
    /// <summary>
    /// 资源ViewModel
    /// </summary>
    public class ResourceResultViewModel : ViewModelBase, IResourceViewModel
    {
        #region Fields

        private bool isShowResult;
        private UserControl _taskRequireView;
        private TeachTaskInfo _teachTaskInfo;
        private TeachChildTaskInfo _teachChildTask;
        private Visibility _endTimeVisibility;
        private string _endTimeTip;
        private Visibility _isCanRatioVisibility = Visibility.Collapsed;
        private bool _isCanPublishNewTask;

        public bool _isOperatorVisiable;
        private Visibility notVisible;
        /// <summary>
        /// Starts as an empty response object, so code that reads ContentPutAnswerResp before the
        /// first query returns gets a non-null response reference.
        /// </summary>
        private GetContentTaskAnswerResp _contentPutAnswerResp = new GetContentTaskAnswerResp();
        private bool _isGroupPush;
        private bool _isRepeatSubmitCheck;
        private ObservableCollection<GroupInfo> _contentPutGroupList;
        private int _currentStudentsCount;
        /// <summary>
        /// Set to true when SearchStudentAnswer sends a query and cleared in
        /// SearchStudentAnswerCallBack. It is volatile because AutoRefresh reads it on the
        /// System.Timers.Timer thread-pool thread, while commands and the UI thread also read and
        /// write it. It is the only guard that stops overlapping queries.
        /// </summary>
        public volatile bool _isRefreshing;
        private Visibility _enabledVisible;
        private Visibility _resubmitBtnVisible;
        /// <summary>
        /// Backing field for SelCount. Every writer recounts the IsChoice flags across all groups
        /// rather than adding or subtracting one.
        /// </summary>
        private int _selCount;
        /// <summary>
        /// 自动刷新开启
        /// </summary>
        public bool AutoRefreshEnable = true;

        /// <summary>
        /// 自动刷新定时器
        /// </summary>
        public Timer RefreshTimer;
        #endregion
        #region Properties

        /// <summary>
        /// 角色切换改变按钮状态
        /// true：教师端 false：对话者角色
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string ClassId { get; set; }

        /// <summary>
        /// 任务是否已结束
        /// </summary>
        private bool IsEnd { get; set; }

        /// <summary>
        /// 该资源关联任务的教学任务集合(赋值后,该资源按照此集合中的数据进行数据接口请求,资源内部的数据改变也将被过滤不显示)
        /// </summary>
        public List<string> filterStudentIds { get; set; }

        /// <summary>
        /// TeachTaskInfo不为空时剩余时间显示方式
        /// </summary>
        public Visibility EndTimeVisibility
        {
            get { return _endTimeVisibility; }
            set
            {
                _endTimeVisibility = value;
                // Bindings are notified by the literal property name. Renaming a property without
                // renaming its string here leaves bound controls stale, and the same holds for
                // every setter below.
                RaisePropertyChanged("EndTimeVisibility");
            }
        }

        /// <summary>
        /// TeachTaskInfo不为空时剩余时间提示字符串
        /// </summary>
        public string EndTimeTip
        {
            get { return _endTimeTip; }
            set
            {
                _endTimeTip = value;
                RaisePropertyChanged("EndTimeTip");
            }
        }

        /// <summary>
        /// 显示结果
        /// </summary>
        public bool IsShowResult
        {
            get { return isShowResult; }
            set
            {
                isShowResult = value;
                RaisePropertyChanged("IsShowResult");
            }
        }

        /// <summary>
        /// 任务要求视图
        /// </summary>
        public UserControl TaskRequireView
        {
            get { return _taskRequireView; }
            set
            {
                _taskRequireView = value;
                RaisePropertyChanged("TaskRequireView");
            }
        }

        /// <summary>
        /// 是否可以发布新任务
        /// </summary>
        public bool IsCanPublishNewTask
        {
            get { return _isCanPublishNewTask; }
            set
            {
                _isCanPublishNewTask = value;
                RaisePropertyChanged("IsCanPublishNewTask");
            }
        }

        /// <summary>
        /// 是否有任务操作
        /// </summary>
        public bool IsOperatorVisiable
        {
            get { return _isOperatorVisiable; }
            set
            {
                _isOperatorVisiable = value;
                RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        /// <summary>
        /// 浏览任务不显示的按钮
        /// </summary>
        public Visibility NotVisible
        {
            get { return notVisible; }
            set
            {
                notVisible = value;
                RaisePropertyChanged("NotVisible");
            }
        }

        public Visibility IsCanRatioVisibility
        {
            get { return _isCanRatioVisibility; }
            set
            {
                _isCanRatioVisibility = value;
                RaisePropertyChanged("IsCanRatioVisibility");
            }
        }

        /// <summary>
        /// 是否分组推送
        /// </summary>
        public bool IsGroupPush
        {
            get { return _isGroupPush; }
            set
            {
                _isGroupPush = value;
                RaisePropertyChanged("IsGroupPush");
            }
        }

        #region 作答结果部分

        /// <summary>
        /// 学生作答结果(重提按钮)
        /// </summary>
        public bool IsRepeatSubmitCheck
        {
            get { return _isRepeatSubmitCheck; }
            set
            {
                _isRepeatSubmitCheck = value;
                RaisePropertyChanged("IsRepeatSubmitCheck");
            }
        }

        /// <summary>
        /// 分组中有学生完成作答
        /// </summary>
        public ObservableCollection<GroupInfo> ContentPutGroupList
        {
            // Created lazily, so reading ContentPutGroupList never yields null. Only the setter
            // raises a change notification; the lazy creation does not.
            get { return _contentPutGroupList ?? (_contentPutGroupList = new ObservableCollection<GroupInfo>()); }
            set
            {
                _contentPutGroupList = value;
                RaisePropertyChanged("ContentPutGroupList");
            }
        }

        /// <summary>
        /// 当前推送对象人数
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
        /// Builds the input for the student selector from the raw server response, not from the
        /// filtered display list. A group is included only if at least one of its students has an
        /// answer whose submitStatus is "1". A student is pre-selected when the same studentId is
        /// already shown in that group of ContentPutGroupList. Example: group A has two submitted
        /// students and group B has none. The result then holds only A, IsGroup is false, and
        /// StudentInfos holds A's two students.
        /// </summary>
        public TeachTaskClassInfo GetGroupInfoForSelector()
        {
            var selInfo = new TeachTaskClassInfo
                          {
                              ClassId = ClassId,
                              GroupInfos = new ObservableCollection<TeachTaskGroupInfo>()
                          };
            foreach (var groupInfo in ContentPutAnswerResp.groupList)
            {
                // The "submitted" test is the same one InnerResultStuInfoFilter uses: a non-null
                // answer list with at least one status "1".
                if (groupInfo.student4GroupList.Any(
                    s => s.contentAnswerList != null && s.contentAnswerList.Any(a => "1".Equals(a.submitStatus))))
                {
                    var group = new TeachTaskGroupInfo
                                {
                                    GroupId = groupInfo.groupId,
                                    GroupName = groupInfo.groupName,
                                    StudentInfos = new ObservableCollection<TeachTaskStudentInfo>()
                                };
                    // Null when this group is not currently displayed. Its students are then added
                    // unselected.
                    GroupInfo taskGroupInfo = ContentPutGroupList.FirstOrDefault(g => g.groupId.Equals(groupInfo.groupId));
                    foreach (
                        var stu in
                            groupInfo.student4GroupList.Where(
                                stu => stu.contentAnswerList != null && stu.contentAnswerList.Any(a => "1".Equals(a.submitStatus)))
                        )
                    {
                        var student = new TeachTaskStudentInfo
                                      {
                                          StudentId = stu.studentId,
                                          StudentName = stu.studentName
                                      };
                        if (taskGroupInfo != null)
                        {
                            student.IsSelected = taskGroupInfo.student4GroupList.Any(o => o.studentId.Equals(stu.studentId));
                        }
                        group.StudentInfos.Add(student);
                    }
                    selInfo.GroupInfos.Add(group);
                }
            }
            // No group qualified. The user sees the no-answered-students popup, and the caller
            // receives null and must check for it.
            if (selInfo.GroupInfos.Count == 0)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_NoAnsweredStudents, true);
                return null;
            }
            // With a single group the selector is given a flat list. StudentInfos is assigned the
            // same collection instance that the group holds, not a copy.
            selInfo.IsGroup = selInfo.GroupInfos.Count > 1;
            if (!selInfo.IsGroup)
            {
                selInfo.StudentInfos = selInfo.GroupInfos[0].StudentInfos;
            }
            return selInfo;
        }

        /// <summary>
        /// 推送资源详情学生作答情况
        /// </summary>
        public GetContentTaskAnswerResp ContentPutAnswerResp
        {
            get { return _contentPutAnswerResp; }
            set
            {
                _contentPutAnswerResp = value;
                // The whole response is replaced on every successful query. Code holding the old
                // groupList keeps the old objects.
                RaisePropertyChanged("ContentPutAnswerResp");
            }
        }

        /// <summary>
        /// 作答已结束
        /// </summary>
        public Visibility EnabledVisible
        {
            get { return _enabledVisible; }
            set
            {
                _enabledVisible = value;
                RaisePropertyChanged("EnabledVisible");
            }
        }

        /// <summary>
        /// 重做作答按钮展示
        /// </summary>
        public Visibility ResubmitBtnVisible
        {
            get { return _resubmitBtnVisible; }
            set
            {
                _resubmitBtnVisible = value;
                RaisePropertyChanged("ResubmitBtnVisible");
            }
        }

        /// <summary>
        /// 学生选择个数
        /// </summary>
        public int SelCount
        {
            get { return _selCount; }
            set
            {
                _selCount = value;
                RaisePropertyChanged("SelCount");
            }
        }

        /// <summary>
        /// 设置是否可重提
        /// </summary>
        private ICommand _setCanResubmitCommand;
        public ICommand SetCanResubmitCommand
        {
            get
            {
                // RelayCommand<string> forwards the command parameter to ModifyTaskAuthority.
                return _setCanResubmitCommand ?? (_setCanResubmitCommand = new RelayCommand<string>(ModifyTaskAuthority));
            }
        }
        /// <summary>
        /// 设置是否可重提：4.66版本改为直接调整作为设置(设置命令)
        /// </summary>
        /// <param name="isAllow">0:不能,1:能</param>
        private void ModifyTaskAuthority(string isAllow)
        {
            if (_teachChildTask == null)
            {
                return;
            }
            // The incoming parameter is overwritten. The value sent is taken from the bound
            // IsRepeatSubmitCheck state: checked sends "1", unchecked sends "0".
            isAllow = IsRepeatSubmitCheck ? "1" : "0";
            // Blocking call with request type "1" (the resubmit setting). It returns only whether
            // the service reported success.
            var rlt = SetSubTaskProperty(true, isAllow);
            if (rlt)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess, true);
                // On success the answers are queried again. Through canResubmit, the checkbox then
                // reflects the value stored on the server.
                SearchStudentAnswer();
            }
            else
            {
                string operFail = LanguageFactory.LanguageKeys.GlobalLanguage_OperationFail;
                // The AIBB environment shows the error in a popup window. Every other environment
                // uses a message box.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.AIBB)
                {
                    MsgBoxService.ShowMsg(operFail, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.PopupWindow);
                }
                else
                {
                    MsgBoxService.ShowMsg(operFail, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.MsgBox);
                }
            }
        }
        /// <summary>
        /// 结束任务
        /// </summary>
        private ICommand _endActionCommand;
        public ICommand EndActionCommand
        {
            get
            {
                return _endActionCommand ?? (_endActionCommand = new RelayCommand(EndActionCommandExcute));
            }
        }
        /// <summary>
        /// Ends the task for this class after a Yes/No confirmation. A No answer returns before any
        /// request is sent. On success the task is marked ended locally, the publish status for
        /// ClassId becomes "4", and colleagues get MSG_TASKENDED with the child task. Because
        /// polling continues only while that status is "3", ending the task also stops the
        /// auto-refresh cycle.
        /// </summary>
        private void EndActionCommandExcute()
        {
            // "4" is the same value SetChildTaskInfo treats as finished when it hides the answer
            // controls.
            const string finishState = "4";
            var showModes = ContextService.AddInDataCtx.Environment == ResourceEnvironment.AIBB ? ShowModes.PopupWindow : ShowModes.MsgBox;
            var result =
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ConfirmEnd,
                                      MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showModes);
            if (result == MsgResult.No)
            {
                return;
            }
            //在线模式下,先调用任务接口
            var rlt = SetSubTaskProperty(false, "0");
            if (rlt)
            {
                IsEnd = true;
                EnabledVisible = Visibility.Collapsed;
                // Only the publish entry for the current ClassId is changed. Entries for other
                // classes keep their status.
                var pubClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(p => p.ClassId == ClassId);
                if (pubClass != null)
                {
                    _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(p => p.ClassId == ClassId).PublishStatus = finishState;
                }
                // Sent after the local status change, so receivers of the child task already see
                // status "4".
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                    NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ResourceIsEnd, true);
            }
            else
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Resource_SetTaskException,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showModes);
            }
        }
        /// <summary>
        /// 关闭资源
        /// </summary>
        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommandExecute));
            }
        }
        /// <summary>
        /// Closes the first owner that exists, in priority order: the teaching task, then the
        /// directly loaded resource, then the own window.
        /// </summary>
        private void CloseCommandExecute()
        {
            if (_teachTaskInfo != null)
            {
                //教学任务
                _teachTaskInfo.Close();
            }
            else if (ResourceInfo != null)
            {
                //直接加载的资源
                ResourceInfo.Close();
            }
            else
            {
                //一个单窗口
                OwnWindowService.GetOwnWindow().Close();
            }
        }
        /// <summary>
        /// 选择学生展示状态
        /// </summary>
        private ICommand _selStuStatusCommand;
        public ICommand SelStuStatusCommand
        {
            get
            {
                // The student parameter only gates the update. The count is rebuilt from the
                // IsChoice flags already on the response's students. Example: two chosen in one
                // group and one in another gives a SelCount of 3.
                return _selStuStatusCommand ?? (_selStuStatusCommand = new RelayCommand<StudentAnswerInfo>((selStudent) =>
                {
                    if (selStudent == null) return;
                    SelCount = ContentPutAnswerResp.groupList.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
                }));
            }
        }
        /// <summary>
        /// 取消已选择
        /// </summary>
        private ICommand _cancelChoiceCommand;
        public ICommand CancelChoiceCommand
        {
            get
            {
                // Same recount as SelStuStatusCommand. The count comes from the flags, so it is
                // correct whichever way the flag was toggled.
                return _cancelChoiceCommand ?? (_cancelChoiceCommand = new RelayCommand<StudentAnswerInfo>((student) =>
                {
                    if (student == null) return;
                    SelCount = ContentPutAnswerResp.groupList.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
                }));
            }
        }
        /// <summary>
        /// 展结对比
        /// </summary>
        private ICommand _showExplainLib;
        public ICommand ShowExplainLib
        {
            get
            {
                return _showExplainLib ?? (_showExplainLib = new RelayCommand(ShowExplainLibExcute));
            }
        }
        /// <summary>
        /// Opens the answer-comparison view for the selected students. It needs the class's publish
        /// entries and at least two chosen students. It registers UpdateSelectedStudents for
        /// MSG_PLChoiceStuCallBack so that the comparison view can send back a changed selection.
        /// The request carries this class's publish id, the converted group list and the content
        /// id.
        /// </summary>
        private void ShowExplainLibExcute()
        {
            if (_teachChildTask.TeachTaskPublishClasses == null) return;
            // Example: with one student chosen, SelCount is 1. The prompt is shown and nothing is
            // opened.
            if (SelCount < 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_Least2Students, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.MsgBox);
                return;
            }
            IMessangerService msg = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering first leaves exactly one handler for this instance, however many times
            // the command runs. Without it, each click would add another callback.
            msg.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            msg.GetMessanger().Register<object>(PushMsg.MSG_PLChoiceStuCallBack, UpdateSelectedStudents, this);
            var pubClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == ClassId);
            var param = new ResultRatioParametersModel
            {
                PutID = pubClass.PublishId,
                TaskType = "3", //资源
                TaskInfo = _teachChildTask,
                GroupList = ContentPutAnswerResp.groupList.ObjectConverter(),
                ResourceId = _teachChildTask.ContentId,
                ControlTitle = LanguageFactory.LanguageKeys.GlobalLanguage_StudentsAnswerContrast + _teachChildTask.Title 
            };
            AddinService.Model.ResourcePlayer.ResourceMetaType metaType = new AddinService.Model.ResourcePlayer.ResourceMetaType()
            {
                TypeHot = AddinService.Enum.Resource.HotType.WORKRATIO,//作业比较
                ShowType = AddinService.Enum.Resource.ResourceShowType.Other,
                UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.AIBB//需求字段
            };
            // When the teach-center service is not available, nothing is opened. The callback
            // registration made above stays in place.
            AddinService.Interface.TeachCenter.ITeachCenterService teachCenter = CoreFactory.GetInstance().
                GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>();
            if (teachCenter != null)
            {   
                teachCenter.LoadMedia(metaType, param);
            }
        }
        /// <summary>
        /// 查看未交作答学生
        /// </summary>
        private ICommand _showUnSubmitCommand;
        public ICommand ShowUnSubmitCommand
        {
            get
            {
                return _showUnSubmitCommand ?? (_showUnSubmitCommand = new RelayCommand(ShowUnSubmitCommandExec));
            }
        }
        /// <summary>
        /// 查看当前未交作答人员集合
        /// </summary>
        private void ShowUnSubmitCommandExec()
        {
            // Lists the students who have not answered, grouped. A student counts as unsubmitted
            // when the answer list is null or every entry has status "0". All() is true for an
            // empty list, so an empty answer list also counts. A student whose statuses include
            // neither "1" nor only "0" appears in neither this list nor the submitted list. Groups
            // with no unsubmitted student are left out.
            var groups = new ObservableCollection<RatioGroupInfo>();
            foreach (var childGroup in ContentPutAnswerResp.groupList)
            {
                var hasUnsubmitted = childGroup.student4GroupList.Any(s => s.contentAnswerList == null || s.contentAnswerList.All(a => "0".Equals(a.submitStatus)));
                if (hasUnsubmitted)
                {
                    var newGroup = new RatioGroupInfo { groupId = childGroup.groupId, groupName = childGroup.groupName, studentList = new ObservableCollection<TaskResultModel>() };
                    foreach (var stu in childGroup.student4GroupList.Where(stu => stu.contentAnswerList == null || stu.contentAnswerList.All(a => "0".Equals(a.submitStatus))).Select(stu => new TaskResultModel { studentId = stu.studentId, studentName = stu.studentName }))
                    {
                        newGroup.studentList.Add(stu);
                    }
                    groups.Add(newGroup);
                }
            }
            var dataCtx = new UnsubmitStudentList { DataContext = groups };
            // PrepareCenter shows the list in a popup over the own window. Other environments load
            // it into the teach center under the "out answer students" title.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), dataCtx, new Thickness(), LanguageFactory.LanguageKeys.GlobalLanguage_OutAnswerStudents,
                                ModelStatus.WindowModel, true, false, false);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().
                    LoadMedia(dataCtx, null, ResourceJoint.None, LanguageFactory.LanguageKeys.GlobalLanguage_OutAnswerStudents);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// 初始化任务要求视图
        /// </summary>
        private void InitTaskRequireView()
        {
            // Requires both the task and the child task. Any missing service or view leaves
            // TaskRequireView as it was, with no message.
            if (_teachTaskInfo == null || _teachChildTask == null)
            {
                return;
            }
            ITeachTaskPlayerServiceFactory factory = CoreFactory.GetInstance()
                .GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();
            if (factory == null)
            {
                return;
            }
            var viewService = factory.GetTeachTaskViewService();
            if (viewService == null)
            {
                return;
            }
            // Asks for the PREVIEW variant of the view for the child task's type and the task's
            // usage environment.
            var childView = viewService.GetChildView(_teachChildTask.TeachTaskType,
                                                           TeachTaskShowType.PREVIEW,
                                                           _teachTaskInfo.TeachTaskUsageEnvironment);
            if (childView == null)
            {
                return;
            }
            // The view is fully configured before it is published through TaskRequireView. The
            // setter of TaskRequireView raises the notification that puts the view on screen.
            childView.SetIsAnswerView(true);
            childView.SetClassId(ClassId);
            childView.SetTeachTaskInfo(_teachTaskInfo);
            childView.SetChildTaskInfo(_teachChildTask);
            // The as-cast yields null if the view is not a UserControl. In that case
            // TaskRequireView becomes null.
            TaskRequireView = childView as UserControl;
        }

        #region Timer
        /// <summary>
        /// 添加定时器
        /// </summary>
        public void InitTimer()
        {
            // The timer is created and its handler attached only once. Later calls just restart
            // it. The interval is 3000 ms.
            if (RefreshTimer == null)
            {
                RefreshTimer = new Timer(3000);
                RefreshTimer.Elapsed += AutoRefresh;
            }
            RefreshTimer.Start();
        }
        /// <summary>
        /// 回收Timer
        /// </summary>
        public void DisposeTimer()
        {
            // Stopping and dropping the reference means the next InitTimer builds a fresh timer
            // with a fresh handler.
            if (RefreshTimer != null)
            {
                RefreshTimer.Stop();
                RefreshTimer = null;
            }
        }
        /// <summary>
        /// 资源显示自动刷新过程
        /// </summary>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {
            // Each tick stops the timer first, so AutoReset does not fire again while a query is
            // running. SearchStudentAnswerCallBack restarts it. The 3-second gap is therefore
            // measured from the end of one query to the next tick.
            RefreshTimer.Stop();
            // If a query is already in flight, the timer stays stopped here, and that query's
            // callback restarts it. If the child task is missing or auto-refresh is off, polling
            // stops until InitTimer is called again.
            if (!_isRefreshing && this._teachChildTask != null && AutoRefreshEnable)//还存在一次任务查询调用的情况直接过滤，若任务被关闭直接停止定时
            {
                // Queries only while this class's publish status is "3". Any other status leaves
                // the timer stopped, which ends polling.
                if ("3".Equals(this._teachChildTask.TeachTaskPublishClasses.First(
                    o => o.ClassId.Equals(ClassId)).PublishStatus))
                {
                    SearchStudentAnswer();
                }
            }
        }
        #endregion
        #region Method
        public void SearchStudentAnswer(List<string> studentIdList = null)
        {
            // A null argument keeps the current filter; an empty list clears it. For example,
            // passing [] sets filterStudentIds to null and shows all submitted students.
            if (studentIdList != null)
            {
                filterStudentIds = studentIdList.Count == 0 ? null : studentIdList;
            }
            // The filter is updated before this early return. A call made while a query is running
            // still changes filterStudentIds, and InnerResultStuInfoFilter applies it when the
            // pending response arrives.
            if (_isRefreshing)
            {
                return;
            }
            if (this._teachChildTask == null)
            {
                return;
            }
            // Set before the request goes out, so timer ticks and commands that arrive meanwhile
            // return early instead of sending duplicate queries.
            this._isRefreshing = true;
            GetContentTaskAnswerReq req = new GetContentTaskAnswerReq
            {
                subCourseTaskId = this._teachChildTask.TaskId,
                classId = ClassId
            };
            // Asynchronous. The result arrives in SearchStudentAnswerCallBack, which also clears
            // the refreshing flag and restarts polling.
            BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<GetContentTaskAnswerReq, GetContentTaskAnswerResp>()
                .GetJsonData(req, SearchStudentAnswerCallBack, true);
        }
        /// <summary>
        /// 获取推送资源作答结果回调函数
        /// </summary>
        private void SearchStudentAnswerCallBack(bool result, GetContentTaskAnswerResp objResp, Exception arg3)
        {
            // On success it updates the resubmit flag, normalises an empty group list, and then,
            // on the UI thread, carries over choices, replaces the response and rebuilds the
            // display list. On failure it logs and empties the current group list. In every case
            // the finally block clears the refreshing flag and resumes polling if the class is
            // still in status "3".
            try
            {
                if (result && objResp != null)
                {
                    if (objResp.canResubmit != null)
                    {
                        // "1" sets the checkbox and any other non-null value clears it. A null
                        // canResubmit leaves the checkbox as it was.
                        DispatcherInvoke(new Action(() => { IsRepeatSubmitCheck = objResp.canResubmit == "1"; }));
                    }
                    // Normalised to an empty collection so the later LINQ over groupList in this
                    // class always has a collection to enumerate.
                    if (objResp.groupList == null || objResp.groupList.Count == 0)
                    {
                        objResp.groupList = new ObservableCollection<GroupInfo>();
                    }
                    //执行信息接口更新...
                    DispatcherInvoke(new Action(() =>
                    {
                        //此处为修改任务时配置信息,资源获取回来的作答情况时,还至少应重新设置选中标志.防止被覆盖
                        SetStudentChoicesStatus(objResp.groupList);
                        // This assignment must follow SetStudentChoicesStatus. That method reads
                        // the choices from the old ContentPutAnswerResp and copies them onto
                        // objResp. Swapping the order would copy the new response onto itself and
                        // lose the user's selection on every refresh.
                        ContentPutAnswerResp = objResp;
                        // Rebuilds ContentPutGroupList from the newly assigned response, so it
                        // must come after the assignment.
                        InnerResultStuInfoFilter();
                        _isRefreshing = false;
                    }));
                }
                else
                {
                    // Logs the service exception's message under the GetContentPutAnswer label.
                    Log.Write(Log.LogType.Exception, arg3.Message, "GetContentPutAnswer接口异常");
                    // The existing response object is kept and only its groupList is emptied. The
                    // displayed ContentPutGroupList is not rebuilt here.
                    DispatcherInvoke(new Action(() => { ContentPutAnswerResp.groupList = new ObservableCollection<GroupInfo>(); }));
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex.StackTrace, ex.Message);
            }
            finally
            {
                // Cleared here for every outcome, including exceptions, so a failed query does not
                // block later polls.
                _isRefreshing = false;
                //判断为正常时才需要继续轮询
                if (this._teachChildTask != null && "3".Equals(this._teachChildTask.TeachTaskPublishClasses.First(
                    o => o.ClassId.Equals(ClassId)).PublishStatus))
                {

                    // Polling resumes only while the class is still in status "3". After
                    // EndActionCommandExcute sets "4", the timer is not restarted.
                    RefreshTimer.Start();
                }
            }
        }
        //此处作答数据应注意分组后的问题 
        private void InnerResultStuInfoFilter()
        {
            // Builds the groups the view shows. Only students with at least one answer of status
            // "1" are kept. Groups left with no such students are dropped. Each kept group keeps
            // the IsSelected state it had in the previous display list, matched by groupId.
            ObservableCollection<GroupInfo> tmpList = new ObservableCollection<GroupInfo>();
            foreach (var groupInfo in ContentPutAnswerResp.groupList)
            {
                List<StudentAnswerInfo> studentList;
                // The id filter is applied only when a filter is set and groups are already
                // displayed. On the first load, when ContentPutGroupList is still empty, every
                // submitted student is shown even if filterStudentIds is set. Example: with filter
                // [s1] and s1, s2 both submitted, the first load shows both and later refreshes
                // show only s1.
                if (filterStudentIds != null && ContentPutGroupList.Count > 0)
                {
                    studentList = groupInfo.student4GroupList.Where(s =>
                        s.contentAnswerList != null && 
                        s.contentAnswerList.Any(a => "1".Equals(a.submitStatus)) && 
                        filterStudentIds.Any(o => o.Equals(s.studentId))).ToList();
                }
                else
                {
                    studentList = groupInfo.student4GroupList.Where(s => 
                        s.contentAnswerList != null && 
                        s.contentAnswerList.Any(a => "1".Equals(a.submitStatus))).ToList();
                }
                if (studentList.Count == 0)
                {
                    continue;
                }
                GroupInfo infos = new GroupInfo
                {
                    groupId = groupInfo.groupId,
                    groupName = groupInfo.groupName,
                    IsSelected = groupInfo.IsSelected,
                    student4GroupList = studentList,
                    GroupCanVisible = true
                };
                if (ContentPutGroupList != null)
                {
                    // Looked up by groupId in the list from the previous refresh. This keeps the
                    // user's group selection across the 3-second polls instead of resetting it to
                    // the server's value.
                    var previousGroup = ContentPutGroupList.FirstOrDefault(o => o.groupId.Equals(groupInfo.groupId));
                    if (previousGroup != null)
                    {
                        infos.IsSelected = previousGroup.IsSelected;
                    }
                }
                tmpList.Add(infos);
            }
            IsGroupPush = false;
            if (tmpList.Count > 0)
            {
                if (tmpList.Count > 1)
                {
                    //多组任务才需要分组
                    IsGroupPush = true;
                }
                //保证至少有一个选中
                if (tmpList.Count(g => g.IsSelected) == 0)
                {
                    tmpList[0].IsSelected = true;
                }
            }
            // The whole collection is replaced, which raises ContentPutGroupList's change
            // notification once per refresh.
            ContentPutGroupList = tmpList;

            //计算可答题人数
            CurrentStudentsCount = ContentPutGroupList.SelectMany(g => g.student4GroupList).Count();
        }
        /// <summary>
        /// 设置任务选中情况.避免在自动刷新时被覆盖掉.(这里也保证了在线重连后保存下的选中情况能被加载)
        /// </summary>
        private void SetStudentChoicesStatus(ObservableCollection<GroupInfo> infos)
        {
            // Carries the user's choices from the current response into the new one, given as
            // infos. It matches groups by groupId and students by studentId. It only sets IsChoice
            // to true and never clears a flag, so a flag already true in the new data stays true.
            // When the current response has no groups, such as on the first load, it returns
            // without recomputing SelCount.
            if (ContentPutAnswerResp.groupList == null || ContentPutAnswerResp.groupList.Count == 0)
            {
                return;
            }
            foreach (var group in ContentPutAnswerResp.groupList)
            {
                var gr = infos.FirstOrDefault(g => g.groupId.Equals(group.groupId));
                if (gr == null)
                {
                    continue;
                }
                //以针对性学生数据的选中为主.重建个数
                foreach (var student in group.student4GroupList.Where(o => o.IsChoice))
                {
                    // A chosen student missing from the new response is dropped silently.
                    var stu = gr.student4GroupList.FirstOrDefault(o => o.studentId.Equals(student.studentId));
                    if (stu != null)
                    {
                        //报存选中状态
                        stu.IsChoice = true;
                    }
                }
            }
            //计算选择个数
            SelCount = infos.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
        }
        public List<ResourceInfo> GetStudentAnswerList()
        {
            // Built from the displayed, filtered groups, not from the raw response.
            return ViewModelHelp.GetStudentAnswerList(ContentPutGroupList,
                                                      _teachChildTask.Title + "" + _teachChildTask);
        }
        /// <summary>
        /// 显示学生作答详情
        /// </summary>
        /// <param name="stuInfo">选中的学生</param>
        public void ShowDetailView(StudentAnswerInfo stuInfo)
        {
            // Any() on the projected booleans is true whenever the list has at least one entry,
            // whatever putId holds. In practice this returns only for a null or empty answer list.
            if (stuInfo.contentAnswerList == null || !stuInfo.contentAnswerList.Select(p => !string.IsNullOrEmpty(p.putId)).Any()) return;
            // Flattens every displayed student into new StudentAnswerInfo objects. The answer
            // lists are the same instances, not copies.
            List<StudentAnswerInfo> answers = ContentPutGroupList
                .SelectMany(groupItem => groupItem.student4GroupList, (groupItem, itemInfo) => new StudentAnswerInfo()
                {
                    studentId = itemInfo.studentId,
                    studentName = itemInfo.studentName,
                    IsChoice = itemInfo.IsChoice,
                    contentAnswerList = itemInfo.contentAnswerList
                }).ToList();
            // A student who is not displayed, because they have not submitted or are filtered out,
            // gets the not-answered message instead of the detail view.
            if (answers.Count < 1 || answers.FirstOrDefault(o => o.studentId.Equals(stuInfo.studentId)) == null)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Resource_StudentNotAnswered, "", ShowModes.MsgBox);
                return;
            }
            var viewModel = new StudentAnswerDetailViewModel(ContentPutAnswerResp, _teachChildTask, answers, stuInfo.studentId, ClassId);
            var dataCtx = new StudentAnswerDetailView { DataContext = viewModel };
            // Removing before adding leaves exactly one RefleshStudent subscription on this view.
            dataCtx.CloseEvent -= RefleshStudent;
            dataCtx.CloseEvent += RefleshStudent;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), dataCtx, new Thickness(),
                                LanguageFactory.LanguageKeys.GlobalLanguage_ViewAnswerInfo,
                                ModelStatus.WindowModel, true, false, true);
            }
            else
            {
                var pubClass =
                    _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == ClassId);
                // Key format is publish id, an underscore, then content id. Example: publish "p1"
                // and content "c9" give "p1_c9".
                LayerKey layerKey = new LayerKey
                {
                    Key = string.Format("{0}_{1}", pubClass.PublishId, _teachChildTask.ContentId)
                };
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                    .LoadMedia(dataCtx, layerKey, ResourceJoint.None,
                               LanguageFactory.LanguageKeys.GlobalLanguage_ViewAnswerInfo);
            }
        }
        /// <summary>
        /// Receives the selection sent back by the comparison view. Every student in the raw
        /// response gets IsChoice set to whether their studentId is in the returned list, so
        /// students not in the list are unselected. Payloads of any other type are ignored.
        /// </summary>
        private void UpdateSelectedStudents(object obj)
        {
            if (obj is ObservableCollection<TaskResultModel>)
            {
                var result = obj as ObservableCollection<TaskResultModel>;
                foreach (var gInfo in ContentPutAnswerResp.groupList)
                {
                    foreach (var stu in gInfo.student4GroupList)
                    {
                        stu.IsChoice = result.Any(p => p.studentId == stu.studentId);
                    }
                }
                SelCount = ContentPutAnswerResp.groupList.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
            }
        }

        private bool RefleshStudent(object sender)
        {
            // Runs when the detail view closes, so SelCount reflects choices changed while that
            // view was open.
            SelCount = ContentPutAnswerResp.groupList.SelectMany(g => g.student4GroupList.Where(s => s.IsChoice)).Count();
            return true;
        }

        /// <summary>
        /// 设置任务信息
        /// </summary>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Accepts null for a resource opened directly. The end-time line is shown only for a
            // task with a limited active time.
            _teachTaskInfo = teachTaskInfo;
            if (_teachTaskInfo == null)
            {
                //直接打开的情况
                EndTimeVisibility = Visibility.Collapsed;
                EndTimeTip = string.Empty;
                return;
            }
            if (_teachTaskInfo.IsActiveTimeNoLimit)
            {
                //不限制
                EndTimeVisibility = Visibility.Collapsed;
                EndTimeTip = string.Empty;
            }
            else
            {
                //限制
                EndTimeVisibility = Visibility.Visible;
                // The deadline is appended as year-month-day hour:minute on a 24-hour clock.
                EndTimeTip = LanguageFactory.LanguageKeys.GlobalLanguage_EndTime +
                    _teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// 设置子任务信息
        /// </summary>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // Reads the publish entry for ClassId, so ClassId must be set before this is called.
            // Status "4" hides the answer controls, and the resubmit checkbox takes the entry's
            // CanResubmit. For SCG and Test tasks, the resubmit button is hidden when the matching
            // module's ReSubmit function is not loaded. Other task types leave the button as it
            // is.
            _teachChildTask = teachChildTaskInfo;
            if (_teachChildTask != null && _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(p => p.ClassId == ClassId) != null)
            {
                var teachPublish = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(p => p.ClassId == ClassId);
                if (teachPublish.PublishStatus == "4")
                {
                    EnabledVisible = Visibility.Collapsed;
                }
                IsRepeatSubmitCheck = teachPublish.CanResubmit;
            }
            var settings = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            if (teachChildTaskInfo.TeachTaskType == TeachTaskType.SCG)
            {
                var status =
                    settings[ModuleKey.SCG].FunctionSettings[FunctionKey.ReSubmit].IsLoad;
                if (!status)
                {
                    ResubmitBtnVisible = Visibility.Collapsed;
                }
            }
            else if (teachChildTaskInfo.TeachTaskType == TeachTaskType.Test)
            {
                var status =
                    settings[ModuleKey.A_Paper].FunctionSettings[FunctionKey.ReSubmit].IsLoad;
                if (!status)
                {
                    ResubmitBtnVisible = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 资源加载完成
        /// </summary>
        public void Loaded()
        {
            //在线且可用
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.AIBB &&
                ContextService.AddInDataCtx.TeachModel != TeachModel.Blackboard)
            {
                // Comparison is offered only in the AIBB environment outside Blackboard mode.
                // Every other case also turns off publishing a new task.
                IsCanRatioVisibility = Visibility.Visible;
            }
            else
            {
                IsCanPublishNewTask = false;
                IsCanRatioVisibility = Visibility.Collapsed;
            }
            // A resource opened directly has no task (SetTeachTaskInfo got null); it is not a
            // browse.
            IsOperatorVisiable = (_teachTaskInfo == null || _teachTaskInfo.TeachTaskShowType != TeachTaskShowType.Browse) && ContextService.AddInDataCtx.TeachModel != TeachModel.Blackboard;
            if (_teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.Browse)
            {
                // Browse mode hides the buttons that are bound to NotVisible.
                NotVisible = Visibility.Collapsed;
            }
            // The requirement view is built first, and then the first answer query is sent. The
            // query does nothing unless a child task was set earlier by SetChildTaskInfo or
            // SetResourceInfo. Loaded does not create the refresh timer; InitTimer does that.
            InitTaskRequireView();
            SearchStudentAnswer();
        }

        /// <summary>
        /// 设置子任务属性
        /// </summary>
        /// <param name="setResubmit">true:设置是否可以重提 false:结束任务</param>
        public bool SetSubTaskProperty(bool setResubmit, string valueStr)
        {
            // Sends a blocking request for this class and child task. The type selects the
            // operation: "1" sets whether resubmission is allowed and "3" ends the task. Both set
            // isAllow from valueStr. Only the success flag is returned; the response and error
            // text are not used.
            SetSubTaskPropertyReq req = new SetSubTaskPropertyReq();
            req.classId = ClassId;
            req.subCourseTaskId = _teachChildTask.TaskId;

            if (setResubmit)
            {
                req.type = "1";
                req.isAllow = valueStr;
            }
            else
            {
                req.type = "3";
                req.isAllow = valueStr;
            }

            string error;
            SetSubTaskPropertyResp resp;
            return BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>().GetJsonData(req, out resp, out error, true);
        }

        #endregion

        #region IResourceViewModel 成员

        public ResourceInfo ResourceInfo { get; private set; }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // A child task found in Reserve is stored directly. SetChildTaskInfo's status,
            // checkbox and button setup does not run for it. A push-task message only switches the
            // result display on.
            ResourceInfo = resourceInfo;
            if (resourceInfo.AddInfo == null || resourceInfo.AddInfo.Reserve == null)
            {
                return;
            }
            if (resourceInfo.AddInfo.Reserve is TeachChildTaskInfo)
            {
                //教学任务过来的
                _teachChildTask = resourceInfo.AddInfo.Reserve as TeachChildTaskInfo;
            }
            else if (resourceInfo.AddInfo.Reserve is AddinService.Model.Xmpp.PushTaskMessage)
            {
                //直接加载过来的
                IsShowResult = true;
            }
        }

        #endregion

        #region IResourcePart 成员
        /// <summary>
        /// Disposes the base first, then the task requirement view. The refresh timer is handled
        /// separately by DisposeTimer.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DisposeTaskRequireView();
        }

        private void DisposeTaskRequireView()
        {
            if (TaskRequireView == null)
            {
                return;
            }
            // Only views that implement ITeachChildTaskView are disposed. Clearing TaskRequireView
            // afterwards makes a second Dispose call return early.
            ITeachChildTaskView taskView = TaskRequireView as ITeachChildTaskView;
            if (taskView == null)
            {
                return;
            }
            taskView.Dispose();
            TaskRequireView = null;
        }

        public bool IsNeedDownload()
        {
            // This resource view never asks for a download.
            return false;
        }

        #endregion
    }
}
