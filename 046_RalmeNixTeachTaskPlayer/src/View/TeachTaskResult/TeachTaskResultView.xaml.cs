/*
 * Code-behind for a teach-task result view that is registered through TeachTaskContract attributes
 * for five combinations of show type, usage environment and show model. The setters for task info,
 * class id and child index only store values, and Loaded passes them with LayerKey and an
 * owner-window service to the view model this control owns. Values set after Loaded therefore do
 * not reach the view model through this code. Mouse handlers toggle the expansion of tasks that
 * have more than one child and hide the task list. Selecting a child task forwards it, with the
 * class id, to the view model, and Closing and Dispose are relayed the same way.
 */
using System.Windows.Controls;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskResult;
using System.ComponentModel;
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using RalmeNix.UIResources.Controls;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskResult
{
    /// <summary>
    /// 授课内容区
    /// </summary>
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.AnswerAssignment, TeachTaskUsageEnvironment.PrepareCenter)] // 029 TaskListViewModel: the answers of a class
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.TaskListLook, TeachTaskUsageEnvironment.PrepareLessonDetail)] // 051 PrepareHomePageViewModel: the task list of a class
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.SignelPreview, TeachTaskUsageEnvironment.Student)] // 051 TeachHistoryDetailView: a task of a taught lesson
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.OnlyChildTask, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)] // 011 MainWindow: a task in class
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.OnlyChildTask, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)] // 011 MainWindow: a task in class, answer mode
    public partial class TeachTaskResultView : UserControl, ITeachTaskView
    {
        /// <summary>
        /// Created once in the constructor and set as DataContext, so the bindings and these
        /// handlers share one instance.
        /// </summary>
        private readonly TeachTaskResultViewModel _teachTaskResultViewModel;

        public TeachTaskResultView()
        {
            InitializeComponent();
            _teachTaskResultViewModel = new TeachTaskResultViewModel();

            this.DataContext = _teachTaskResultViewModel;
        }

        /// <summary>
        /// Toggles the child list of the clicked task header; the Grid's Tag must hold the
        /// TeachTaskInfo, or the click does nothing.
        /// </summary>
        private void GridBigTitle_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            var taskInfo = grid.Tag as TeachTaskInfo;
            if (taskInfo == null)
            {
                return;
            }
            // A task with no children or exactly one child has nothing to expand: Count 1 returns
            // here, while Count 2 toggles IsChildExpanded.
            if (taskInfo.TeachChildTaskInfos == null || taskInfo.TeachChildTaskInfos.Count <= 1)
            {
                return;
            }
            taskInfo.IsChildExpanded = !taskInfo.IsChildExpanded;
        }

        private void LbChildTask_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var lb = sender as AiListBox;
            if (lb == null)
            {
                return;
            }
            var childTaskInfo = lb.SelectedItem as TeachChildTaskInfo;
            if (childTaskInfo == null)
            {
                return;
            }
            // _classId is whatever SetClassId stored, or null if SetClassId was never called.
            _teachTaskResultViewModel.SelecedChildTaskInfoChanged(_classId, childTaskInfo);
        }

        /// <summary>
        /// Sets LayerKey and the owner service before SetTeachTaskInfo; fields that were never set
        /// are sent as null or 0.
        /// </summary>
        private void TeachTaskResultView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _teachTaskResultViewModel.LayerKey = LayerKey;
            _teachTaskResultViewModel.OwnWindowService = new GetOwnWindowService(this);
            _teachTaskResultViewModel.SetTeachTaskInfo(_currentTeachTaskInfo, _classId, _childIndex);
        }

        /// <summary>
        /// 设置通栏信息
        /// </summary>
        /// <param name="teachTaskInfo"></param>
        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _currentTeachTaskInfo = teachTaskInfo;
        }

        private TeachTaskInfo _currentTeachTaskInfo;
        private int _childIndex;
        
        /// <summary>
        /// 设置打开子页码
        /// </summary>
        /// <param name="index"></param>
        public void SetOpenChildIndex(int index)
        {
            _childIndex = index;
        }

        private string _classId;

        /// <summary>
        /// 设置班级
        /// </summary>
        /// <param name="classId"></param>
        public void SetClassId(string classId)
        {
            _classId = classId;
        }

        #region ITeachTaskView 成员

        /// <summary>
        /// 获取UI对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;

        #endregion

        /// <summary>
        /// 创建链接
        /// </summary>
        public string LayerKey { get; set; }

        /// <summary>
        /// Relays the host's closing notification, with the same CancelEventArgs, to the view
        /// model.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            _teachTaskResultViewModel.Closing(sender, e);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            _teachTaskResultViewModel.Dispose();
        }

        private void GrdSmallTitle_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the small title hides the task list in every case.
            _teachTaskResultViewModel.IsShowTaskList = false;
        }

        private void GridTask_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var currentTaskInfo = _teachTaskResultViewModel.CurrentTeachTaskInfo;
            // While the current task has more than one child the list stays open so a child can be
            // picked; a null task, no children or a single child lets the click hide it.
            if (currentTaskInfo != null && currentTaskInfo.TeachChildTaskInfos != null &&
                currentTaskInfo.TeachChildTaskInfos.Count > 1)
            {
                return;
            }
            _teachTaskResultViewModel.IsShowTaskList = false;
        }
    }
}
