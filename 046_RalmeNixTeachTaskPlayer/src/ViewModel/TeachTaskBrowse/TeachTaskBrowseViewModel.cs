/*
 * Backs the task browse window. SetTeachTaskInfo keeps the caller's info for closing and displays
 * the object returned by CopyObject, with the requested child task selected. It also reads the
 * open type from AddInfo, which decides whether Edit is shown. Edit may first ask for
 * confirmation. It then either closes the original info, for the Parent open type, or opens a
 * Create-mode copy as a dialog in the player service over the owning window. Close always closes
 * the original info.
 */
using AddinService.Enum.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskBrowse
{
    /// <summary>
    /// 教学任务浏览窗口上下文
    /// </summary>
    public class TeachTaskBrowseViewModel : ViewModelBase
    {
        #region privatefield
        /// <summary>
        /// 浏览打开类型
        /// </summary>
        TaskBroweOpenType _taskBroweOpenType = TaskBroweOpenType.Parent;
        /// <summary>
        /// 初始化TeachTaskInfo对象
        /// </summary>
        private TeachTaskInfo _initTaskInfo;
        /// <summary>
        /// 当前教学任务数据
        /// </summary>
        private TeachTaskInfo _currentTeachTaskInfo = null;
        /// <summary>
        /// 当前选择的教学任务下级任务数据
        /// </summary>
        private TeachChildTaskInfo _selecedChildTaskInfo = null;
        /// <summary>
        /// 是否下属唯一子任务
        /// </summary>
        private bool _isOnlyOneChildTask;
        /// <summary>
        /// 编辑按钮的可视性
        /// </summary>
        private Visibility _editVisibility;
        #endregion

        #region constructor
        #endregion

        #region propertyfield
        /// <summary>
        /// 当前教学任务数据属性
        /// </summary>
        public TeachTaskInfo CurrentTeachTaskInfo
        {
            // Holds the result of JsonConvertUtils.CopyObject rather than the info passed in.
            // Close and the Parent edit path act on the passed-in info instead.
            get { return _currentTeachTaskInfo; }
            set
            {
                _currentTeachTaskInfo = value;
                RaisePropertyChanged(() => CurrentTeachTaskInfo);
            }
        }
        /// <summary>
        /// 当前选择的教学任务下级任务信息
        /// </summary>
        public TeachChildTaskInfo SelecedChildTaskInfo
        {
            get
            {
                return _selecedChildTaskInfo;
            }
            set
            {
                _selecedChildTaskInfo = value;
                RaisePropertyChanged(() => SelecedChildTaskInfo);
            }
        }
        /// <summary>
        /// 是否只有一个子任务
        /// </summary>
        public bool IsOnlyOneChildTask
        {
            get { return _isOnlyOneChildTask; }
            set
            {
                _isOnlyOneChildTask = value;
                RaisePropertyChanged(() => IsOnlyOneChildTask);
            }
        }
        /// <summary>
        /// 编辑按钮的可见性
        /// </summary>
        public Visibility EditVisibility
        {
            get { return _editVisibility; }
            set
            {
                _editVisibility = value;
                RaisePropertyChanged(() => EditVisibility);
            }
        }
        #endregion
    
        #region render
        #endregion

        #region method
        #region command

        #region editcommand
        /// <summary>
        /// 编辑按钮命令
        /// </summary>
        ICommand _editCommand;
        /// <summary>
        /// 编辑按钮命令属性
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return _editCommand ?? (_editCommand = new RelayCommand(EditCommand_Execute));
            }
        }
        /// <summary>
        /// 编辑按钮的命令执行事件
        /// </summary>
        private void EditCommand_Execute()
        {
            // Does nothing until SetTeachTaskInfo has set a current task.
            if (CurrentTeachTaskInfo != null)
            {
                // Status values 2, 3 and 4 ask for confirmation in a top-most box. Cancel ends the
                // edit before any other step.
                if (CurrentTeachTaskInfo.Status == "2" || CurrentTeachTaskInfo.Status == "3" || CurrentTeachTaskInfo.Status == "4")
                {
                    string title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
                    if (BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TaskPublishedContinueEdit"), MsgButton.OkCancel, title, ShowModes.TopMost) == MsgResult.Cancel)
                    {
                        return;
                    }
                }
                //判断是否向家长平台发送教学任务。
                if (this._taskBroweOpenType == TaskBroweOpenType.Parent)
                {
                    // With the Parent open type, Edit only closes the original info and opens no
                    // editor. InitOpenType sets Parent only when AddInfo held it.
                    _initTaskInfo.Close();
                    return;
                }
                // ownWindow stays null when no OwnWindowService is set, and ShowAsDialog then
                // receives null.
                Window ownWindow = null;
                if (OwnWindowService != null)
                {
                    ownWindow = OwnWindowService.GetOwnWindow();
                }
                
                //处理传递复制TeachTaskModel对象"
                TeachTaskInfo t1 = JsonConvertUtils.CopyObject<TeachTaskInfo>(CurrentTeachTaskInfo);
                // The copy is switched to Create while CurrentTeachTaskInfo stays unchanged. In
                // the panel's Loaded, a Create info with a non-empty TaskId gets the edit title.
                t1.TeachTaskShowType = TeachTaskShowType.Create;
                // The browser is opened in the prepare centre only, and only the prepare service shows a dialog.
                t1.TeachTaskUsageEnvironment = TeachTaskUsageEnvironment.PrepareCenter;
                // The service is fetched through the core service factory with the current lesson
                // package, an empty string and 0. The dialog is shown over ownWindow.
                CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.TeachTaskPlayer.ITeachTaskPlayerServiceFactory>(null).GetTeachTaskPlayerService(t1,
                    ContextService.CurrentLessonPackage, "", 0).ShowAsDialog(ownWindow); 
            }
        }
        #endregion

        #region closecommand
        /// <summary>
        /// 关闭按钮命令
        /// </summary>
        ICommand _closeCommand;
        /// <summary>
        /// 关闭按钮命令属性
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_Execute));
            }
        }
        /// <summary>
        /// 关闭命令执行事件
        /// </summary>
        private void CloseCommand_Execute()
        {
            // Close acts on the info originally passed in, not on the displayed object. Before
            // SetTeachTaskInfo has run, it does nothing.
            if (_initTaskInfo != null)
            {
                _initTaskInfo.Close();
            }
        }
        #endregion
        #endregion

        #region private methods

        /// <summary>
        /// 初始化编辑按钮的显示
        /// </summary>
        /// <param name="obj"></param>
        private void InitOpenType(object obj)
        {
            // A null AddInfo means PrepareTeach, with Edit shown.
            if (obj == null)
            {
                _taskBroweOpenType = TaskBroweOpenType.PrepareTeach;
                EditVisibility = Visibility.Visible;
                return;
            }
            try
            {
                // If AddInfo cannot be unboxed to TaskBroweOpenType, the cast throws, and the
                // catch falls back to PrepareTeach with Edit shown.
                _taskBroweOpenType = (TaskBroweOpenType)obj;
                // Only Student and History hide Edit. Every other type, Parent included, shows it.
                if (_taskBroweOpenType == TaskBroweOpenType.Student || _taskBroweOpenType == TaskBroweOpenType.History)
                {
                    EditVisibility = Visibility.Collapsed;
                }
                else
                {
                    EditVisibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                _taskBroweOpenType = TaskBroweOpenType.PrepareTeach;
                EditVisibility = Visibility.Visible;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// 设置当前页面信息
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        /// <param name="childTaskIndex"></param>
        public void SetTeachTaskInfo(AddinService.Model.TeachTask.TeachTaskInfo teachTaskInfo, int childTaskIndex, bool bRefresh = false)
        {
            // With bRefresh true the first info is kept. Close and the Parent edit path still act
            // on it while the display is rebuilt from the new info.
            if (!bRefresh)
            {
                _initTaskInfo = teachTaskInfo;
            }
            AddinService.Model.TeachTask.TeachTaskInfo t1 = JsonConvertUtils.CopyObject<AddinService.Model.TeachTask.TeachTaskInfo>(teachTaskInfo);
            CurrentTeachTaskInfo = t1;
            // The open type is read again from the passed-in info's AddInfo on every call,
            // refreshes included.
            InitOpenType(teachTaskInfo.AddInfo);

            //空指针检查
            if (CurrentTeachTaskInfo.TeachChildTaskInfos.Count == 0)
            {
                // With no child tasks, SelecedChildTaskInfo, IsOnlyOneChildTask and
                // IsChildExpanded keep their previous values.
                return;
            }

            //如果只有1个子任务，子任务标题显示教学任务标题
            TeachChildTaskInfo tempChildTaskInfo = CurrentTeachTaskInfo.TeachChildTaskInfos[0];
            if (CurrentTeachTaskInfo.TeachChildTaskInfos.Count == 1)
            {
                // A single child task takes the task's title. The change is made on
                // CurrentTeachTaskInfo's child, not on the caller's info.
                tempChildTaskInfo.Title = CurrentTeachTaskInfo.TaskTitle;
            }
            // An index past the end falls back to the first child. With 3 children and
            // childTaskIndex 5, 2 < 5, so child 0 is selected; with index 1, child 1 is selected.
            SelecedChildTaskInfo = (CurrentTeachTaskInfo.TeachChildTaskInfos.Count - 1) < childTaskIndex ? tempChildTaskInfo : CurrentTeachTaskInfo.TeachChildTaskInfos[childTaskIndex];

            IsOnlyOneChildTask = CurrentTeachTaskInfo.TeachChildTaskInfos.Count == 1;
            // Child tasks are shown collapsed when there is only one and expanded when there are
            // several.
            if (IsOnlyOneChildTask)           
            {
                CurrentTeachTaskInfo.IsChildExpanded = false;
            }
            else
            {
                CurrentTeachTaskInfo.IsChildExpanded = true;
            }
        }
        #endregion
        #endregion
    }
}
