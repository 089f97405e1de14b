/*
 * Code-behind for a ranking list of works, which can be set up in two ways. The constructor that
 * takes a catalog id builds its own view model, decides teacher mode from the add-in environment,
 * and fetches data at once. The resource host instead uses the parameterless constructor and then
 * SetViewModel, which subscribes to the close-child-layer message, records the desk-teach state,
 * sets descending like order and fetches. Refresh resets to page 1, paging fetches more, and
 * clicking an item opens its evaluation page. Mouse-wheel input is passed on to the parent element
 * so that an outer container scrolls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.ViewModel;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// WorksRankingView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(UsageEnvironment = ResourceEnvironment.TeacherMode, TypeHot = HotType.WorksLibrary_Works_Ranking_View, ShowType = ResourceShowType.ManagerChildrenLayer)]
    [ResourceContract(TypeHot = HotType.ClassWorkAwardRank, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.ShowWindow)]
    public partial class WorksRankingView : UserControl,IResourceView, IWinFormHostable, IResourcePart
    {
        // NOTE : 用于校准判断是否处于远程答题中
        private bool _isOnDeskTeach;

        /// <summary>
        /// Set by the catalog constructor or by SetViewModel, and set to null by Dispose.
        /// </summary>
        private WorksRankingViewModel _viewModel;

        public WorksRankingView()
        {
            InitializeComponent();
        }

        public WorksRankingView(string catalogId,bool isMyWork)
        {
            InitializeComponent();
            this._viewModel = new WorksRankingViewModel(catalogId);
            // Teacher mode is true only when the add-in environment is TeachCenter.
            this._viewModel.IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
            // The caller's my-work flag is set before the first fetch so that it applies to that
            // request.
            this._viewModel.isMyWork = isMyWork;
            this._viewModel.StartGetData();
            this.DataContext = this._viewModel;
            // A window service is attached only when the view model has none yet.
            if (_viewModel.OwnWindowService == null)
                _viewModel.OwnWindowService = new GetOwnWindowService(this);
        }

        public void WorksRankingRefresh(){
            if (_viewModel != null)
            {
                // Resetting the page index to 1 before fetching makes a refresh start again from
                // the first page.
                _viewModel.ResourcePaperInfo.PageIndex = 1;
                _viewModel.StartGetData();
            }
        }

        /// <summary>
        ///     设置ViewModel
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            var rankingViewModel = viewModel as WorksRankingViewModel;
            if (rankingViewModel == null)
            {
                return;
            }
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering first leaves a single subscription if SetViewModel runs more than
            // once; the catalog constructor path does not subscribe at all.
            messanger.UnRegister(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, this);
            messanger.Register(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, TeachTopLayerChangedCallback, this);

            _isOnDeskTeach = CoreFactory.GetInstance()
                       .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().IsOnDeskTeach;
            // Descending like order is set before StartGetData, so the first request uses it.
            rankingViewModel.LikeCountOrder = "DESC";           
            this._viewModel = rankingViewModel;
            this.DataContext = this._viewModel;
            _viewModel.StartGetData();
        }

        /// <summary>
        ///     教学层最上层改变回调
        /// </summary>
        private void TeachTopLayerChangedCallback()
        {
            if (_viewModel != null)
            {
                var isOnDeskTeach = CoreFactory.GetInstance()
                       .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>().IsOnDeskTeach;
                // The view closes only if the current desk-teach state equals the one recorded in
                // SetViewModel.
                if (isOnDeskTeach == _isOnDeskTeach)
                {
                    _viewModel.Close();
                }
            }
        }

        /// <summary>
        ///     获取UIObject
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        ///     是否支持WinFormHost
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        #region IResourcePart

        /// <summary>
        ///     释放资源
        /// </summary>
        public void Dispose()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER, this);
            _viewModel = null;
        }

        #endregion


        /// <summary>
        /// 更新排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourceTypeList_SelectItemsChanged(object sender, RoutedPropertyChangedEventArgs<CommonUIControl.ShowResourceCount> e)
        {
            if (_viewModel != null)
            {
                // A change in the resource-type filter fetches the data again using the view
                // model's current settings.
                _viewModel.StartGetData();
            }
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            // Reads the view model from DataContext; the paging path passes true to StartGetData,
            // unlike the other calls, which use the default.
            var rankingViewModel = this.DataContext as WorksRankingViewModel;
            if (rankingViewModel != null) rankingViewModel.StartGetData(true);
        }

        private void worksListListBox_Selected(object sender, MouseButtonEventArgs e)
        {
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                if (_viewModel != null)
                {
                    // The clicked element's DataContext is the bound work item, and it is passed
                    // on to open that work's evaluation page.
                    object obj = fe.DataContext;
                    _viewModel.OpenWorksEvaluatePage(obj);
                }
            }
        }

        private void WorksRanking_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the event handled stops the list from scrolling itself.
                e.Handled = true;
                // A copy of the event with the same device, timestamp and delta is raised on the
                // parent as MouseWheelEvent, so the outer container scrolls.
                MouseWheelEventArgs eventArg2
                = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp
                                                            , e.Delta);
                eventArg2.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg2.Source = sender;
                // The sender must be a Control, and the copy is raised only when it has a
                // UIElement parent.
                UIElement parentOfsender = ((Control)sender).Parent as UIElement;
                if (parentOfsender != null) parentOfsender.RaiseEvent(eventArg2);
            }
        }
    }
}
