/*
 * Drives the review screen of one examination child task for a single class. Callers hand it the
 * parent task, the class id and the child task through the three setters, and SetChildTaskInfo
 * reads both the stored class id and the parent task, so those two must be set first. Loaded then
 * builds the requirement view through the task-player service. The permission, redo and
 * end-answering commands send SetSubTaskPropertyReq requests whose callbacks report the outcome on
 * the UI thread, while RebackPublishPapper sends its request and waits for the result. IsTaskEnd
 * is shared state that disables those three commands once answering has stopped.
 */
using System;
using System.Linq;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.RebackPublish;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.Papper;
using AddinService.Interface.TaskRecord;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using TaskRecordLanguageFactory = RalmeNix.TaskRecord.Language.LanguageFactory;

namespace RalmeNix.TaskRecord.ViewModel.Examination
{
    /// <summary>
    /// 考试任务回顾视图模型
    /// </summary>
    public class ExaminationTaskResultViewModel : ViewModelBase
    {
        /// <summary>
        /// Parent task. While it is null, InitTaskRequireView builds nothing and SetChildTaskInfo
        /// hides the end-time tip.
        /// </summary>
        private TeachTaskInfo _teachTaskInfo;
        private TeachChildTaskInfo _teachChildTask;
        private UserControl _taskRequireView;
        private bool _taskAuthority;                    //任务查看权限（老师端的查看要求和学生答案，删除后学生端无法查看自己的答案）
        private bool _taskRepeat;                       //任务是否允许重做
        private bool _isTaskEnd;                        //任务是否已停止作答
        private ExaminationClassResultViewModel _classResultViewModel; //班级成绩
        private AnswerStaticsViewModel _answerStaticsViewModel;  //答案统计VM
        private Visibility _endTimeVisibility;
        private string _endTimeTip;
        private Visibility _toolBtnVisibility;
        private Visibility _taskRepeatVisibility;
        private Visibility _taskSendBackVisibility;
        private bool _toolBtnEnable;
        /// <summary>
        /// 检测当前模式：true教师端上课模式，false：教师端备课模式
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        private string _classId;

        /// <summary>
        /// Source of the ratio-library students that SetRatioStudentsInfo copies into the answer
        /// statistics view model.
        /// </summary>
        public ExaminationClassResultViewModel ClassResultViewModel
        {
            get { return _classResultViewModel; }
            set { _classResultViewModel = value; RaisePropertyChanged("ClassResultViewModel"); }
        }

        /// <summary>
        ///试题统计VM
        /// </summary>
        public AnswerStaticsViewModel AnswerStaticsViewModel
        {
            get { return _answerStaticsViewModel; }
            set { _answerStaticsViewModel = value; RaisePropertyChanged("AnswerStaticsViewModel"); }
        }

        
	    /// <summary> 
	    /// 要求视图
	    /// </summary> 
        public UserControl TaskRequireView
        {
            get { return _taskRequireView; }
            set { _taskRequireView = value; RaisePropertyChanged("TaskRequireView"); }
        }

        /// <summary>
        /// 任务查看权限（老师端的查看要求和学生答案，删除后学生端无法查看自己的答案）
        /// </summary>
        public bool TaskAuthority
        {
            get { return _taskAuthority; }
            set
            {
                _taskAuthority = value;
                // The inverted flag reaches the statistics view model only if that view model is
                // already assigned; a statistics view model assigned later does not receive the
                // current value from this setter.
                if (_answerStaticsViewModel!=null)
                {
                    _answerStaticsViewModel.EvaluteClosed = !value;

                }
                RaisePropertyChanged("TaskAuthority");
            }
        }

        /// <summary>
        /// 任务是否允许重做
        /// </summary>
        public bool TaskRepeat
        {
            get { return _taskRepeat; }
            set { _taskRepeat = value; RaisePropertyChanged("TaskRepeat"); }
        }

	    /// <summary> 
	    /// 任务是否已停止作答
	    /// </summary> 
        public bool IsTaskEnd
        {
            get { return _isTaskEnd; }
            set { _isTaskEnd = value; RaisePropertyChanged("IsTaskEnd"); }
        }

