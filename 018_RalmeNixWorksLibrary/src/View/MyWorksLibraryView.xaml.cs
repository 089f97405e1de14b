/*
 * Code-behind for the personal works library page, following the class page closely. Either
 * constructor builds a view model, optionally starting at a given catalog id, and binds it as
 * DataContext. The Loaded handler registers the view model, resets and searches, then supplies a
 * window service built on this view. The Unloaded handler unregisters and disposes it. Item
 * actions read a ClassWorkItem from the event's OriginalSource, and the return, refresh and paging
 * methods drive the view model's search, with _parentCatalogId acting as a stack of catalog ids.
 */
using System.Windows;
using System.Windows.Input;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.ViewModel;

using System.Windows.Controls;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// MyWorksLibraryView.xaml
    /// </summary>
    public partial class MyWorksLibraryView
    {
        private readonly MyWorksLibraryViewModel _viewModel;

        /// <summary>
        /// 我的作品库视图
        /// </summary>
        public MyWorksLibraryView()
        {
            InitializeComponent();
            if (_viewModel == null)
            {
                _viewModel = new MyWorksLibraryViewModel();
            }
            DataContext = _viewModel;
        }
        /// <summary>
        ///跳转界面
        /// </summary>
        public MyWorksLibraryView(string catalogId)  
        {       
            InitializeComponent();
            if (_viewModel == null)
            {
                // The given catalog id becomes the starting folder for the view model's search.
                _viewModel = new MyWorksLibraryViewModel(catalogId);
            }
            DataContext = _viewModel;
        }

        /// <summary>
        /// 上拉加载更多--暂时不加载
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            if (_viewModel != null)
            {
                // Passes true, unlike the class library page, which calls LoadMoreWorks with no
                // argument.
                _viewModel.LoadMoreWorks(true);
            }
        }

        /// <summary>
        /// 页面加载时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyWorksLibraryView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Same sequence as the class page: register, reset, search, then assign the window
            // service.
            _viewModel.Register();
            _viewModel.RestData();
            _viewModel.SearchResource();
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
        }

        /// <summary>
        /// 页面卸载时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyWorksLibraryView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unregisters before disposing, undoing the Register call made in the Loaded handler.
            _viewModel.UnRegister();
            _viewModel.Dispose();
        }

        /// <summary>
        /// 鼠标单击事件（打开作品）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            // The hard cast throws if the sender is not a ContentPresenter. The work comes from
            // its DataContext, and other data types are ignored.
            var worksItem = ((ContentPresenter)sender).DataContext as IWorksModelBase;
            if (worksItem != null && _viewModel != null)
            {
                _viewModel.OpenWorks(worksItem, this);
            }
        }

        private void LstClassWorksLib_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Bottom detection uses a 0.1 tolerance plus a wheel-down (negative Delta). Marking
            // the event handled stops the scroll viewer from processing that wheel step.
            if (scollLoad.ScrollableHeight - scollLoad.VerticalOffset < 0.1 && e.Delta < 0)
            {
                _viewModel.PagEndAction();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 打开记录卡
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkSnaprControl_WorkCheckAction(object sender, RoutedEventArgs e)
        {
            var fItem = e.OriginalSource as ClassWorkItem;
            if (fItem != null && _viewModel != null)
            {
                // Catalog entries open as folders. Other items open through OpenWorks with the
                // item alone, where the class page runs its evaluation command instead.
                if (!fItem.IsCatalog)
                    _viewModel.OpenWorks(fItem);
                else
                    _viewModel.OpenFolder(fItem);
            }
        }

        /// <summary>
        /// 推送作品
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkSnaprControl_PushAction(object sender, RoutedEventArgs e)
        {
            var evItem = e.OriginalSource as ClassWorkItem;
            if (evItem == null)
                return;
            // Items that are not ClassWorkItem are ignored before the push command runs.
            _viewModel.PushworksCommand.Execute(evItem);
        }

        /// <summary>
        /// 上一层
        /// </summary>
        public void ReturnCatalog_Click()
        {
            if (_viewModel.MyWorksTList != null)
            {
                // Example: ids [root, X] have count 2, so X is removed and CatalogId becomes root.
                // With a count of 1 nothing is popped, and the current folder is searched again
                // from page 1.
                var count = _viewModel._parentCatalogId.Count;
                if (count >= 2)
                {
                    _viewModel._parentCatalogId.RemoveAt(count - 1);
                    count--;
                    _viewModel.CatalogId = _viewModel._parentCatalogId[count - 1];
                }
                _viewModel.ResourcePaperInfo.PageIndex = 1;
                _viewModel.SearchResource();
            }
        }

        /// <summary>
        ///刷新
        /// </summary>
        public void RefreshClassWorks_Click()
        {
            // Clears the list before resetting to page 1, so the results are rebuilt rather than
            // appended.
            _viewModel.MyWorksTList.Clear();
            _viewModel.ResourcePaperInfo.PageIndex = 1;
            _viewModel.SearchResource();
        }

        private void BtnLoadMore_Click(object sender, RoutedEventArgs e)
        {
            // Loads the next page, the same path as a wheel-down at the bottom.
            _viewModel.PagEndAction();
        }
    }
}
