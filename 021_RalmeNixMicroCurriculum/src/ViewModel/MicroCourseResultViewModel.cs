/*
 * Drives the teacher's result view for one micro-course child task in one class. The host sets the
 * task, child task and class id, then Loaded builds the task-requirement view, and the Init
 * methods create the answer list and discussion views. Commands close the task, export statistics,
 * toggle repeated answering and end the micro-course. The last two send a sub-task property change
 * to the server and, on success, update the answer list and the child task's cached per-class
 * state and show a popup. Dispose releases the requirement view.
 */
using AddinService.Enum.TeachTask;
using AddinService.Interface.TaskRecord;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Message;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MicroCurriculum.View;
using RalmeNix.MicroCurriculum.Service;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace RalmeNix.MicroCurriculum.ViewModel
{
    public class MicroCourseResultViewModel : ViewModelBase
    {
        #region fields

        private Visibility _btnVisibility;
        /// <summary>
        /// Public and not set by any shown method; InitAnswerListView passes it on, so it must be
        /// assigned before that call.
        /// </summary>
        public string _layerKey;
        public string _classId;
        public TeachTaskInfo _teachTaskInfo;
        public TeachChildTaskInfo _teachChildTask;
        private bool _isHavePaper = false;
        private bool _canResubmit;

        private UserControl _taskRequireView = null;
        private UserControl _answerStaticsView = null;
        public bool _isOperatorVisiable = false;

        private MicroCourseDiscussView _microCourseDiscussView;
        private MicroCourseAnswerListViewModel _answerListViewModel;

        private ICommand _closeCommand = null;
        private ICommand _exportCommand = null;
        private ICommand _canResubmitCommand;
        private ICommand _microCourseCommand;
        #endregion


        #region property
        //是否是教师模式

        public bool IsTeacherMode { get; set; }
        /// <summary>
        /// 显示隐藏
        /// </summary>
        public Visibility BtnVisibility
        {
            get { return _btnVisibility; }
            set { _btnVisibility = value; RaisePropertyChanged("BtnVisibility"); }
        }


        /// <summary>
        /// 是否存在试卷
        /// </summary>
        public bool IsHavePaper
        {
            get { return _isHavePaper; }
            set { _isHavePaper = value; this.RaisePropertyChanged("IsHavePaper"); }
        }

        /// <summary>
        /// 教师模式下,是否允许重复作答
        /// </summary>
        public bool CanResubmit
        {
            get { return _canResubmit; }
            set { _canResubmit = value; this.RaisePropertyChanged("CanResubmit"); }
        }

        /// <summary>
        /// 任务要求见图
        /// </summary>
        public UserControl TaskRequireView
        {
            get { return _taskRequireView; }
            set { _taskRequireView = value; RaisePropertyChanged("TaskRequireView"); }
        }

        /// <summary>
        /// 统计数据视图
        /// </summary>
        public UserControl AnswerStaticsView
        {
            get { return _answerStaticsView; }
            set { _answerStaticsView = value; RaisePropertyChanged("AnswerStaticsView"); }
        }

        /// <summary>
        /// 是否可导出、允许重复答题复选框或点评显示
        /// </summary>
        public bool IsOperatorVisiable
        {
            get { return _isOperatorVisiable; }
            set { _isOperatorVisiable = value; RaisePropertyChanged("IsOperatorVisiable"); }
        }

        /// <summary>
        /// 讨论区
        /// </summary>
        public MicroCourseDiscussView MicroCourseDiscussView
        {
            get { return _microCourseDiscussView; }
            set { _microCourseDiscussView = value; RaisePropertyChanged("MicroCourseDiscussView"); }
        }

        /// <summary>
        /// 学生成绩列表 View
        /// </summary>
        public MicroCourseAnswerListViewModel AnswerListViewModel
        {
            get { return _answerListViewModel; }
            set { _answerListViewModel = value; RaisePropertyChanged("AnswerListViewModel"); }
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute)); }
        }

        public ICommand ExportCommand
        {
            get { return _exportCommand ?? (_exportCommand = new RelayCommand(ExportCommand_Execute)); }
        }

        public ICommand CanResubmitCommand
        {
            // Shares MicroCourseCommandCanExec with MicroCourseCommand, so repeated answering can
            // only be toggled while ending the micro-course is also allowed.
            get { return _canResubmitCommand ?? (_canResubmitCommand = new RelayCommand(CanResubmitCommandExec, MicroCourseCommandCanExec)); }
        }

        public ICommand MicroCourseCommand
        {
            get { return _microCourseCommand ?? (_microCourseCommand = new RelayCommand(MicroCourseCommandExec, MicroCourseCommandCanExec)); }
        }
        #endregion

        #region events


        /// <summary>
        /// Closing is delegated to the task info; with no task set the command does nothing.
        /// </summary>
        private void CloseCommand_Execute()
        {
            if (_teachTaskInfo != null)
            {
                _teachTaskInfo.Close();
            }
        }

        private void ExportCommand_Execute()
        {
            if (AnswerStaticsView == null)
            {
                return;
            }
            // Export needs the published-class entry for the current class to get its name;
            // without AnswerStaticsView or a matching class it returns without a message.
            var publishClass = _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
            if (publishClass == null)
            {
                return;
            }

            ITaskRecordServiceFactory taskFactory = CoreFactory.GetInstance().GetServiceFactory<ITaskRecordServiceFactory>();
            // The statistics view's DataContext is passed as the data to export, together with the
            // child task title and the class name.
            taskFactory.TaskRecordService.ExportAnswerStatice(AnswerStaticsView.DataContext, _teachChildTask.Title, publishClass.ClassName);
        }

        private void CanResubmitCommandExec()
        {
            // The request sends the current CanResubmit value; local copies are updated only after
            // the server accepts it, so a failed request leaves the answer list and the cached
            // child-task state unchanged.
            bool isAllow = CanResubmit;
            bool rslt = ModifyTaskAuthority(_teachChildTask.TaskId, _classId, "1", isAllow);
            if (rslt)
            {
                if (AnswerListViewModel != null)
                {
                    AnswerListViewModel.CanResubmit = isAllow;
                }
                TeachChildTaskInfo.SetCanResubmit(_teachChildTask, _classId, isAllow);
                MsgBoxService.ShowPopupMsg(isAllow ? LanguageFactory.GetStringByKey("GlobalLanguage_EnableDuplicateAnswerSuccess")
                    : LanguageFactory.GetStringByKey("GlobalLanguage_DisableDuplicateAnswerSuccess"), true);
            }
        }

        private bool MicroCourseCommandCanExec()
        {
            // Enabled only with a child task, a stored status other than "4" for this class, and a
            // teach model other than Preview; once MicroCourseCommandExec stores "4", both
            // commands become disabled.
            return _teachChildTask != null
                && TeachChildTaskInfo.GetStatus(_teachChildTask, _classId) != "4"
                && ContextService.AddInDataCtx.TeachModel != AddinService.Enum.TeachModel.Preview;//非 备课
        }

        private void MicroCourseCommandExec()
        {
            // Ending sends operation type "3" with isAllow false, which ModifyTaskAuthority
            // encodes as "0".
            bool rslt = ModifyTaskAuthority(_teachChildTask.TaskId, _classId, "3", false);
            // On success, colleagues get MSG_TASKENDED with the child task, the answer list
            // switches to its end state, and status "4" is cached for this class, all before the
            // popup.
            if (rslt)
            {
                //发送消息，通知结束 自动提交 消息
                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                            .NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);

                if (AnswerListViewModel != null)
                {
                    AnswerListViewModel.SetEndStatus();
                }

                TeachChildTaskInfo.SetStatus(_teachChildTask, _classId, "4");
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("MicroCourse_EndMicroCourseSuccess"), true);
            }
        }

        /// <summary>
        /// Sends one SetSubTaskProperty request in which isAllow true becomes "1" and false becomes
        /// "0". A failed call shows a retry popup and returns false, so callers skip their local
        /// updates; the response body is not read.
        /// </summary>
        private bool ModifyTaskAuthority(string subTaskId, string cId, string operateType, bool isAllow)
        {
            SetSubTaskPropertyReq setSubTaskProReq = new SetSubTaskPropertyReq
            {
                subCourseTaskId = subTaskId,
                classId = cId,
                type = operateType,
                isAllow = isAllow ? "1" : "0"
            };

            string errMsg;
            SetSubTaskPropertyResp resp;
            var rslt = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>()
                .GetJsonData(setSubTaskProReq, out resp, out errMsg);
            if (!rslt)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetry"), true);
            }
            return rslt;
        }
        #endregion
        #region methods

        private void InitTaskRequireView()
        {
            // Needs both task objects; a missing factory, service or view also leaves
            // TaskRequireView unchanged.
            if (_teachTaskInfo == null || _teachChildTask == null)
            {
                return;
            }

            ITeachTaskPlayerServiceFactory factory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (factory == null)
            {
                return;
            }
            ITeachTaskViewService service = factory.GetTeachTaskViewService();
            if (service == null)
            {
                return;
            }
            // The child view is asked for the Analyze display of this task type in the task's
            // usage environment, then set up as an answer view bound to the current class and task
            // objects.
            ITeachChildTaskView taskView = service.GetChildView(_teachChildTask.TeachTaskType, TeachTaskShowType.Analyze,
                                                      _teachTaskInfo.TeachTaskUsageEnvironment);
            if (taskView == null)
            {
                return;
            }
            taskView.SetIsAnswerView(true);
            taskView.SetClassId(_classId);
            taskView.SetTeachTaskInfo(_teachTaskInfo);
            taskView.SetChildTaskInfo(_teachChildTask);

            // BtnVisibility follows the load-async-task function setting of the collaboration-task
            // module in the current context's system config.
            if (ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.CollaborationTask].FunctionSettings[FunctionKey.LoadAsyncTask].IsLoad)
            {
                BtnVisibility = Visibility.Visible;
            }
            else
            {
                BtnVisibility = Visibility.Collapsed;
            }

            // The view is exposed as a UserControl; if it is not one, the as-cast makes
            // TaskRequireView null.
            TaskRequireView = taskView as UserControl;
        }

        private void DisposeTaskRequireView()
        {
            if (TaskRequireView == null)
            {
                return;
            }
            // Only views implementing ITeachChildTaskView are disposed and cleared; any other view
            // stays in TaskRequireView.
            ITeachChildTaskView taskView = TaskRequireView as ITeachChildTaskView;
            if (taskView == null)
            {
                return;
            }
            taskView.Dispose();
            TaskRequireView = null;
        }
        #endregion
        #region public

        public void Loaded()
        {
            // Operators are hidden only for the learning-statistics show type; _teachTaskInfo must
            // be set first, since it is dereferenced here.
            IsOperatorVisiable = _teachTaskInfo.TeachTaskShowType != TeachTaskShowType.LearningStatics;

            InitTaskRequireView();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // Base cleanup runs first, then the requirement view is disposed.
            base.Dispose();

            DisposeTaskRequireView();
        }

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskInfo = teachTaskInfo;
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTask = teachChildTaskInfo;
            // Reads _classId, so SetClassId must be called before this for CanResubmit to reflect
            // the right class; IsHavePaper is only ever set to true here and never reset.
            CanResubmit = TeachChildTaskInfo.GetCanResubmit(_teachChildTask, _classId);
            if (_teachChildTask.Papers.Count > 0)
            {
                IsHavePaper = true;
            }
        }

        public void SetClassId(string id)
        {
            _classId = id;
        }

        public void InitAnswerListView()
        {
            // Creates a new list view model on every call, using the three task fields and
            // _layerKey as they are at that moment.
            AnswerListViewModel = new MicroCourseAnswerListViewModel(_teachTaskInfo, _teachChildTask, _classId, _layerKey);
        }

        public void InitMicroCourseDiscussView()
        {
            // Creates a new discussion view on every call for the current child task and class.
            MicroCourseDiscussView = new View.MicroCourseDiscussView(_teachChildTask, _classId);
        }
        #endregion
    }
}
