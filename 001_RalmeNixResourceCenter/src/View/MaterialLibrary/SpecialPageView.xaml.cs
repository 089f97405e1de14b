/*
 * Shows a theme index page and swaps it for a SpecialResourceList when a theme is clicked, then
 * swaps back when that list raises its back event. Each click builds a fresh list and a fresh
 * SpecialLibraryViewModel that carries IsQuestionLib, opens the theme on that view model, and
 * subscribes to the list's BackEventHandler. The back handler unsubscribes, drops the list and
 * tells the page's SpecialPageViewModel that tab "2" is selected. Paging requests from the
 * more-data control go to the same SpecialPageViewModel.
 */
using System.CodeDom;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.ResourceOperate.getThemeList;
using RalmeNix.ResourceCenter.ViewModel.MaterialLibrary;

namespace RalmeNix.ResourceCenter.View.MaterialLibrary
{
    /// <summary>
    /// SpecialPageView.xaml 的交互逻辑
    /// </summary>
    public partial class SpecialPageView : UserControl
    {
        /// <summary>
        /// Copied into each per-theme view model when a theme is clicked, so it must be set before
        /// the click to take effect.
        /// </summary>
        public bool IsQuestionLib { get; set; }

        private SpecialLibraryViewModel specialListViewModel = new SpecialLibraryViewModel();

        public SpecialLibraryViewModel SpecialListViewModel
        {
            get { return specialListViewModel; }
            set { specialListViewModel = value; }
        }

        public SpecialPageView()
        {
            InitializeComponent();
        }

        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            var controlModel = DataContext as SpecialPageViewModel;
            if (controlModel != null)
            {
                controlModel.LoadMore();
            }
        }

        public string GetTabItemNo { get { return "2"; } }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var control = sender as FrameworkElement;
            if (control == null)
            {
                return;
            }

            var theme = control.DataContext as Theme;
            if (theme != null)
            {
                // A new list and view model are made per click and replace any earlier Child, so
                // no state carries over from one theme to the next.
                var resourceView = new SpecialResourceList();
                this.SpecialResourceList.Child = resourceView;
                this.SpecialResourceList.Visibility = Visibility.Visible;
                SpecialIndexPage.Visibility = Visibility.Collapsed;

                /* 注册返回事件 */
                resourceView.BackEventHandler += specialListView_BackEventHandler;

                var viewModel = new SpecialLibraryViewModel { IsQuestionLib = IsQuestionLib };
                resourceView.DataContext = viewModel;
                viewModel.OpenTheme(theme);
            }
        }

        /// <summary>
        /// 专题资源列表返回事件
        /// </summary>
        void specialListView_BackEventHandler(object sender, RoutedEventArgs e)
        {
            SpecialIndexPage.Visibility = Visibility.Visible;
            this.SpecialResourceList.Visibility = Visibility.Collapsed;
            var specialList = this.SpecialResourceList.Child as SpecialResourceList;
            if (specialList != null)
            {
                specialList.BackEventHandler -= specialListView_BackEventHandler;
            }
            // Clearing Child after removing the handler lets the list and its view model go, and
            // the next theme click starts empty.
            this.SpecialResourceList.Child = null;

            var controlModel = DataContext as SpecialPageViewModel;
            if (controlModel != null)
            {
                controlModel.ItemSelected(GetTabItemNo);
            }
        }
    }
}