	    /// <summary> 
	    /// 初始化任务要求视图
	    /// </summary> 
        private void InitTaskRequireView()
        {
            // Both tasks are required because the created view is configured with each of them
            // below.
            if (_teachTaskInfo == null||_teachChildTask==null)
                return;

            var serviceFactory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (serviceFactory == null) return;

            var teachServiceFactory = serviceFactory.GetTeachTaskViewService();
            if (teachServiceFactory == null) return;

            // The view is chosen by the child task's type, the exam-analysis show type and the
            // parent task's usage environment; a null result leaves TaskRequireView unchanged.
            var taskView = teachServiceFactory.GetChildView(_teachChildTask.TeachTaskType, TeachTaskShowType.ExamAnalyze, _teachTaskInfo.TeachTaskUsageEnvironment);
            if (taskView == null) return;

            // The view is marked as an answer view and given the class id before it receives the
            // task data.
            taskView.SetIsAnswerView(true);

            taskView.SetClassId(_classId);
            taskView.SetTeachTaskInfo(_teachTaskInfo);
            taskView.SetChildTaskInfo(_teachChildTask);

            // If the returned view is not a UserControl, the cast yields null and TaskRequireView
            // is set to null.
            TaskRequireView = taskView as UserControl;
        }

        /// <summary>
        /// 释放任务试题内容
        /// </summary>
        private void DisposeTaskRequireView()
        {
            if (TaskRequireView == null) return;

            // Only views implementing ITeachChildTaskView are disposed and cleared; any other
            // control stays assigned.
            var taskView = TaskRequireView as ITeachChildTaskView;
            if (taskView == null) return;

            taskView.Dispose();
            TaskRequireView = null;
        }

        /// <summary>
        /// 控件加载完成之后，需要执行相关的操作
        /// </summary>
        public void Loaded()
        {
            var taskEnvironment = ContextService.AddInDataCtx.Environment;

            // Depends on SetTeachTaskInfo and SetChildTaskInfo having run already; otherwise it
            // returns without creating a view.
            InitTaskRequireView();
        }

       
        /// <summary>
        /// 设置当前查看任务的总任务
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // Only stores the task. The toolbar and end-time state derived from it are computed in
            // SetChildTaskInfo, so this must be called before that method to affect them.
            _teachTaskInfo = teachTaskInfo;
        }
        /// <summary>
        /// 工具栏按钮可见性
        /// </summary>
        public Visibility ToolBtnVisibility
        {
            get { return _toolBtnVisibility; }
            set { _toolBtnVisibility = value; }
        }

        /// <summary>
        /// 工具栏按钮是否可用
        /// </summary>
        public bool ToolBtnEnable
        {
            get { return _toolBtnEnable; }
            set { _toolBtnEnable = value; }
        }

        /// <summary>
        /// 设置截止时间是否可见
        /// </summary>
        public Visibility EndTimeVisibility
        {
            get { return _endTimeVisibility; }
            set { _endTimeVisibility = value; RaisePropertyChanged("EndTimeVisibility"); }
        }

        /// <summary>
        /// 截止时间
        /// </summary>
        public string EndTimeTip
        {
            get { return _endTimeTip; }
            set { _endTimeTip = value; RaisePropertyChanged("EndTimeTip"); }
        }
        /// <summary>
        /// 设置任务所在班级的ID
        /// </summary>
        /// <param name="classId"></param>
        public void SetClassId(string classId)
        {
            // Used to pick this class's publish entry in SetChildTaskInfo and
            // ExportCommand_Execute, and sent as classId in every request built here.
            _classId = classId;
        }
        /// <summary>
        /// 设置任务详细数据
        /// </summary>
        /// <param name="teachChildTaskInfo"></param>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTask = teachChildTaskInfo;

            //总任务如果为检查资源作业，则不显示“修改”按钮
            if (_teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType == TeachTaskShowType.CheckResource)
            {
                // A parent task shown as a resource check hides the toolbar buttons; any other
                // show type, or no parent task at all, shows them.
                ToolBtnVisibility = Visibility.Collapsed;
            }
            else
            {
                ToolBtnVisibility = Visibility.Visible;
            }

            // Buttons are enabled only when the add-in runs in the Normal teach model.
            ToolBtnEnable = ContextService.AddInDataCtx.TeachModel == TeachModel.Normal;

            if (_teachTaskInfo == null)
            {
                EndTimeVisibility = Visibility.Collapsed;
                EndTimeTip = string.Empty;
            }
            else
            {
                // Tasks without a time limit show no deadline; otherwise the localized end-time
                // label is followed by ActiveEndTime in the "yyyy-MM-dd HH:mm" format.
                if (_teachTaskInfo.IsActiveTimeNoLimit)
                {
                    EndTimeVisibility = Visibility.Collapsed;
                    EndTimeTip = string.Empty;
                }
                else
                {
                    EndTimeVisibility = Visibility.Visible;
                    EndTimeTip = LanguageFactory.GetStringByKey("GlobalLanguage_EndTime") + _teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
                }
            }

