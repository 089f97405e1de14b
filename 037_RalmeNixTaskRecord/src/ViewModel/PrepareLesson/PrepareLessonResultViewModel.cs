/*
 * Builds the results page for one child task as published to one class, and runs the commands a
 * teacher uses on that page. Callers first pass in the class id, the activity and the child task
 * through the public setters, then call ModelInit. ModelInit creates the requirement view from the
 * teach-task player service and a fresh answer list view model. It also creates an answer
 * statistics view, but only when the child task carries a script, course plan or studio resource.
 * The resubmit, evaluation and end commands send a property change through TaskRecordService and
 * update the answer list only when that request succeeds. Dispose releases the requirement view
 * and the statistics view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.TaskRecord;
using AddinService.Interface.TeachCenter;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Message;
using AddinService.Model.ResourcePlayer;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using RalmeNix.TaskRecord.ViewModel.Papper;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ViewModel.PrepareLesson
{
    public class PrepareLessonResultViewModel : ViewModelBase
    {
        #region private fields
        /// <summary>
        /// Class whose results are shown; it picks this class's publish record out of
        /// TeachTaskPublishClasses and is passed to the child views, the statistics record and
        /// every server request, so it must be set before SetChildTaskInfo and ModelInit.
        /// </summary>
        private string _classId = null;
        /// <summary>
        /// Parent activity; its show type sets IsOperatorVisiable and its Close is called by
        /// CloseCommand.
        /// </summary>
        private TeachTaskInfo _teachTaskInfo = null;
        /// <summary>
        /// Child task whose answers, papers and ranking are shown; set by SetChildTaskInfo and read
        /// by almost every command.
        /// </summary>
        private TeachChildTaskInfo _teachChildTask = null;
        private UserControl _taskRequireView = null;
        private UserControl _answerStaticsView = null;
        private PrepareLessonAnswerListViewModel _answerListViewModel = null;
        private PrepareLessonTaskDiscussViewModel _taskDiscussViewModel = null;
        /// <summary>
        /// Its value is assigned once, when the answer list and discussion view models are created,
        /// so setting it later does not reach view models that already exist.
        /// </summary>
        public bool _isOperatorVisiable = false; //是否显示关闭结束操作, 只在课堂重现模块查看活动中用到
        #endregion

        #region public or internal properties

        /// <summary>
        /// 是否为教师模式
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 课程说明组件View
        /// </summary>
        public UserControl TaskRequireView
        {
            get
            {
                return this._taskRequireView;
            }
            set
            {
                this._taskRequireView = value;
                this.RaisePropertyChanged("TaskRequireView");
            }
        }

        /// <summary>
        /// 答案统计组件View
        /// </summary>
        public UserControl AnswerStaticsView
        {
            get
            {
                return this._answerStaticsView;
            }
            set
            {
                this._answerStaticsView = value;
                this.RaisePropertyChanged("AnswerStaticsView");
            }
        }

        /// <summary>
        /// 答案列表ViewModel
        /// </summary>
        public PrepareLessonAnswerListViewModel AnswerListViewModel
        {
            get
            {
                return this._answerListViewModel;
            }
            set
            {
                this._answerListViewModel = value;
                this.RaisePropertyChanged("AnswerListViewModel");
            }
        }

        /// <summary>
        /// 课程讨论说明ViewModel
        /// </summary>
        public PrepareLessonTaskDiscussViewModel TaskDiscussViewModel
        {
            get
            {
                return this._taskDiscussViewModel;
            }
            set
            {
                this._taskDiscussViewModel = value;
                this.RaisePropertyChanged("TaskDiscussViewModel");
            }
        }

        public bool IsOperatorVisiable
        {
            get
            {
                return this._isOperatorVisiable;
            }
            set
            {
                this._isOperatorVisiable = value;
                this.RaisePropertyChanged("IsOperatorVisiable");
            }
        }

        /// <summary>
        /// True when GetPapers returned at least one matching resource; only then are the
        /// statistics view built and reloaded.
        /// </summary>
        private bool _isHavePaper = false;
        public bool IsHavePaper
        {
            get
            {
                return this._isHavePaper;
            }
            set
            {
                this._isHavePaper = value;
                this.RaisePropertyChanged("IsHavePaper");
            }
        }

        /// <summary>
        /// Rebuilt on every SetChildTaskInfo call, using whatever class id is set at that moment;
        /// PublishVoteCommandExec sends its RankListResp.
        /// </summary>
        private TaskRankingViewModel _rankViewModel;
        public TaskRankingViewModel RankViewModel
        {
            get { return _rankViewModel; }
            set
            {
                _rankViewModel = value;
                RaisePropertyChanged("RankViewModel");
            }
        }


        #endregion

        #region command

        private ICommand _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return this._closeCommand ?? (this._closeCommand = new RelayCommand(new Action(CloseCommand_Execute)));
            }
        }

        private ICommand _exportCommand;
        public ICommand ExportCommand
        {
            get
            {
                return this._exportCommand ?? (this._exportCommand = new RelayCommand(new Action(ExportCommand_Execute)));
            }
        }

        private ICommand _prepareLessonEndCommand;
        public ICommand PrepareLessonEndCommand
        {
            get
            {
                return this._prepareLessonEndCommand ?? (this._prepareLessonEndCommand = new RelayCommand(() => { }, new Func<bool>(this.PrepareLessonEndCommandCanExec)));
            }
        }

        private ICommand _allowEvalCommand;
        public ICommand AllowEvalCommand
        {
            get
            {
                // Enabled in every teach model except CLIENT_TEACH_MODEL.
                return _allowEvalCommand ?? (_allowEvalCommand = new RelayCommand(AllowEvalCommandExec, TeachModelAllowCommandCanExec));
            }
        }

        private ICommand _canResubmitCommand;
        public ICommand CanResubmitCommand
        {
            get
            {
                // Shares its can-execute check with the end command, so resubmission can only be
                // toggled while the task has not ended and the model is not the client teach
                // model.
                return _canResubmitCommand ?? (_canResubmitCommand = new RelayCommand(CanResubmitCommandExec, PrepareLessonEndCommandCanExec));
            }
        }

        private ICommand _publishVoteCommand;
        public ICommand PublishVoteCommand
        {
            get
            {
                return _publishVoteCommand ?? (_publishVoteCommand = new RelayCommand(PublishVoteCommandExec, PublishVoteCommandCanExecute));
            }
        }
        #endregion

        #region private functions

        /// <summary>
        /// Does nothing if SetTeachTaskInfo was never called.
        /// </summary>
        private void CloseCommand_Execute()
        {
            if (this._teachTaskInfo != null)
            {
                this._teachTaskInfo.Close();
            }
        }

        private void ExportCommand_Execute()
        {
            // Export needs a built statistics view, because the exported data is that view's
            // DataContext.
            if (AnswerStaticsView == null)
            {
                return;
            }

            // The class name in the export comes from this class's publish record; when the child
            // task was not published to the class, nothing is exported.
            TeachTaskPublishClass per = this._teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == this._classId);
            if (per == null)
            {
                return;
            }

            ITaskRecordService serv = CoreFactory.GetInstance().GetServiceFactory<ITaskRecordServiceFactory>().TaskRecordService;
            serv.ExportAnswerStatice(this.AnswerStaticsView.DataContext, this._teachChildTask.Title, per.ClassName);
        }

        private void PublishVoteCommandExec()
        {
            if (RankViewModel == null)
            {
                return;
            }

            // The receiver gets the ranking response first and the child task's result data
            // second, as one object array.
            object[] args = { RankViewModel.RankListResp, AnswerListViewModel.Task };
            // Describes the media to open as a vote task shown in publish model.
            ResourceMetaType resourceType = new ResourceMetaType()
            {
                TypeHot = HotType.AL_VOTE_TASK,
                ShowType = ResourceShowType.CANTANTE,
                UageEnvironment = ResourceEnvironment.PUB_MODEL
            };
            ITeachCenterService service = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            service.LoadMedia(resourceType, args, ResourceJoint.PPT, ResourceLevel.Default);
        }

        /// <summary>
        /// Counts students with a usable answer: either non-empty text, or at least one attached
        /// file whose type is neither "zip" nor "paper", compared case-insensitively. Students with
        /// no result are skipped. For example, one text answer, one answer with only a zip file and
        /// one missing result gives a count of 1, so the method returns false. Tasks with fewer
        /// than two answers return false before the loop.
        /// </summary>
        private bool HasMoreThanOneSnapPicStudent()
        {
            if (AnswerListViewModel == null || AnswerListViewModel.Task == null ||
                AnswerListViewModel.Task.answerCount < 2 || AnswerListViewModel.Task.taskGroupList == null)
            {
                return false;
            }
            int snapPicCount = 0;
            foreach (TaskResultGroupInfo group in AnswerListViewModel.Task.taskGroupList)
            {
                foreach (TaskResultStuInfo s in group.studentList)
                {
                    if (s.taskResult == null)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(s.taskResult.resultContent))
                    {
                        ++snapPicCount;
                    }
                    else if (CollectionUtils.IsNotEmpty(s.taskResult.resultPicList) && s.taskResult.resultPicList.Any(o => !o.fileType.ToLower().Equals("zip") && !o.fileType.ToLower().Equals("paper")))
                    {
                        ++snapPicCount;
                    }
                }
            }
            return snapPicCount > 1;
        }

        private bool PublishVoteCommandCanExecute()
        {
            // Voting is offered only in PUB_MODEL, outside the client teach model, and only when
            // at least two students have something to compare.
            return ContextService.AddInDataCtx.Environment == ResourceEnvironment.PUB_MODEL &&
                HasMoreThanOneSnapPicStudent() && TeachModelAllowCommandCanExec();
        }

        private void CanResubmitCommandExec()
        {

            // Flips the current flag, but the local flag and the popup change only when the server
            // accepts property code "1". A failed request leaves the screen unchanged and shows no
            // message.
            bool onOff = !AnswerListViewModel.CanResubmit;
            if (TaskRecordService.SetSubTaskPropertyRequest(_teachChildTask.TaskId, this._classId, "1", onOff))
            {
                AnswerListViewModel.CanResubmit = onOff;
                MsgBoxService.ShowPopupMsg(onOff ? LanguageFactory.GetStringByKey("GlobalLanguage_EnableDuplicateAnswerSuccess")
                    : LanguageFactory.GetStringByKey("GlobalLanguage_DisableDuplicateAnswerSuccess"), true);
            }
        }

        private void AllowEvalCommandExec()
        {
            bool onOff = !AnswerListViewModel.AllowEval;
            // Same toggle pattern as resubmission, with property code "2" and the evaluation
            // messages.
            if (TaskRecordService.SetSubTaskPropertyRequest(_teachChildTask.TaskId, this._classId, "2", onOff))
            {
                AnswerListViewModel.AllowEval = onOff;
                MsgBoxService.ShowPopupMsg(onOff ? LanguageFactory.GetStringByKey("TaskRecord_PrepareLessonMsg1")
                    : LanguageFactory.GetStringByKey("TaskRecord_PrepareLessonMsg3"), true);
            }
        }

        private bool TeachModelAllowCommandCanExec()
        {
            return ContextService.AddInDataCtx.TeachModel != TeachModel.CLIENT_TEACH_MODEL;
        }

        /// <summary>
        /// While the answer list exists, its end status decides: status "2" disables. Before the
        /// answer list exists, the class's publish record must have status "3". Both paths also
        /// require a non-client teach model. The statistics view model calls this through
        /// IsTaskInProgress.
        /// </summary>
        private bool PrepareLessonEndCommandCanExec()
        {
            if (AnswerListViewModel != null)
            {
                return !"2".Equals(AnswerListViewModel.GetEndStatus()) && TeachModelAllowCommandCanExec();
            }
            TeachTaskPublishClass per = this._teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => _classId.Equals(o.ClassId));
            return per != null && "3".Equals(per.PublishStatus) && TeachModelAllowCommandCanExec();
        }

        /// <summary>
        /// Sends property code "3" with false. On success it tells other colleagues with
        /// MSG_TASKENDED and the child task, then marks the answer list ended, after which
        /// PrepareLessonEndCommandCanExec returns false.
        /// </summary>
        public void PrepareLessonEndCommandExec()
        {
            if (TaskRecordService.SetSubTaskPropertyRequest(_teachChildTask.TaskId, this._classId, "3", false))
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                AnswerListViewModel.SetEndStatus();
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("TaskRecord_PrepareLessonMsg5"), true);
            }
        }

        /// <summary>
        /// 初始化课程说明组件View
        /// </summary>
        private void InitTaskRequireView()
        {
            // Each missing input, service or child view makes the method return silently, and
            // TaskRequireView keeps its earlier value.
            if (_teachTaskInfo == null || _teachChildTask == null)
            {
                return;
            }
            ITeachTaskPlayerServiceFactory serviceFactory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (serviceFactory == null)
            {
                return;
            }
            ITeachTaskViewService service = serviceFactory.GetTeachTaskViewService();
            if (service == null)
            {
                return;
            }

            // Asks for the attainment display of this child task's type in the activity's own
            // usage environment.
            var childView = service.GetChildView(_teachChildTask.TeachTaskType,
                TeachTaskShowType.TASK_ATTAINMENT, _teachTaskInfo.TeachTaskUsageEnvironment);
            if (childView == null)
            {
                return;
            }
            // The view gets its answer mode, class and task data before it is exposed through
            // TaskRequireView and its change notification.
            childView.SetIsAnswerView(true);
            childView.SetClassId(this._classId);
            childView.SetTeachTaskInfo(_teachTaskInfo);
            childView.SetChildTaskInfo(_teachChildTask);

            // The cast yields null if the returned view is not a UserControl, which leaves the
            // requirement area empty.
            TaskRequireView = childView as UserControl;
        }

        /// <summary>
        /// 释放课程说明组件View, 及相关数据资源
        /// </summary>
        private void DisposeTaskRequireView()
        {
            if (TaskRequireView == null)
            {
                return;
            }

            // Only a view that implements ITeachChildTaskView is disposed and cleared; any other
            // view stays assigned.
            ITeachChildTaskView teachChildTaskView = TaskRequireView as ITeachChildTaskView;
            if (teachChildTaskView == null)
            {
                return;
            }

            teachChildTaskView.Dispose();
            TaskRequireView = null;
        }

        #endregion

        #region public functions
        /// <summary>
        /// 设置教学活动信息
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Must be called before InitAnswerListView and InitTaskDiscussViewModel, because they
            // copy IsOperatorVisiable, which is derived here.
            this._teachTaskInfo = teachTaskInfo;
            //如果是课程活动包查看， 份UI操作控件不显示
            IsOperatorVisiable = this._teachTaskInfo.TeachTaskShowType != TeachTaskShowType.CONTENT_VIEW_PACKAGE;
        }

        /// <summary>
        /// 设置教学活动明细活动信息
        /// </summary>
        /// <param name="teachChildTaskInfo"></param>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            this._teachChildTask = teachChildTaskInfo;
            // Papers is recomputed each time. When it has entries, the first one becomes the
            // default selection the statistics view is built from.
            this.Papers = GetPapers();
            IsHavePaper = this.Papers != null && this.Papers.Count > 0;
            if (IsHavePaper)
            {
                SelPaper = Papers[0];
            }
            this.RankViewModel = new TaskRankingViewModel(this._teachChildTask, this._classId, false);
        }

        private List<TaskFileInfo> _papers;
        public List<TaskFileInfo> Papers
        {
            get { return _papers; }
            set
            {
                _papers = value;
                RaisePropertyChanged("Papers");
            }
        }

        /// <summary>
        /// Plain property with no change notification; the statistics view reads it only when it is
        /// built or reloaded.
        /// </summary>
        public TaskFileInfo SelPaper { get; set; }
        /// <summary>
        /// 获取脚本
        /// </summary>
        private List<TaskFileInfo> GetPapers()
        {
            // Merges the child task's Papers and then its Resources into one list and keeps only
            // script, course plan and studio entries. It returns null when both sources are empty
            // and an empty list when nothing matches. For example, two papers plus one resource,
            // of which only one is a script, gives a one-item list.
            if (this._teachChildTask.Resources == null && this._teachChildTask.Papers == null)
            {
                return null;
            }

            List<TaskFileInfo> taskPapers = null;
            if (this._teachChildTask.Papers != null && this._teachChildTask.Papers.Count > 0)
            {
                // ToList makes a new list, so the AddRange below does not change the child task's
                // own Papers collection.
                taskPapers = this._teachChildTask.Papers.ToList();
            }

            if (this._teachChildTask.Resources != null && this._teachChildTask.Resources.Count > 0)
            {
                if (taskPapers == null)
                {
                    taskPapers = this._teachChildTask.Resources.ToList();
                }
                else
                {
                    taskPapers.AddRange(this._teachChildTask.Resources.ToList());
                }
            }
            if (taskPapers == null)
            {
                return null;
            }
            IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
            List<TaskFileInfo> papers = new List<TaskFileInfo>();
            foreach (TaskFileInfo info in taskPapers)
            {
                var hotType = resourceTypeService.GetHotTypeBySubContentType(info.SubContentType);
                if (hotType == HotType.AL_SCRIPT || hotType == HotType.COURSE_PLAN
                   || hotType == HotType.AL_VSTUDIO)
                {
                    papers.Add(info);
                }

            }
            return papers;
        }

        /// <summary>
        /// 设置班级id
        /// </summary>
        public void SetClassId(string id)
        {
            // Only stores the id; views already built keep the class they were given.
            this._classId = id;
        }

        /// <summary>
        /// 初始化活动人员作答record列表
        /// </summary>
        public void ModelInit()
        {
            // Order matters only in that all three setters must run first. The discussion view
            // model is not created here; callers use InitTaskDiscussViewModel for that.
            this.InitTaskRequireView();
            this.InitAnswerListView();
            if (IsHavePaper)
            {
                this.InitAnswerStaticsView();
            }
        }

        public void InitAnswerListView()
        {
            // Replaces any earlier answer list view model with a new one for the current activity,
            // child task and class.
            this.AnswerListViewModel = new PrepareLessonAnswerListViewModel(this._teachTaskInfo, this._teachChildTask, this._classId) { IsOperatorVisiable = this.IsOperatorVisiable };
        }

        internal void InitTaskDiscussViewModel()
        {
            // Creates the discussion view model separately from ModelInit, with the same class id
            // and operator visibility.
            this.TaskDiscussViewModel = new PrepareLessonTaskDiscussViewModel(this._teachChildTask, this._classId) { IsOperatorVisiable = this.IsOperatorVisiable };
        }

        /// <summary>
        /// Reuses the existing statistics view model and points it at the currently selected paper,
        /// then refreshes it; nothing happens without a built view or a selection.
        /// </summary>
        public void ReloadAnswerStatics()
        {
            if (!IsHavePaper || AnswerStaticsView == null || SelPaper == null)
            {
                return;
            }
            AnswerStaticsViewModel vm = AnswerStaticsView.DataContext as AnswerStaticsViewModel;
            if (vm == null)
            {
                return;
            }

            var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(SelPaper.SubContentType);
            // Built the same way as in InitAnswerStaticsView: the record id is the child task's
            // publish id for this class, and ResType is "19" for a script and "2" for every other
            // matching type. Keep the two builders identical.
            OutdatedCourseRecord outdatedRecord = new OutdatedCourseRecord()
            {
                courseRecordId = TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId),
                classId = _classId,
                courseRecordType = "0",
                courseRecordName = SelPaper.ContentName,
                ResType = hotType == HotType.AL_SCRIPT ? "19" : "2"
            };
            // The record is reset before the refresh, so the refresh queries the newly selected
            // paper.
            vm.ReSetRecord(outdatedRecord);
            vm.RefreshCommand.Execute(null);
        }

        public void InitAnswerStaticsView()
        {
            if (!IsHavePaper || SelPaper == null)
            {
                return;
            }
            var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(SelPaper.SubContentType);
            OutdatedCourseRecord outdatedRecord = new OutdatedCourseRecord()
            {
                courseRecordId = TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId),
                classId = _classId,
                courseRecordType = "0",
                courseRecordName = SelPaper.ContentName,
                ResType = hotType == HotType.AL_SCRIPT ? "19" : "2"
            };
            AnswerStaticsViewModel vm = new AnswerStaticsViewModel(outdatedRecord);
            // Passes the method itself, not its current result, so the statistics view checks the
            // end status each time it asks.
            vm.IsTaskInProgress = this.PrepareLessonEndCommandCanExec;
            AnswerStatics ans = new AnswerStatics();
            ans.DataContext = vm;
            AnswerStaticsView = ans;
        }

        /// <summary>
        /// 释放答案统计View资源
        /// </summary>
        private void DisposeAnswerStaticsView()
        {
            // Disposes the statistics view model but keeps the view assigned to AnswerStaticsView.
            if (AnswerStaticsView != null)
            {
                AnswerStaticsViewModel answerModel = AnswerStaticsView.DataContext as AnswerStaticsViewModel;
                if (answerModel != null)
                {
                    answerModel.Dispose();
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Releases the requirement view first and then the statistics view model; a view that
            // was never built is skipped.
            DisposeTaskRequireView();
            DisposeAnswerStaticsView();
        }
        #endregion
    }
}
