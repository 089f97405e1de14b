/*
 * Topic task browser that hosts a task-content view and a result list, registered as the Single
 * view for Topic tasks in several usage environments. The host passes in the class id, task info
 * and child task info through the setters before the control loads. On Loaded it builds a
 * Student-type child view from the player service factory, places it in the first tab, and then
 * initialises the view model with the same values. The result list's AutoDataTimer is switched on
 * and off by tab selection and by the top-layer messenger message. Dispose stops the timer, then
 * disposes the view model and the embedded child view.
 */
namespace RalmeNix.Topic.View
{
    using AddinService.Attributes.TeachTask;
    using AddinService.Enum.TeachTask;
    using AddinService.EventHandler.Resource;
    using AddinService.Interface.TeachTask;
    using AddinService.Interface.TeachTaskPlayer;
    using AddinService.Message;
    using AddinService.Model.TeachTask;
    using RalmeNix.Core;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// TopicTaskBrowerView.xaml 的交互逻辑
    /// </summary>
    // 046 TeachTaskResultViewModel shows each child task as Single, in the environment and model of the task it hosts:
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareLessonDetail)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.Student)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess, TeachTaskShowModel.OnlyShowResource)]
    public partial class TopicTaskBrowerView : UserControl, ITeachChildTaskView
    {
        /// <summary>
        /// These fields are only stored by the setters and read once at Loaded, so the host must
        /// call the setters before the control loads.
        /// </summary>
        private string _classId;
        private TeachTaskInfo _teachTaskInfo;
        private TeachChildTaskInfo _teachChildTask;

        public TopicTaskBrowerView()
        {
            this.InitializeComponent();
            // The handlers below cast DataContext back to this view model type and return silently
            // when the cast fails.
            this.DataContext = new ViewModel.TopicTaskBrowerViewModel();
            // The message payload is the key of whichever layer is now on top. This instance is
            // the recipient token.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
        }

        /// <summary>
        /// Compares the payload with LayerKey to decide whether this view is the one on top.
        /// </summary>
        private void TopLayerChangedCallback(string s)
        {
            ViewModel.TopicTaskBrowerViewModel viewModel = this.DataContext as ViewModel.TopicTaskBrowerViewModel;
            if (null == viewModel)
            {
                return;
            }
            if (s.Equals(LayerKey))
            {
                // Refresh resumes only when the result tab (index 1) is showing and the timer
                // exists but is stopped.
                if (ResultTab.SelectedIndex == 1 && viewModel.ResultListViewModel != null &&
                viewModel.ResultListViewModel.AutoDataTimer != null &&
                !viewModel.ResultListViewModel.AutoDataTimer.Enabled)
                {
                    // The result list is switched back to its list style before polling resumes.
                    if (ResultListView.RbListStyle.IsChecked == false)
                    {
                        ResultListView.RbListStyle.IsChecked = true;
                    }
                    viewModel.ResultListViewModel.AutoDataTimer.Enabled = true;
                }
            }
            else
            {
                // Any other layer on top pauses polling, so a hidden view stops refreshing.
                if (viewModel.ResultListViewModel != null && viewModel.ResultListViewModel.AutoDataTimer != null && viewModel.ResultListViewModel.AutoDataTimer.Enabled)
                {
                    viewModel.ResultListViewModel.AutoDataTimer.Enabled = false;
                }
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// The host sets this key, and it is matched against the top-layer message.
        /// </summary>
        public string LayerKey
        {
            get;
            set;
        }

        /// <summary>
        /// Leaves the CancelEventArgs untouched, so closing is never cancelled here.
        /// </summary>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        public event CloseEventHandler CloseEvent;



        #region ITeachChildTaskView 成员

        public void SetTeachTaskInfo(TeachTaskInfo teachTaskInfo)
        {
            _teachTaskInfo = teachTaskInfo;
        }

        public void SetChildTaskInfo(TeachChildTaskInfo teachChildTaskInfo)
        {
            _teachChildTask = teachChildTaskInfo;
        }

        /// <summary>
        /// This view ignores the flag. Its embedded child view is always given true in
        /// BuildTaskInfoControl.
        /// </summary>
        public void SetIsAnswerView(bool isAnswerView = false)
        {
        }

        public void SetClassId(string classId)
        {
            this._classId = classId;
        }
        #endregion ITeachChildTaskView 成员

        /// <summary>
        /// The child control is built before InitData, and it is built even when the view model
        /// cast fails.
        /// </summary>
        private void TopicTaskBrowerView_OnLoaded(object sender, RoutedEventArgs e)
        {
            BuildTaskInfoControl();
            ViewModel.TopicTaskBrowerViewModel viewModel = this.DataContext as ViewModel.TopicTaskBrowerViewModel;
            if (null == viewModel)
            {
                return;
            }
            viewModel.InitData(_classId, _teachTaskInfo, _teachChildTask);
        }

        private void TaskRankingView_OnRankingItemSelected(object sender, RalmeNix.CommonUIControl.Task.RankingItemSelectArgs e)
        {
            // Index 1 must be a TabItem, or the ranking click is ignored.
            TabItem tabItem = ResultTab.Items[1] as TabItem;
            if (null == tabItem)
            {
                return;
            }
            ViewModel.TopicTaskResultListViewModel viewModel = ResultListView.DataContext as ViewModel.TopicTaskResultListViewModel;
            if (null == viewModel)
            {
                return;
            }
            // Under this lock, code that also locks selStudentInfoList sees either the old
            // selection or the new single-student one, never a partial one.
            lock (viewModel.selStudentInfoList)
            {
                // A clicked ranking entry with no matching student in the class list leaves the
                // selection as it was.
                if (!viewModel.studentInfoList.Any(info => info.studentId == e.ResultItem.studentId))
                {
                    return;
                }
                viewModel.selStudentInfoList.Clear();
                // First cannot fail here because Any has just confirmed a match.
                var studentInfo = viewModel.studentInfoList.First(info => info.studentId == e.ResultItem.studentId);
                viewModel.selStudentInfoList.Add(studentInfo);
            }
            // The refresh runs with the new selection before the result tab is selected. Selecting
            // the tab raises ResultTabOnSelectionChanged, which may restart the timer.
            viewModel.ReflushSuggestCommand.Execute(null);
            tabItem.IsSelected = true;
            ResultListView.RbListStyle.IsChecked = true;
            // The selector shows the name of the one student just placed in the list.
            ResultListView.BtnStudentSelector.Text = viewModel.selStudentInfoList[0].studentName;
        }

        /// <summary>
        /// 得到任务播放控件
        /// </summary>
        private void BuildTaskInfoControl()
        {
            // Without both task infos nothing is built, and the first tab keeps its existing
            // content.
            if (null == _teachTaskInfo || null == _teachChildTask)
            {
                return;
            }

            ITeachTaskPlayerServiceFactory playerServiceFactory = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            if (null == playerServiceFactory)
            {
                return;
            }

            TeachTaskType taskType = _teachChildTask.TeachTaskType;
            TeachTaskUsageEnvironment usageEnv = _teachTaskInfo.TeachTaskUsageEnvironment;
            // Asks for the Student show type of the child's task type in the parent task's
            // environment. For example, a Topic child in a PrepareCenter task yields the
            // Student-type Topic view for PrepareCenter.
            ITeachChildTaskView taskInfoControl = playerServiceFactory.GetTeachTaskViewService().GetChildView(taskType, TeachTaskShowType.Student, usageEnv);
            if (null == taskInfoControl)
            {
                return;
            }

            // The child receives the same class and task data as this view, but in answer mode.
            taskInfoControl.SetIsAnswerView(true);
            taskInfoControl.SetClassId(_classId);
            taskInfoControl.SetTeachTaskInfo(_teachTaskInfo);
            taskInfoControl.SetChildTaskInfo(_teachChildTask);

            var tabItem = ResultTab.Items[0] as UIResources.Controls.AiTabItem;
            if (null == tabItem)
            {
                return;
            }
            tabItem.Content = taskInfoControl;
            // Dispose later locates the child through taskRequireView.Content, so this assignment
            // is what makes it get disposed.
            taskRequireView.Content = taskInfoControl as UserControl;
        }

        public void Dispose()
        {
            ViewModel.TopicTaskBrowerViewModel viewModel = this.DataContext as ViewModel.TopicTaskBrowerViewModel;
            if (null == viewModel)
            {
                return;
            }
            // The timer is disabled and closed before the view model is disposed.
            if (viewModel.ResultListViewModel != null && viewModel.ResultListViewModel.AutoDataTimer != null)
            {
                viewModel.ResultListViewModel.AutoDataTimer.Enabled = false;
                viewModel.ResultListViewModel.AutoDataTimer.Close();
            }
            viewModel.Dispose();

            // If the content is not an ITeachChildTaskView, the view model is still disposed but
            // no child is.
            ITeachChildTaskView taskInfoControl = taskRequireView.Content as ITeachChildTaskView;
            if (null == taskInfoControl)
            {
                return;
            }
            taskInfoControl.Dispose();
            taskInfoControl = null;
        }

        private void ResultTabOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.TopicTaskBrowerViewModel viewModel = this.DataContext as ViewModel.TopicTaskBrowerViewModel;
            if (null == viewModel)
            {
                return;
            }
            var selectedIndex = ResultTab.SelectedIndex;
            // Index 1 is the result tab. Entering it shows the third stats button and starts
            // polling.
            if (selectedIndex == 1)
            {
                // The third stats button stays hidden when the task is shown as Teacher. BtnStats
                // must hold at least three entries.
                if (viewModel.BtnStats != null && _teachTaskInfo != null && _teachTaskInfo.TeachTaskShowType != TeachTaskShowType.Teacher)
                {
                    viewModel.BtnStats[2].BtnVisibility = Visibility.Visible;
                }
                if (viewModel.ResultListViewModel != null && viewModel.ResultListViewModel.AutoDataTimer != null && !viewModel.ResultListViewModel.AutoDataTimer.Enabled)
                {
                    viewModel.ResultListViewModel.AutoDataTimer.Enabled = true;
                }
            }
            else
            {
                // On any other tab the third button is collapsed regardless of show type, and
                // polling is paused.
                if (viewModel.BtnStats != null)
                {
                    viewModel.BtnStats[2].BtnVisibility = Visibility.Collapsed;
                }
                if (viewModel.ResultListViewModel != null && viewModel.ResultListViewModel.AutoDataTimer != null && viewModel.ResultListViewModel.AutoDataTimer.Enabled)
                {
                    viewModel.ResultListViewModel.AutoDataTimer.Enabled = false;
                }
            }
        }
    }
}
