/*
 * Lists past teaching-activity records through a TaskRecordViewModel passed to SetViewModel, which
 * also gives the view model a window service built on this control. Paging requests from the
 * scroll view load more records, a double click on a record searches its answers, and Dispose
 * closes the view model's timer.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;

namespace RalmeNix.ResourcePush.View
{
    /// <summary>
    /// ResourcePushListView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Push, ShowType = ResourceShowType.JustPlayer, UsageEnvironment = ResourceEnvironment.TeachCenter)]
    public partial class ResourcePushListView : UserControl, IResourceView, IWinFormHostable
    {
        public ResourcePushListView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            // Disposal closes the timer only when the DataContext is a TaskRecordViewModel.
            TaskRecordViewModel viewModel = DataContext as TaskRecordViewModel;
            if (viewModel != null)
            {
                viewModel.CloseTimer();
            }
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Other objects are ignored; a TaskRecordViewModel gets a GetOwnWindowService wrapping
            // this control before it becomes the DataContext.
            TaskRecordViewModel oldViewModel = viewModel as TaskRecordViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.OwnWindowService = new GetOwnWindowService(this);
                DataContext = oldViewModel; 
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// Each paging request runs SearchTaskListCommand with no argument to load more records.
        /// </summary>
        private void MoreDataControl_OnEventPaging(CommonUIControl.MoreDataScrollView.PrepareCenter.EventShowMoreArg e)
        {
            TaskRecordViewModel oldViewModel = DataContext as TaskRecordViewModel;
            if (oldViewModel != null)
            {
                oldViewModel.SearchTaskListCommand.Execute(null);
            }

        }

        private void BackGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only double clicks act; the clicked element's DataContext must be an
            // OutdatedCourseRecord, which is passed to SearchAnswerCommand.
            if (e.ClickCount == 2)
            {
                TaskRecordViewModel viewModel = DataContext as TaskRecordViewModel;
                OutdatedCourseRecord item = (sender as FrameworkElement).DataContext as OutdatedCourseRecord;
                if (viewModel != null && item != null)
                {
                    viewModel.SearchAnswerCommand.Execute(item);
                }
            }
        }
    }
}
