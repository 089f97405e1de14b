/*
 * Shows a stored online URL in an embedded web control for the classroom and prepare contexts
 * declared by the ResourceContract attributes. The host passes a ResOnlineViewModel to
 * SetViewModel, which makes it the DataContext, collapses the save controls and loads its
 * OnlineUrl. The view switches between a placeholder grid (nullGrid) and the browser border
 * (bdWebBrower) through SetUrlShow and SetUrlHide. Load failures switch it back to the
 * placeholder, and the refresh, forward and back buttons navigate and then show the browser again.
 * These handlers run their UI work through DispatcherUtils.Invoke.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.ResourceOnline.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceOnline.View
{
    /// <summary>
    /// BrowseOnlineRes.xaml 的交互逻辑
    /// 打开联网资源
    /// </summary>
    [
        ResourceContract(TypeHot = HotType.LOCALINTERNETHOT,
            UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.LARGE_PREVIEW),
        ResourceContract(TypeHot = HotType.LOCALINTERNETHOT,
            UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.COMPONENT_PREVIEW),
        ResourceContract(TypeHot = HotType.OnlineResource,
            UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default),
        ResourceContract(TypeHot = HotType.OnlineResource,
            UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)
    ]
    public partial class BrowseOnlineRes : UserControl, IResourceView
    {

        #region Fields

        //网址的验证
        private const string Regex = @"((http|ftp|https)://){1}(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?";

        #endregion

        #region Property

        /// <summary>
        /// The getter casts DataContext, so it returns null when no ResOnlineViewModel has been
        /// set. The setter replaces DataContext, which rebinds the XAML.
        /// </summary>
        public ResOnlineViewModel ViewModel
        {
            get { return DataContext as ResOnlineViewModel; }
            set { DataContext = value; }
        }


        #endregion

        #region Construction

        /// <summary>
        /// 构造函数
        /// </summary>
        public BrowseOnlineRes()
        {
            InitializeComponent();

        }

        #endregion

        /// <summary>
        /// Falls back to the placeholder when Common.AjustErrCode accepts the code, the code is
        /// negative, or the failed URL does not contain a match for the pattern. Code -3 is
        /// excluded. For example, ErrorCode -3 passes the first test because it is negative, fails
        /// the inner check, and the view stays unchanged.
        /// </summary>
        private void WebKit_OnFailLoad(object sender, WpfWebControl.handler.FailLoadEventArgs arg)
        {
            if (Common.AjustErrCode(arg.ErrorCode) || arg.ErrorCode < 0 || !System.Text.RegularExpressions.Regex.IsMatch(arg.Url, Regex))
            {
                if (arg.ErrorCode != -3)
                {
                    DispatcherUtils.Invoke(SetUrlHide);
                }
            }
        }

        #region IResourceView 接口实现
        /// <summary>
        /// An argument of any other type is ignored, and the previous DataContext stays. A null or
        /// empty OnlineUrl leaves the placeholder showing, because the browser is only revealed
        /// when a URL is assigned.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            if (viewModel is ResOnlineViewModel)
            {
                ViewModel = viewModel as ResOnlineViewModel;
                ViewModel.SaveAsState = Visibility.Collapsed;
                ViewModel.SaveState = Visibility.Collapsed;
                if (!string.IsNullOrEmpty(ViewModel.OnlineUrl))
                {
                    webKit.Url = ViewModel.OnlineUrl;
                    SetUrlShow();
                }
            }

        }

        private void SetUrlShow()
        {
            nullGrid.Visibility = Visibility.Hidden;
            bdWebBrower.Visibility = Visibility.Visible;
        }

        private void SetUrlHide()
        {
            nullGrid.Visibility = Visibility.Visible;
            bdWebBrower.Visibility = Visibility.Hidden;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }
        #endregion

        #region 释放资源
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Disposal of the web control is routed through the dispatcher, like the other web
            // control calls here.
            DispatcherUtils.Invoke(() => { webKit.Dispose(); });
        }
        #endregion

        /// <summary>
        /// Refresh reassigns the view model's URL instead of reloading the current page, so the
        /// view returns to the stored address.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(ViewModel.OnlineUrl))
                {
                    webKit.Url = ViewModel.OnlineUrl;
                }

                // The browser is shown even when OnlineUrl is empty, so this also undoes an
                // earlier switch to the placeholder.
                SetUrlShow();
                
               
            });
        }

        /// <summary>
        /// Calls GoForward and then re-shows the browser, whatever the outcome of the navigation.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            DispatcherUtils.Invoke(() =>
            {
                webKit.WebBrowser.GoForward();
                SetUrlShow();
            });
        }

        /// <summary>
        /// Like the forward handler, but it navigates back.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            DispatcherUtils.Invoke(()=>
                                   {
                                       webKit.WebBrowser.GoBack();
                                       SetUrlShow();
                                   });
        }
    }
}
