/*
 * Code-behind for the class works library page: it builds a view model from an optional catalog id
 * and name, makes it the DataContext, and forwards UI events to it. Loaded registers the view
 * model, resets its data, starts a search and then gives it a window service built on this view.
 * Unloaded unregisters and disposes it. Item events raised by the snapshot control carry a
 * ClassWorkItem in OriginalSource and are sent to view model actions. The public return, refresh
 * and sort methods restart the search at page 1, and folder navigation treats the view model's
 * _parentCatalogId list as a stack whose last entry is the current catalog.
 */
using System.Windows;
using System.Windows.Input;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Enums;
using RalmeNix.WorksLibrary.ViewModel;

using System.Windows.Controls;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// ClassWorksLibraryView.xaml
    /// </summary>
    public partial class ClassWorksLibraryView
    {
        private readonly ClassWorksLibraryViewModel _viewModel;

        /// <summary>
        /// 班级作品库视图
        /// </summary>
        /// <param name="catalogId">目录Id</param>
        /// <param name="catalogName">目录名称</param>
        /// <param name="catalogCount">目录统计数量</param>
        public ClassWorksLibraryView(string catalogId = "",string catalogName = "",int? catalogCount=null)
        {
            InitializeComponent();
            if (_viewModel == null)
            {
                _viewModel = new ClassWorksLibraryViewModel(catalogId,catalogName);
            }
            DataContext = _viewModel;
            // Loaded and Unloaded are wired here in code, so each showing of the view runs the
            // register/search sequence and each removal runs the matching teardown.
            Loaded += ClassWorksLibraryView_Loaded;
            Unloaded += ClassWorksLibraryView_Unloaded;
     
        }

        ///   <summary>
        /// 解除注册信息，并释放VM资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassWorksLibraryView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unregisters before disposing, the reverse of the Register call in the Loaded
            // handler.
            _viewModel.UnRegister();
            _viewModel.Dispose();
        }

        private void ClassWorksLibraryView_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration comes first, then the data is reset before the search runs. The window
            // service is assigned only after SearchResource has been called.
            _viewModel.Register();
            _viewModel.RestData();
            _viewModel.SearchResource();
            _viewModel.OwnWindowService = new GetOwnWindowService(this);
        }

        /// <summary>
        /// 上拉加载更多--暂时不加载
        /// </summary>
        /// <param name="e"></param>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            if (_viewModel != null)
            {
                // Called here without an argument, whereas the personal library page passes true.
                _viewModel.LoadMoreWorks();
            }
        }
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The hard cast throws if this handler is attached to anything other than a
            // ContentPresenter. Items whose DataContext is not an IWorksModelBase are ignored.
            var worksItem = ((ContentPresenter) sender).DataContext as IWorksModelBase;
            if (worksItem != null && _viewModel != null)
            {
                _viewModel.OpenWorks(worksItem, this);
            }
        }

        /// <summary>
        /// 视图重置VM中的状态
        /// </summary>
        /// <param name="collapsed"></param>
        internal void SetSortVisibility(Visibility collapsed)
        {
            _viewModel?.SetSortVisibility(collapsed);
        }

        private void WorkSnaprControl_WorkCheckAction(object sender, RoutedEventArgs e)
        {
            // The snapshot control raises the event with the item as OriginalSource. Any other
            // source is ignored.
            var evItem = e.OriginalSource as ClassWorkItem;
            if (evItem == null)
                return;
            // Catalog entries navigate into the folder, and ordinary works go to the evaluation
            // command.
            if (!evItem.IsCatalog)
                _viewModel.WorksEvaluateCommand.Execute(evItem);
            else
                _viewModel.OpenFolder(evItem);
        }

        private void WorkSnaprControl_RecommendAction(object sender, RoutedEventArgs e)
        {
            var evItem = e.OriginalSource as ClassWorkItem;
            if (evItem == null)
                return;
            _viewModel.SetPictureRecommend(evItem);
        }

        private void WorkSnaprControl_EvaluateAction(object sender, RoutedEventArgs e)
        {
            var evItem = e.OriginalSource as ClassWorkItem;
            if (evItem == null)
                return;
          _viewModel.SelfLikeClickStatusChange(evItem);
        }

        private void WorkSnaprControl_PushAction(object sender, RoutedEventArgs e)
        {
            var evItem = e.OriginalSource as ClassWorkItem;
            if (evItem == null)
                return;
            _viewModel.PushworksCommand.Execute(evItem);
        }

        private void LstClassWorksLib_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Treats the list as at the bottom when less than 0.1 remains to scroll, which
            // tolerates fractional offsets. A negative Delta means wheel-down. Example:
            // ScrollableHeight 800 and VerticalOffset 799.95 leave 0.05, so a wheel-down asks for
            // the next page and marks the event handled.
            if (scollLoad.ScrollableHeight- scollLoad.VerticalOffset < 0.1 && e.Delta<0)
            {
                _viewModel.PagEndAction();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 返回作品库上级目录
        /// </summary>
        public void ReturnCatalog_Click()
        {
            if (_viewModel.ClassWorksTList != null)
            {
                // Example: with ids [root, A, B], B is removed, count becomes 2, and CatalogId
                // becomes A at index 1. With only one entry the list and catalog stay unchanged,
                // but the search still reruns.
                var count = _viewModel._parentCatalogId.Count;
                if (count >= 2)
                {
                    _viewModel._parentCatalogId.RemoveAt(count - 1);
                    count--;
                    _viewModel.CatalogId = _viewModel._parentCatalogId[count - 1];
                }

                // The list is not cleared here, unlike refresh and sort. Only the page index is
                // reset before searching.
                _viewModel.ResourcePaperInfo.PageIndex = 1;
                _viewModel.SearchResource();
            }
        }

        /// <summary>
        /// 刷新班级作品
        /// </summary>
        public void RefreshClassWorks_Click()
        {
            // Clears the shown works and restarts at page 1, so the search reloads the first page
            // from scratch.
            _viewModel.ClassWorksTList.Clear();
            _viewModel.ResourcePaperInfo.PageIndex = 1;
            _viewModel.SearchResource();
        }

        /// <summary>
        /// 查看排行榜
        /// </summary>
        public void RankClassWorks_click()
        {
            _viewModel.ShowWorksRankingCommandExcule(_viewModel);
        }

        /// <summary>
        /// 排序作品库作品
        /// </summary>
        /// <param name="SortOrder"></param>
        public void SortClassWorks_click(SortOrderEnums SortOrder)
        {
            // The new order is set before clearing and searching, so page 1 is fetched in that
            // order.
            _viewModel.SortOrder = SortOrder;
            _viewModel.ClassWorksTList.Clear();
            _viewModel.ResourcePaperInfo.PageIndex = 1;
            _viewModel.SearchResource();
        }

        private void BtnLoadMore_Click(object sender, RoutedEventArgs e)
        {
            // Same paging call as a wheel-down at the bottom of the list.
            _viewModel.PagEndAction();
        }
    }
}
