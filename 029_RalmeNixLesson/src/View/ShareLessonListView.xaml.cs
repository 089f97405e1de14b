/*
 * Works like the more-lessons list without the close contract: a LessonListViewModel is attached
 * at construction, and each paging event fetches more lesson package data with both flags false.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Lesson.ViewModel;

namespace RalmeNix.Lesson.View
{
    /// <summary>
    /// ShareLessonListView.xaml 的交互逻辑
    /// </summary>
    public partial class ShareLessonListView : UserControl
    {
        public ShareLessonListView()
        {
            InitializeComponent();
            this.DataContext = new LessonListViewModel();
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var model = this.DataContext as LessonListViewModel;
            if (model == null)
                return;
            model.GetLessonPackageData(false,false);
        }
    }
}
