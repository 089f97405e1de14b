/*
 * Shows a paged list of lesson packages backed by a LessonListViewModel created in the
 * constructor. Each paging request asks the view model for more data, and the button click raises
 * CloseEvent so the host can close the view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.Lesson.ViewModel;

namespace RalmeNix.Lesson.View
{
    /// <summary>
    /// MoreLessonListView.xaml 的交互逻辑
    /// </summary>
    public partial class MoreLessonListView : UserControl, IResourceClose
    {
        public MoreLessonListView()
        {
            this.InitializeComponent();
            this.DataContext = new LessonListViewModel();
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var model = this.DataContext as LessonListViewModel;
            if (model == null)
                return;
            // Every paging event calls GetLessonPackageData with both flags false.
            model.GetLessonPackageData(false,false);
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Without a subscriber, the click does nothing.
            if (CloseEvent != null)
            {
                this.CloseEvent(this);
            }
        }


        public void Dispose()
        {
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
