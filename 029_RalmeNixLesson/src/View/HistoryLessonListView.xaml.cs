/*
 * Code-behind for a history lesson list. It gives itself a new LessonListViewModel and, when the
 * paging control asks for more, asks that view model for further lesson package data.
 */
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Lesson.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.Lesson.View
{
    /// <summary>
    /// HistoryLessonListView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryLessonListView : UserControl
    {
        public HistoryLessonListView()
        {
            InitializeComponent();
            this.DataContext = new LessonListViewModel();
        }

        /// <summary>
        /// 触发加载数据
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var viewModel = this.DataContext as LessonListViewModel;
            // Does nothing if the data context is no longer a LessonListViewModel.
            if (viewModel == null) return;
            viewModel.GetLessonPackageData(false, false);
        }
    }
}
