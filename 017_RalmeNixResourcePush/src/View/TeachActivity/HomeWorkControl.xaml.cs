/*
 * Lists homework activity records. The contract attribute registers the view for the
 * TeachActivityHomeWork hot type in the teaching center, with a customized display. SetViewModel
 * accepts only a HomeWorkViewModel, gives it a window service built on this control, and sets it
 * as the DataContext. Loaded and the paging event both go through Init to the view model's
 * GetLearningBeforeList, so the view model must be set before the control loads. Clicking a record
 * runs SearchAnswerCommand, and Dispose closes the view model's timer.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.ViewModel.TeachActivityViewModel;
using RalmeNix.UIResources.Models;

namespace RalmeNix.ResourcePush.View.TeachActivity
{
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.Interface.Resource.Panel;
    using System.Windows.Controls;

    [ResourceContractAttribute(
          TypeHot = HotType.TeachActivityHomeWork,
        UsageEnvironment = ResourceEnvironment.TeachCenter,
        ShowType = ResourceShowType.Customized
         )]
    /// <summary>
    /// HomeWorkControl.xaml 的交互逻辑
    /// </summary>
    public partial class HomeWorkControl : UserControl, IResourceView
    {
        public HomeWorkControl()
        {
            InitializeComponent();
            // Loading is deferred to Loaded because SetViewModel has not yet supplied a
            // DataContext when the constructor runs.
            Loaded += HomeWorkControl_Loaded;
        }

        private void HomeWorkControl_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        /// <summary>
        /// 获取一个值，指示当前控件是否可以内嵌于WinForm
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            var model = viewModel as HomeWorkViewModel;
            if (model != null)
            {
                // The view model gets a window service built on this control, so it has a
                // reference to the control that shows it.
                model.OwnWindowService = new GetOwnWindowService(this);
                DataContext = model;
            }

        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Dispose does nothing when no HomeWorkViewModel was ever set.
            var viewModel = DataContext as HomeWorkViewModel;
            if (viewModel != null)
            {
                viewModel.CloseTimer();
            }
        }

        public void Init()
        {
            var viewModel = DataContext as HomeWorkViewModel;
            // The initial load and every paging request make this same call. Without a
            // HomeWorkViewModel nothing is requested.
            if (viewModel != null) viewModel.GetLearningBeforeList();
        }

        /// <summary>
        /// 单击查看答题情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourceActiveControl_QueryDetailRecord(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as HomeWorkViewModel;
            if (viewModel == null)
            {
                return;
            }

            // When the routed event's Source is not a record, OriginalSource is tried. If both
            // fail, null is passed to the command.
            var record = e.Source as OutdatedCourseRecord;
            if (record == null)
            {
                record = e.OriginalSource as OutdatedCourseRecord;
            }

            //单击查看答题情况
            viewModel.SearchAnswerCommand.Execute(record);
        }
        /// <summary>
        /// 下滑加载委托
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            // A scroll-to-end paging request reloads through Init.
            Init();
        }
    }
}
