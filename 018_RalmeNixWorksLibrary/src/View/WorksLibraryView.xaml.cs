/*
 * Code-behind for the works library view, which has two tabs: index 0 shows the user's own works
 * and index 1 shows class works. Each tab's child view is created on first selection and then kept
 * on the view model. The toolbar buttons send each action to the child of the current tab, and
 * sort and rank apply only to the class tab. The view also listens for top-layer changes and
 * broadcasts the close-child-layer message that WorksEvaluateView and WorksRankingView subscribe
 * to.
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
using AddinService.Message;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.CommonUIControl;
using RalmeNix.WorksLibrary.View;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    ///     WorksLibraryView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(UsageEnvironment = ResourceEnvironment.TeacherMode, TypeHot = HotType.WorksLibrary_View, ShowType = ResourceShowType.ManagerChildrenLayer)]
    [ResourceContract(TypeHot = HotType.DistinctResource, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public partial class WorksLibraryView : UserControl, IResourceView, IWinFormHostable, IResourcePart
    {
        /// <summary>
        /// Bound in SetViewModel; it holds the two child tab views and the sort order.
        /// </summary>
        private WorksLibraryViewModel _viewModel;

        #region UI Events

        /// <summary>
        ///     构造函数
        /// </summary>
        public WorksLibraryView()
        {
            InitializeComponent();
        }
        #endregion

        #region IResourceView 成员

        /// <summary>
        ///     释放资源
        /// </summary>
        public void Dispose()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Stops top-layer notifications once the view is released.
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }

        /// <summary>
        ///     返回Boolean值，该Boolean值表示此资源是否支持WinForm容器。
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        ///     设置视图的DataContext
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // The `as` cast gives null for any other type, which also clears the DataContext.
            _viewModel = viewModel as WorksLibraryViewModel;
            DataContext = _viewModel;
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Unregistering before registering keeps a single subscription if SetViewModel is
            // called again.
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
        }

        /// <summary>
        ///     教学层最上层图层改变回调
        /// </summary>
        /// <param name="topLayerKey"></param>
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            // Null or empty layer keys are ignored.
            if (string.IsNullOrEmpty(topLayerKey)) return;

            // The view model supplies two layer keys, one for each argument value; a match with
            // either one broadcasts the close message to open child layers.
            if (topLayerKey == _viewModel.GetLayerKey(true) ||
                topLayerKey == _viewModel.GetLayerKey(false))
            {
                var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                messanger.NotifyColleagues(WorksLibraryMsg.MSG_CLOSECHILDRENLAYER);
            }
        }


        /// <summary>
        ///     获取UI对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        ///     作品库就绪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorksLibraryView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Selects the first tab once the view loads; the selection handler creates the
            // my-works child lazily.
            WorksLib.SelectedIndex = 0;
        }
        #endregion

        #region Events

        /// <summary>
        ///     选择页面改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Creates a child view only the first time its tab is visited; after that, the
            // instance stored on the view model is reused.
            switch (WorksLib.SelectedIndex)
            {
                case 0:
                    if (_viewModel.MyWorksLibraryView == null)
                        _viewModel.MyWorksLibraryView = new MyWorksLibraryView();
                    break;
                case 1: if (_viewModel.ClassWorksLibraryView == null)
                        _viewModel.ClassWorksLibraryView = new ClassWorksLibraryView(String.Empty, String.Empty);
                    break;
            }
        }
        #endregion

        private void SortControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSortButton.IsOpen = false;
        }

        private void SortControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSortButton.IsOpen = false;
            // On the my-works tab, submitting only closes the popup; sorting applies to class
            // works.
            if (this.WorksLib.SelectedIndex == 0)
            {
                return;
            }
            // Sorts the class-works child by the sort order held on the view model.
            _viewModel.ClassWorksLibraryView.SortClassWorks_click(_viewModel.SortOrder);
        }

        #region 按钮事件

        private void BtnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 goes to the my-works child; any other index goes to the class-works child.
            // Both children must already exist, which the lazy creation on tab selection provides.
            if (this.WorksLib.SelectedIndex == 0)
            {
                _viewModel.MyWorksLibraryView.ReturnCatalog_Click();
            }
            else
            {
                _viewModel.ClassWorksLibraryView.ReturnCatalog_Click();
            }
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {            
            // Refreshes the child of the current tab, using the same index split as the return
            // button.
            if (this.WorksLib.SelectedIndex == 0)
            {
                _viewModel.MyWorksLibraryView.RefreshClassWorks_Click();
            }
            else
            {
                _viewModel.ClassWorksLibraryView.RefreshClassWorks_Click();
            }
        }

        private void BtnRank_Click(object sender, RoutedEventArgs e)
        {
            // Ranking is available only on the class-works tab; on the my-works tab the click does
            // nothing.
            if (this.WorksLib.SelectedIndex == 0)
            {
                return;
            }
            _viewModel.ClassWorksLibraryView.RankClassWorks_click();
        }

        #endregion
    }
}
