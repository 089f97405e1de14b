/*
 * Shows a teaching task with its list of child tasks and an embedded ChildTaskBrowse view for the
 * selected child. SetTeachTaskInfo and SetOpenChildIndex only store their values. The Loaded
 * handler passes those values to the TeachTaskBrowseViewModel and hands the view model's current
 * task to ChildTaskBrowse, so both setters must run before the control loads. While it is alive,
 * the view listens for the task-saved message and, for the task it shows, rebuilds itself from the
 * saved data with the first child selected.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.Service;
using RalmeNix.TeachTaskPlayer.ViewModel.TeachTaskBrowse;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.UIResources.Controls;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.TeachTaskBrowse
{
    /// <summary>
    /// TeachTaskBorwseView.xaml 的交互逻辑
    /// </summary>
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.FixedBrowse, TeachTaskUsageEnvironment.Browse)] // 046 TeachTaskEditViewModel: Browse from the editor
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.Review, TeachTaskUsageEnvironment.PrepareCenter)] // 029 TaskListViewModel: preview and wrong-answer training
    [TeachTaskContract(TeachTaskType.TeachTask, TeachTaskShowType.Scratch, TeachTaskUsageEnvironment.PrepareLessonDetail)] // 051 PrepareHomePageViewModel: a task of the task folder
    public partial class TeachTaskBorwseView : UserControl, ITeachTaskView
    {
        #region Members

        /// <summary>
        /// Created in the constructor and bound as DataContext; RefreshView and the child view read
        /// its CurrentTeachTaskInfo.
        /// </summary>
        private readonly TeachTaskBrowseViewModel _teachTaskBrowseViewModel;
        /// <summary>
        /// These hold the setters' values until the Loaded handler applies them.
        /// </summary>
        private TeachTaskInfo _currentTeachTaskInfo;
        private int _childIndex;

        #endregion

        #region Constructor

        public TeachTaskBorwseView()
        {
            InitializeComponent();
            _teachTaskBrowseViewModel = new TeachTaskBrowseViewModel();
            this.DataContext = _teachTaskBrowseViewModel;
            // Saved-task messages reach this view from creation until Dispose unregisters it.
            RegisterMessage();
        }

        #endregion

        #region Events Handler

        /// <summary>
        /// Toggles the child list of the task held in the clicked header's Tag. A task with no
        /// children or a single child is left as it is, while a task with two or more children
        /// flips IsChildExpanded on each click.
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
            if (taskInfo.TeachChildTaskInfos == null || 1 >= taskInfo.TeachChildTaskInfos.Count)
            {
                return;
            }
            taskInfo.IsChildExpanded = !taskInfo.IsChildExpanded;
        }

        private void LbChildTask_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as AiListBox;
            if (listBox == null)
            {
                return;
            }

            // Clearing the selection gives a null item, which is ignored, so the child view keeps
            // the last child.
            var childTaskInfo = listBox.SelectedItem as TeachChildTaskInfo;
            if (childTaskInfo == null)
            {
                return;
            }

            ChildTaskBrowse.SetChildTaskInfo(childTaskInfo);
        }

        private void TeachTaskBorwseView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _teachTaskBrowseViewModel.OwnWindowService = new GetOwnWindowService(this);
            // If the setters were never called, this passes a null task and index 0.
            _teachTaskBrowseViewModel.SetTeachTaskInfo(_currentTeachTaskInfo, _childIndex, false);
            // Reads back the view model's CurrentTeachTaskInfo rather than the stored field, so
            // the child view sees whatever the view model holds.
            ChildTaskBrowse.SetTeachTaskInfo(_teachTaskBrowseViewModel.CurrentTeachTaskInfo);
        }

        #endregion

        #region Private Methods

        private void RegisterMessage()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // The view itself is the registration token, which UnRegisterMessage uses to remove
            // its handler.
            messager.Register<CourseTaskInfoQuery>(TeachTaskMsg.MSG_TASKSAVED, RefreshView, this);
        }

        private void UnRegisterMessage()
        {
            var messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(TeachTaskMsg.MSG_TASKSAVED, this);
        }

        /// <summary>
        /// Ignores a message that is null, has no courseTaskId, or carries a taskCode different
        /// from the shown task's. Otherwise it converts the message, loads the result into the view
        /// model at child index 0, and passes the task and its first child to the child view.
        /// </summary>
        private void RefreshView(CourseTaskInfoQuery taskQ)
        {
            if (taskQ == null)
            {
                return;
            }
            // Precondition: CurrentTeachTaskInfo is set, which holds after the Loaded handler has
            // run.
            if (string.IsNullOrEmpty(taskQ.courseTaskId)
                || taskQ.taskCode != _teachTaskBrowseViewModel.CurrentTeachTaskInfo.TaskCode)
            {
                return;
            }

            var taskInfo = new TaskModelConverterService().TaskInfoRespConverterToTeachTaskInfo(taskQ);
            if (taskInfo == null)
            {
                return;
            }
            _teachTaskBrowseViewModel.SetTeachTaskInfo(taskInfo, 0, true);
            ChildTaskBrowse.SetTeachTaskInfo(_teachTaskBrowseViewModel.CurrentTeachTaskInfo);
            // Index 0 matches the index given to the view model above, and the converted task
            // needs at least one child here.
            ChildTaskBrowse.SetChildTaskInfo(_teachTaskBrowseViewModel.CurrentTeachTaskInfo.TeachChildTaskInfos[0]);
        }

        #endregion

        #region Implementation of ITeachTaskView

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _currentTeachTaskInfo = teachTaskInfo;
        }

        public void SetOpenChildIndex(int index)
        {
            _childIndex = index;
        }

        public void SetClassId(string classId)
        {
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        #endregion

        #region Implementation of ITeachTaskBase

        public event CloseEventHandler CloseEvent;

        public string LayerKey { get; set; }

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        public void Dispose()
        {
            // Unregistering first stops save messages from reaching RefreshView while the child
            // view and view model are being disposed.
            UnRegisterMessage();
            ChildTaskBrowse.Dispose();
            _teachTaskBrowseViewModel.Dispose();
        }

        #endregion
    }
}
