/*
 * Shows the teaching-history list with a TeachHistoryListViewModel as its data context. Paging and
 * the duration combo box both forward to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService;
using AddinService.EventHandler;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.View.HistoryLesson
{
    /// <summary>
    /// TeachHistoryListView.xaml 的交互逻辑
    /// </summary>
    public partial class TeachHistoryListView
    {

        public TeachHistoryListView()
        {
            InitializeComponent();
            this.DataContext = new TeachHistoryListViewModel();
        }

        #region "接口实现"

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var vm = this.DataContext as TeachHistoryListViewModel;
            if(vm==null)
                return;
            // When the more-data control asks for another page, the view model searches again with
            // false passed to DoSearch.
            vm.DoSearch(false);
        }
        #endregion

        private void Selector_OnSelectionChanged(object sender, System.EventArgs e)
        {
            var vm = this.DataContext as TeachHistoryListViewModel;
            if(vm==null)
                return;
            var duration = ComboBoxDuration.SelectedValue as TeachDuration;
            //选定了自定义日期，则显示日历
            if (duration != null && duration.DurationType==EnumUtils.EnumToString(TeachDurationEnum.Option))
            {
                vm.IsSetActiveTimeShow = true;
            }
        }
    }
}
