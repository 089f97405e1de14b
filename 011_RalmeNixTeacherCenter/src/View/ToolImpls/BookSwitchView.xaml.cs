/*
 * Lets the user pick a book and a chapter of its catalog, working through a BookSwitchViewModel
 * handed in by SetViewModel. SetViewModel has to run first, because most handlers use the view
 * model without a null check. On Loaded the view fills the study-factor query control, gives the
 * view model a delegate that reads its options, submits a usage record and locates book data.
 * Searches and saves pass InvokeContext callbacks that disable and re-enable the buttons around
 * the call. The first successful search starts a fresh search from page 1. A successful save
 * closes the view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon;
using RalmeNix.Core.Model;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using AddinService.Model;

// ReSharper disable once CheckNamespace

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// BookSwitchView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = (HotType)44, UsageEnvironment = (ResourceEnvironment)2, ShowType = (ResourceShowType)1)]
    public partial class BookSwitchView : IResourceView, IWinFormHostable
    {
        #region 字段
        /// <summary>
        /// viewmodel
        /// </summary>
        private BookSwitchViewModel _viewModel;
        /// <summary>
        /// 是否第一次加载
        /// </summary>
        private bool _firstLoad = true;
        #endregion
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public BookSwitchView()
        {
            InitializeComponent();
        }
        #endregion
        #region 界面事件处理方法
        /// <summary>
        /// 选择某个书本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Each book radio button carries a BookInfo as its DataContext. Choosing one makes it
            // the current book and reloads its catalog tree. Senders that are not RadioButtons are
            // ignored.
            var radio = sender as RadioButton;
            if (radio != null)
            {
                _viewModel.CurSelectBook = radio.DataContext as BookInfo;
                _viewModel.UpdateBookCatalog();
            }
        }
        /// <summary>
        /// 目录树双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BookCatalogTree_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the tree saves just like the Save button. It uses whichever catalog
            // node the last selection change stored in CurCatalogInfo.
            _viewModel.SwitchBookChapter(
                new InvokeContext(SaveBegin, SaveEnded));
        }
        /// <summary>
        /// 加载更多数据
        /// </summary>
        /// <param name="e"></param>
        private void PeriodScrollView_OnEventPaging(EventShowMoreArg e)
        {
            // Paging passes true, while the search button and a study-factor change pass false
            // after resetting PageIndex to 1.
            _viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), true);
        }
        private void PeriodScrollView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The size can change before SetViewModel has run.
            if (_viewModel == null)
                return;
            //根据当前界面宽度计算每页数量
            double uiWidth = e.NewSize.Width;
            double oneItemWidth = 260;
            // Each item takes 260 wide and there are always 3 rows. A width of 800 gives
            // floor(800/260)=3 per row and a PageSize of 9. A width under 260 gives 0 per row and
            // a PageSize of 0.
            int everRow = (int)Math.Floor(uiWidth / oneItemWidth);
            int rowCount = 3;//就3行
            _viewModel.PageSize = rowCount * everRow;
        }
        /// <summary>
        /// 加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BookSwitchView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The options delegate is set before LocateBookData, so that search can already read
            // the current filter. A usage record is submitted every time Loaded fires.
            queryFactor.SetData(_viewModel.GetStudyFactorData());
            _viewModel.QueryOptions = () => queryFactor.GetOptions();
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.BOOK_SWITCH_CATALOG);
            _viewModel.LocateBookData(new InvokeContext(SearchBegin, SearchEnded));
        }
        /// <summary>
        /// 开始查询
        /// </summary>
        /// <param name="arg"></param>
        private void SearchBegin(InvokeArg arg)
        {
            // The button stays disabled until SearchEnded runs, so no second search can be started
            // from it meanwhile.
            BtnSearch.IsEnabled = false;
            _viewModel.IsProgressVisable = Visibility.Visible;
        }

        /// <summary>
        /// 查询结束
        /// </summary>
        /// <param name="arg"></param>
        private void SearchEnded(InvokeArg arg)
        {
            BtnSearch.IsEnabled = true;
            _viewModel.IsProgressVisable = Visibility.Hidden;
            // The button and progress indicator are restored before the null check, so the UI
            // recovers even when arg is null. A total of -1 or 0 collapses the result list.
            if (_viewModel.TotalCount == -1 || _viewModel.TotalCount == 0)
            {
                PeriodScrollView.VisibilityType = Visibility.Collapsed;
            }
            if (arg == null)
            {
                _viewModel.WriteErrorLog(new Exception("SearchEnded arg is null"), "Search Course error", "");
                return;
            }
            // Only the message "SCCUESS" counts as success. On the first success, _firstLoad is
            // cleared before the search is rerun. That rerun ends here again but does not loop.
            if (arg.Message == "SCCUESS")
            {
                if (_firstLoad)//第一次加载成功自动大查询
                {
                    _firstLoad = false;
                    BtnSearch_OnClick(null, null);
                    return;
                }
            }
            else
            {
                // On failure the exception is logged together with Item1's text, or an empty
                // string when Item1 is null.
                _viewModel.WriteErrorLog(arg.Exception, "Search Course error", arg.Item1 == null ? "" : arg.Item1.ToString());
            }
        }
        /// <summary>
        /// 保存之前操作
        /// </summary>
        /// <param name="arg"></param>
        private void SaveBegin(InvokeArg arg)
        {
            BtnSave.IsEnabled = false;
        }
        /// <summary>
        /// 保存数据结束
        /// </summary>
        private void SaveEnded(InvokeArg arg)
        {
            // The button is re-enabled before the null checks, so it never stays disabled after a
            // save ends.
            BtnSave.IsEnabled = true;
            if (_viewModel == null)
                return;
            if (arg == null)
            {
                _viewModel.WriteErrorLog(new Exception("SaveEnded arg is null"), "new Course error", "");
                return;
            }
            // Success closes the view with false, whereas Cancel closes it with true.
            if (arg.Message == "SCCUESS")
            {
                _viewModel.CloseView(false);
            }
            else
            {
                _viewModel.WriteErrorLog(arg.Exception, "new Course error", arg.Item1 == null ? "" : arg.Item1.ToString());
                // The failure message is shown in a box owned by the window that contains this
                // control.
                _viewModel.ShowMessageBox(arg.Message, Window.GetWindow(this));
            }
        }
        #endregion

        #region 接口实现

        public void Dispose()
        {

        }
        /// <summary>
        /// WinForm宿主接口，此处模板不提供此接口实现
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // This is an as-cast, so an object of another type leaves _viewModel null and the
            // DataContext empty.
            _viewModel = viewModel as BookSwitchViewModel;
            DataContext = _viewModel;
        }
        /// <summary>
        /// 获取界面
        /// </summary>
        /// <returns>界面UI</returns>
        public UserControl GetUIObject()
        {
            return this;
        }
        #endregion

        #region 切换课程
        /// <summary>
        /// 查询书籍
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            //查询
            PeriodScrollView.PageIndex = 1;
            // The list is made visible again because SearchEnded may have collapsed it after an
            // empty result.
            PeriodScrollView.VisibilityType = Visibility.Visible;
            _viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
        }
        /// <summary>
        /// 保存，切换书籍
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.SwitchBookChapter(new InvokeContext(SaveBegin, SaveEnded));
        }

        /// <summary>
        /// 学科年级变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QueryFactor_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs> e)
        {
            // A subject or grade change restarts the search from page 1, the same way the search
            // button does.
            PeriodScrollView.PageIndex = 1;
            PeriodScrollView.VisibilityType = Visibility.Visible;
            _viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
        }
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            _viewModel.CloseView(true);
        }
        private void BookCatalogTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The handler reads the tree's SelectedItem rather than e.NewValue. Only
            // BookCatalogNode items update CurCatalogInfo, and any other selection keeps the
            // previous one.
            var node = BookCatalogTree.SelectedItem as BookCatalogNode;
            if (node != null)
            {
                _viewModel.CurCatalogInfo = node.CatalogNode;
            }
        }


        #endregion
    }
}
