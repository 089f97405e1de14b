/*
 * Code-behind for the class work ranking list, passing UI events to the ClassWorkRankViewModel
 * held in DataContext. Loading, changing the resource type and paging each call GetRankListData
 * with a different pair of flags. Clicking an item opens its evaluation page, and mouse-wheel
 * input is handed up to the parent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.ViewModel;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// ClassWorkRankView.xaml 的互动逻辑
    /// </summary>
    public partial class ClassWorkRankView : UserControl
    {
        public ClassWorkRankViewModel ViewModel
        {
            get { return DataContext as ClassWorkRankViewModel; }
            set { DataContext = value; }
        }

        public ClassWorkRankView()
        {
            InitializeComponent();
            this.Loaded += ClassWorkRankView_Loaded;
        }

        private void ClassWorkRankView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again whenever the view is added back to the visual tree, so data is
            // fetched again on each load. Nothing runs if no view model was set.
            if(ViewModel != null)
            {
                ViewModel.GetRankListData(false, false);
                ViewModel.OwnWindowService = new GetOwnWindowService(this);
            }
        }

        private void WorksRanking_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the event handled stops the inner list from scrolling, and a copy raised
                // on the parent lets the outer container scroll instead.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                if (parent != null) parent.RaiseEvent(eventArg);
            }
        }

        private void worksListListBox_Selected(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null && ViewModel != null)
            {
                // Passes the clicked element's DataContext, whatever item that element is bound
                // to.
                ViewModel.OpenWorksEvaluatePage(fe.DataContext);
            }
        }

        private void ResourceTypeList_SelectItemsChanged(object sender, RoutedPropertyChangedEventArgs<RalmeNix.CommonUIControl.ShowResourceCount> e)
        {
            if (ViewModel != null)
            {
                ViewModel.GetRankListData(false, true);
            }
        }

        private void MoreDataControl_OnEventPaging(CommonUIControl.MoreDataScrollView.PrepareCenter.EventShowMoreArg e)
        {
            if (ViewModel != null)
            {
                ViewModel.GetRankListData(true, false);
            }
        }
    }
}
