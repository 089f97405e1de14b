/*
 * Backs the view that shows one child task's results for one class, including its answer list,
 * ranking view, and the task's answer-mode display. The host sets the class id, the task group and
 * the child task, then calls Loaded to build the task display; InitAnswerListView and
 * InitWorkRankView build the other two panels from the same stored ids. Two commands change the
 * task on the server: one toggles repeat submission and one ends the task. Each updates local
 * state only after the request succeeds. Dispose releases the task display, the answer list and
 * the ranking view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTask;
using AddinService.Interface.TeachTaskPlayer.Service;
using AddinService.Message;
using AddinService.Model.SystemConfig;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using RalmeNix.JsonModel.Task.SetSubTaskProperty;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 作业结果ViewModel
    /// </summary>
    public class WorkTaskResultViewModel : ViewModelBase
    {
        #region var

        /// <summary>
        /// Passed unchanged into WorkTaskAnswerListViewModel when the answer list is built.
        /// </summary>
        public string _layerKey { get; set; }

        /// <summary>
        /// 参与统计按钮是否显示
        /// </summary>
        private Visibility _btnVisibility;

        /// <summary>
        /// 习题组实体
        /// </summary>
        private TeachTaskInfo _teachTaskInfo;

        /// <summary>
        /// 子习题实体
        /// </summary>
        private TeachChildTaskInfo _teachChildTask;

        /// <summary>
        /// 进入作业批阅的班级id
        /// </summary>
        private string _classId;

        /// <summary>
        /// 课节ID
        /// </summary>
        private string _catalogId;

        /// <summary>
        /// 题目是否重复提交
        /// </summary>
        private bool _canResubmit;

        /// <summary>
        /// 教学任务显示页面
        /// </summary>
        private UserControl _taskRequireView;

        /// <summary>
        /// 作业列表试图
        /// </summary>
        private WorkTaskAnswerListViewModel _answerListViewModel;

        /// <summary>
        /// 作业排行榜
        /// </summary>
        private WorksRankingView _workRankView;

        /// <summary>
        /// 是否显示排行
        /// </summary>
        public bool _isOperatorVisiable;
        #endregion

        #region ViewModelProperty

        /// <summary>
        /// Set in InitTaskRequireView from the module configuration, so it holds its default until
        /// Loaded has built the task display.
        /// </summary>
        public Visibility BtnVisibility
        {
            get { return _btnVisibility; }
            set
            {
                _btnVisibility = value;
                RaisePropertyChanged("BtnVisibility");
            }
        }

        /// <summary>
        /// 是否可重复提交
        /// </summary>
        public bool CanResubmit
        {
            get { return _canResubmit; }
            set { _canResubmit = value; RaisePropertyChanged("CanResubmit"); }
        }

        /// <summary>
        /// 教学任务的显示页面
        /// </summary>
        public UserControl TaskRequireView
        {
            get { return _taskRequireView; }
            set { _taskRequireView = value; RaisePropertyChanged("TaskRequireView"); }
        }
        /// <summary>
        /// 作业列表ViewModel
        /// </summary>
        public WorkTaskAnswerListViewModel AnswerListViewModel
        {
            get { return _answerListViewModel; }
            set
            {
                _answerListViewModel = value;
                RaisePropertyChanged("AnswerListViewModel");
            }
        }

        /// <summary>
        /// 排行榜
        /// </summary>
        public WorksRankingView WorkRankView
        {
            get { return _workRankView; }
            set
            {
                _workRankView = value;
                RaisePropertyChanged("WorkRankView");
            }
        }

        /// <summary>
        /// 显示排行和操作按钮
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
        #endregion

        #region Comand

        private ICommand _closeCommand;

        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            // The command is created on first access and reused afterwards.
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute)); }
        }

        private ICommand _canResubmitCommand;

        /// <summary>
        /// 重复提交设置命令
        /// </summary>
        public ICommand CanResubmitCommand
        {
            get
            {
                return _canResubmitCommand ?? (_canResubmitCommand = new RelayCommand(
                    CanResubmitCommandExec, CanResubmitCommandCanExec));
            }
        }

        /// <summary>
        /// Both commands share this check. They are enabled only when a child task is set, its
        /// status for the current class is not "4", and the teach model is not MicroClassTeach.
        /// WorkTaskEndCommandExec writes status "4" after ending a task, which disables both
        /// commands from then on.
        /// </summary>
        private bool CanResubmitCommandCanExec()
        {

            return _teachChildTask != null && !"4".Equals(TeachChildTaskInfo.GetStatus(_teachChildTask, _classId))
                && !(ContextService.AddInDataCtx.TeachModel == TeachModel.MicroClassTeach);
        }

        private void CloseCommand_Execute()
        {
            // Without a task group set, the command does nothing.
            if (_teachTaskInfo != null)
                _teachTaskInfo.Close();
        }
        private void CanResubmitCommandExec()
        {
            // The current CanResubmit value is sent as the new setting as it stands; the command
            // does not invert it. For example, if CanResubmit is true, the request goes out with
            // isAllow "1".
            bool canResubmit = CanResubmit;
            //提交请求
            if (ModifyTaskAuthority(_teachChildTask.TaskId, _classId, "1", canResubmit))
            {
                // Local copies change only after the server accepts the change, so a failed
                // request leaves the answer list and the stored flag as they were.
                if (AnswerListViewModel != null) { AnswerListViewModel.CanResubmit = canResubmit; }
                // The flag is stored per class on the child task, and SetChildTaskInfo reads it
                // back through GetCanResubmit.
                TeachChildTaskInfo.SetCanResubmit(_teachChildTask, _classId, canResubmit);
                string msg = canResubmit ? 
                    LanguageFactory.GetStringByKey("GlobalLanguage_EnableDuplicateAnswerSuccess")
                    : LanguageFactory.GetStringByKey("GlobalLanguage_DisableDuplicateAnswerSuccess");
                MsgBoxService.ShowPopupMsg(msg, true);
            }
        }



        private ICommand _workTaskEndCommand;

        /// <summary>
        /// 作业结束命令
        /// </summary>
        public ICommand WorkTaskEndCommand
        {
            get
            {
                // It reuses the repeat-submission check, so ending is disabled once the status for
                // this class is "4".
                return _workTaskEndCommand ?? (_workTaskEndCommand = new RelayCommand(
                    WorkTaskEndCommandExec, CanResubmitCommandCanExec));
            }
        }
        private void WorkTaskEndCommandExec()
        {
            //提交请求
            if (ModifyTaskAuthority(_teachChildTask.TaskId, _classId, "3", false))
            {
                // Other modules are told the task has ended, with the child task as the payload,
                // before local state changes.
                var messangerService = CoreFactory.GetInstance().GetMessangerService();
                messangerService.GetMessanger().NotifyColleagues(TeachTaskMsg.MSG_TASKENDED, _teachChildTask);
                if (AnswerListViewModel != null) { AnswerListViewModel.SetEndStatus(); }

                // Status "4" makes CanResubmitCommandCanExec return false for both commands.
                TeachChildTaskInfo.SetStatus(_teachChildTask, _classId, "4");
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("WorksLibrary_EndTaskSuccess"), true);
            }
        }
        #endregion

        #region Private Method

        /// <summary>
        /// 修改作业权限
        /// </summary>
        /// <param name="subTaskId"></param>
        /// <param name="cId"></param>
        /// <param name="operateType"></param>
        /// <param name="isAllow"></param>
        /// <returns></returns>
        private bool ModifyTaskAuthority(string subTaskId, string cId, string operateType, bool isAllow)
        {
            //提交请求
            SetSubTaskPropertyReq req = new SetSubTaskPropertyReq()
            {
                subCourseTaskId = subTaskId,
                classId = cId,
                type = operateType,
                isAllow = isAllow ? "1" : "0",
            };
            // The operation type is "1" for the repeat-submission setting and "3" for ending the
            // task. isAllow is sent as "1" or "0".
            string resultMsg;
            SetSubTaskPropertyResp resp;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetSubTaskPropertyReq, SetSubTaskPropertyResp>();
            bool isSuccess = service.GetJsonData(req, out resp, out resultMsg, true);
            // On failure a generic popup appears and false is returned, so neither caller touches
            // local state.
            if (!isSuccess)
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFail"), true);
            return isSuccess;
        }

        /// <summary>
        /// 初始化教学任务的显示界面
        /// </summary>
        private void InitTaskRequireView()
        {
            // Any missing piece returns early, leaving TaskRequireView and BtnVisibility
            // unchanged.
            if (_teachTaskInfo == null || _teachChildTask == null) return;
            var tService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>();
            if (tService == null) return;
            ITeachTaskViewService vService = tService.GetTeachTaskViewService();
            if (vService == null) return;
            // The view is chosen by child task type, answer-view mode and the task group's usage
            // environment.
            ITeachChildTaskView iView = vService.GetChildView(_teachChildTask.TeachTaskType, TeachTaskShowType.AnswerView, _teachTaskInfo.TeachTaskUsageEnvironment);
            if (iView == null) return;
            // The view is fully configured before it is published through TaskRequireView.
            iView.SetIsAnswerView(true);
            iView.SetClassId(_classId);
            iView.SetTeachTaskInfo(_teachTaskInfo);
            iView.SetChildTaskInfo(_teachChildTask);
            #region 控制参与统计按钮是否显示
            // Both dictionary lookups use the indexer, which throws if the module or function key
            // is absent from the configuration.
            Dictionary<ModuleKey, ModuleConfigModel> settings = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            bool isLoad = settings[ModuleKey.DifferentiatedTeaching].FunctionSettings[FunctionKey.AnswerAndCommentList].IsLoad;
            if (isLoad) { BtnVisibility = Visibility.Visible; }
            else { BtnVisibility = Visibility.Collapsed; }
            #endregion
            // If the returned view is not a UserControl, the cast yields null and no display is
            // shown.
            TaskRequireView = iView as UserControl;
        }

        /// <summary>
        /// 释放教学任务界面
        /// </summary>
        private void DisposeTaskRequireView()
        {
            // Only a view that implements ITeachChildTaskView is disposed and cleared; any other
            // content stays assigned.
            if (TaskRequireView == null) return;
            var childTaskView = TaskRequireView as ITeachChildTaskView;
            if (childTaskView == null) return;
            childTaskView.Dispose();
            TaskRequireView = null;
        }

        /// <summary>
        /// 初始化答题情况
        /// </summary>
        public void InitAnswerListView()
        {
            // This reads _teachChildTask.TaskId, so the child task must be set first. It also uses
            // the catalog id computed in SetChildTaskInfo.
            AnswerListViewModel = new WorkTaskAnswerListViewModel(_teachTaskInfo, _teachChildTask, _catalogId, _classId, _teachChildTask.TaskId, _layerKey);
        }

        /// <summary>
        /// 初始化排行榜view
        /// </summary>
        public void InitWorkRankView()
        {
            // The ranking view is built from the catalog id derived in SetChildTaskInfo, so it is
            // empty until that method has run.
            WorkRankView = new WorksRankingView(_catalogId, true);
        }
        #endregion

        #region PublicMethod

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            // This only stores the task group; nothing is rebuilt until Loaded or the Init methods
            // are called.
            _teachTaskInfo = teachTaskInfo;
        }

        /// <summary>
        /// 设置习题信息
        /// </summary>
        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            // The catalog id and repeat-submission flag are read for _classId, so SetClassId must
            // be called before this method for the right class to be used.
            _teachChildTask = teachChildTaskInfo;
            _catalogId = TeachChildTaskInfo.GetCatalogId(_teachChildTask, _classId);
            CanResubmit = TeachChildTaskInfo.GetCanResubmit(_teachChildTask, _classId);
        }

        /// <summary>
        /// 设置班级Id
        /// </summary>
        public void SetClassId(string id)
        {
            // Later calls do not refresh the catalog id or resubmit flag already read in
            // SetChildTaskInfo.
            _classId = id;
        }

        public void Loaded()
        {
            // Ranking and operation controls are hidden when the task group is shown in
            // StudentAnswer mode. This reads _teachTaskInfo, so SetTeachTaskInfo must be called
            // first.
            IsOperatorVisiable = _teachTaskInfo.TeachTaskShowType != TeachTaskShowType.StudentAnswer;
            //初始化习题作答界面
            InitTaskRequireView();
        }
        public override void Dispose()
        {
            // Each child resource is released only if it was created, since the Init methods may
            // not all have been called.
            base.Dispose();
            DisposeTaskRequireView();
            if (AnswerListViewModel != null) { AnswerListViewModel.Dispose(); }
            if (WorkRankView != null) { WorkRankView.Dispose(); }
        }
        #endregion
    }
}