            // Only the first publish entry whose ClassId equals _classId is applied. If no entry
            // matches, TaskAuthority, TaskRepeat and IsTaskEnd keep whatever values they already
            // held.
            foreach (var childTaskPublishClass in _teachChildTask.TeachTaskPublishClasses)
            {
                if (childTaskPublishClass.ClassId != _classId) continue;

                // Assigning through the property also updates EvaluteClosed on the statistics view
                // model when that view model exists.
                TaskAuthority = childTaskPublishClass.IsAllowEval;
                TaskRepeat = childTaskPublishClass.CanResubmit;

                // Only the exact status string "4" marks answering as ended; every other status,
                // including null, sets IsTaskEnd to false.
                if (childTaskPublishClass.PublishStatus == "4")
                {
                    IsTaskEnd = true;
                }
                else
                {
                    IsTaskEnd = false;
                }
                break;
            }
        }
        #region 导出答案统计
        /// <summary>
        /// 导出统计按钮命令
        /// </summary>
        private ICommand _exportCommand = null;
        public ICommand ExportCommand
        {
            get
            {
                // Created on first access and cached, so bindings always receive the same command
                // instance.
                return _exportCommand ?? (_exportCommand = new RelayCommand(ExportCommand_Execute));
            }
        }

        private void ExportCommand_Execute()
        {
            // Looks up the publish entry for this class to obtain its name; if no entry matches,
            // nothing is exported.
            var classInfo =
                _teachChildTask.TeachTaskPublishClasses.FirstOrDefault(
                    o => o.ClassId == _classId);

            if (classInfo == null)
                return;
            var recordService =
            CoreFactory.GetInstance().GetServiceFactory<ITaskRecordServiceFactory>().TaskRecordService;
            // The child task title and class name are passed along with the statistics view model.
            recordService.ExportAnswerStatice(AnswerStaticsViewModel, _teachChildTask.Title, classInfo.ClassName);
        }


        #endregion

        #region 任务查看权限和重做权限

        private ICommand _taskAuthorityCommand;
        private ICommand _taskRepeatCommand;

        public ICommand TaskAuthorityCommand
        {
            // Sends the Mutural property with the current TaskAuthority value, so the property
            // must already hold the desired state when the command runs.
            get { return _taskAuthorityCommand ?? (_taskAuthorityCommand = new RelayCommand(() => ModifyTaskAuthority(SetSubTaskPropertyType.Mutural.EnumToString(), TaskAuthority), CanTaskAuthorityCommand_Execute)); }
        }

        /// <summary>
        /// Once IsTaskEnd is true, the command reports that it cannot execute.
        /// </summary>
        private bool CanTaskAuthorityCommand_Execute()
        {
            return !IsTaskEnd;
        }

        public ICommand TaskRepeatCommand
        {
            // Same flow as TaskAuthorityCommand, but it sends the RepeatAnswer property with the
            // current TaskRepeat value.
            get { return _taskRepeatCommand ?? (_taskRepeatCommand = new RelayCommand(() => ModifyTaskAuthority(SetSubTaskPropertyType.RepeatAnswer.EnumToString(), TaskRepeat), CanTaskRepeatCommand_Execute)); }
        }

        private bool CanTaskRepeatCommand_Execute()
        {
            return !IsTaskEnd;
        }

        /// <summary> 
        /// 修改任务查看权限/检测手动结束后不能修改任务查看权限
        /// </summary>
        private void ModifyTaskAuthority(string operateType, bool isAllow)
        {
            // Without a child task there is no TaskId to address, so no request is sent.
            if (_teachChildTask == null) return;

            SetSubTaskPropertyReq setSubTaskPropertyReq = new SetSubTaskPropertyReq()
            {
                subCourseTaskId = _teachChildTask.TaskId,
                classId = _classId,
                type = operateType,
                isAllow = isAllow ? BooleanEnum.True.EnumToString() : BooleanEnum.False.EnumToString()
            };

            var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>();
            // The reply is handled in ModifyTaskAuthority_Callback, not in this method.
            jsonDataService.GetJsonData(setSubTaskPropertyReq, ModifyTaskAuthority_Callback, true);
        }

        /// <summary> 
        /// 修改任务查看权限回调/检测手动结束后不能修改任务查看权限回调
        /// </summary>
        private void ModifyTaskAuthority_Callback(bool isSuccess, SetSubTaskPropertyResp resp, Exception arg3)
        {
            // The UI work runs through AsyncInvokeUtils. On failure the generic retry text is
            // shown with the exception text appended, in the client or server message-box mode
            // depending on the add-in environment.
            AsyncInvokeUtils.Invoke(() =>
            {
                if (isSuccess == false)
                {
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Client)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetryed") + arg3, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Client);
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetryed") + arg3, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Server);
                    }
                    return;
                }

                // A success popup is shown only when isSuccess is true.
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OperationSuccess, true);
            });
        }


        #endregion

        #region 关闭作答

        private ICommand _endExercise;

        public ICommand EndExercise
        {
            // Can-execute is tied to IsTaskEnd through CanEndCurrentExercise.
            get { return _endExercise ?? (_endExercise = new RelayCommand(EndCurrentExercise, CanEndCurrentExercise)); }
        }

        public bool CanEndCurrentExercise()
        {
            return !IsTaskEnd;
        }

        /// <summary> 
        /// 手动结束作答
        /// </summary>
        private void EndCurrentExercise()
        {
            // The confirmation dialog uses the message-box mode that matches the environment. Only
            // Cancel stops the operation; any other result continues to the request.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Client)
            {
                if (MsgBoxService.ShowMsg(TaskRecordLanguageFactory.LanguageKeys.TaskRecord_EndExercise, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Client) ==
                    MsgResult.Cancel)
                {
                    return;
                }
            }
            else
            {
                if (MsgBoxService.ShowMsg(TaskRecordLanguageFactory.LanguageKeys.TaskRecord_EndExercise, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Server) ==
                    MsgResult.Cancel)
                {
                    return;
                }
            }

            // Ending is sent as the End property with isAllow set to true for this class and child
            // task.
            SetSubTaskPropertyReq setSubTaskPropertyReq = new SetSubTaskPropertyReq
            {
                classId = _classId,
                type = SetSubTaskPropertyType.End.EnumToString(),
                isAllow = BooleanEnum.True.EnumToString(),
                subCourseTaskId = _teachChildTask.TaskId,
            };

            var sendControlMessageService = BusinessLaunchCommonFactory.GetInstance().
                                            GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>();

            sendControlMessageService.GetJsonData(setSubTaskPropertyReq, EndExercise_Callback, true);

        }

        /// <summary> 
        /// 关闭当前作业回调
        /// </summary>
        private void EndExercise_Callback(bool isSuccess, SetSubTaskPropertyResp sendControlMessageResp, Exception arg3)
        {
            // On success, IsTaskEnd is set on the dispatcher, which turns off all three commands.
            // MSG_TASKENDED is then broadcast with the child task so other listeners can react.
            if (isSuccess)
            {
                DispatcherUtils.Invoke(() =>
                {
                    IsTaskEnd = true;
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                {
                    // When a response with a serverResult arrives, its resultMessage is used;
                    // otherwise the localized retry text is shown with the exception appended.
                    var errorMessage = sendControlMessageResp != null && sendControlMessageResp.serverResult != null
                        ? sendControlMessageResp.serverResult.resultMessage
                        : LanguageFactory.GetStringByKey("GlobalLanguage_OperationFailRetryed") + arg3;
                    if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Client)
                    {
                        // On failure the server's result message is shown when a response object
                        // arrived; otherwise the generic failure text is shown.
                        MsgBoxService.ShowMsg(errorMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Client);
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(errorMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.Server);
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// 发送试卷报告
        /// </summary>
        public bool RebackPublishPapper(bool bSendStandard,bool bSendMark,bool bSendAnalyse,out string errMsg)
        {
            // Each flag is sent as "1" when true and "0" when false. For example, sending only the
            // standard answer gives sendBackAnswer "1", sendBackResult "0" and sendBackNote "0".
            // The publish id is resolved from the child task for this class.
            var req = new RebackPublishReq
            {
                classId = _classId,
                publishId = TeachChildTaskInfo.GetPublisthId(_teachChildTask, _classId),
                sendBackNote = bSendAnalyse?"1":"0",
                sendBackAnswer = bSendStandard ? "1" : "0",
                sendBackResult = bSendMark ? "1" : "0"
            };

            var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RebackPublishReq, RebackPublishResp>();
            RebackPublishResp resp;
            // The call waits for the response. It returns the service's success flag, and errMsg
            // comes from the service; the response object itself is discarded.
            return jsonDataService.GetJsonData(req, out resp, out errMsg, true);
        }

        /// <summary>
        /// 设置比例题库相关的学生信息
        /// </summary>
        public void SetRatioStudentsInfo()
        {
            // Nothing is copied unless both view models exist. When they do, the statistics view
            // model receives the students reported by ClassResultViewModel.GetRationStudents.
            if (AnswerStaticsViewModel != null && ClassResultViewModel!=null)
            {
                AnswerStaticsViewModel.StudentsInRatioLib = ClassResultViewModel.GetRationStudents();
            }
        }
    }
}
