/*
 * Shows a paged task list backed by TaskListViewModel. The more-data control's paging event asks
 * the view model for the current page, and the completion callback scrolls the list relative to
 * the newly added items. Hovering a row's grid shows its upDnContent panel and leaving collapses
 * it again. Clicking a task forwards to the preview command behind a 1.5 second click lock.
 */
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.Lesson.Controls.ViewModel;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;

namespace RalmeNix.Lesson.Controls.View
{
    /// <summary>
    /// TaskListView.xaml 的交互逻辑
    /// </summary>
    public partial class TaskListView : UserControl
    {
        public TaskNavigation NavigationInfo { get; set; }
        private bool _bClick = false;
        public TaskListView(TaskNavigation navigation)
        {
            NavigationInfo = navigation;
            InitializeComponent();

            this.DataContext = new TaskListViewModel();
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            TaskListViewModel vm = DataContext as TaskListViewModel;
            if (null == vm)
                return;

            // OnDataLoaded is passed as the callback and receives the number of items that were
            // added.
            vm.GetTaskList(vm.CurPageIndex, false, OnDataLoaded);
        }

        private void OnDataLoaded(int addCount)
        {
            // Targets the index two before the first new item, then multiplies it by 130. For
            // example, with 25 items after adding 5, scrollTo is 18 and the offset is 2340.
            int scrollTo = dataListbox.Items.Count - addCount - 2;
            VisualTreeUtils.GetChildObject<ScrollViewer>(moreDataCtrl, "svb").ScrollToVerticalOffset(scrollTo * 130);
        }

        private void BtnContent_OnMouseEnter(object sender, MouseEventArgs e)
        {
            if (!(sender is Grid grid))
                return;
            // Both lookups go by name inside the hovered grid; if either panel is missing,
            // visibility is left unchanged.
            var btnContent = VisualTreeUtils.GetChildObject<StackPanel>(grid, "btnContent");
            if (null == btnContent)
                return;
            var upDnContent = VisualTreeUtils.GetChildObject<StackPanel>(btnContent, "upDnContent");
            if (null == upDnContent)
                return;

            upDnContent.Visibility = Visibility.Visible;
        }

        private void BtnContent_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (!(sender is Grid grid))
                return;
            var btnContent = VisualTreeUtils.GetChildObject<StackPanel>(grid, "btnContent");
            if (null == btnContent)
                return;
            var upDnContent = VisualTreeUtils.GetChildObject<StackPanel>(btnContent, "upDnContent");
            if (null == upDnContent)
                return;

            // Collapses the same panel that the enter handler made visible.
            upDnContent.Visibility = Visibility.Collapsed;
        }

        private void OpenTask_Click(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (null == fe)
                return;
            Task task = fe.DataContext as Task;
            if (null == task)
                return;
            TaskListViewModel taskListViewModel = DataContext as TaskListViewModel;
            if (null == taskListViewModel)
                return;

            // The lock is checked only after sender, task and view model are validated, so clicks
            // on elements without a Task never start it. This _bClick belongs to this control
            // alone.
            if (_bClick)
                return;
            _bClick = true;
            System.Timers.Timer time = new System.Timers.Timer(1500);
            time.Elapsed += (s, args) =>
            {
                time.Stop();
                _bClick = false;
            };
            time.AutoReset = false;
            time.Enabled = true;

            // The clicked element itself is passed to the command, not the Task read from its
            // DataContext.
            taskListViewModel.OnPreviewTaskCommand.Execute(sender);
        }
    }
}
