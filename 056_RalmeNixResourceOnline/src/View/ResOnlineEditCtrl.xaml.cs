/*
 * Editor view for an online resource. The user types a URL, previews it in the embedded web
 * control or opens it in the system browser, and any change sets EditFlag on the view model.
 * SetViewModel binds the ResOnlineViewModel and attaches a window service. For COMPONENT_PREVIEW
 * it also locks the input and navigation controls. The Loaded handler loads the stored OnlineUrl
 * and records it in _oldUrl, which txtUrl_TextChanged uses as the baseline for edit detection.
 * Previewing checks the typed text against the same URL pattern as the browse view, and pressing
 * Enter in the text box takes the same path. ShowUrl, HideUrl and the fail-load handler toggle
 * three elements: nullGrid, bdWebBrower and txtblPlease.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceOnline.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceOnline.View
{
    /// <summary>
    /// ResOnlineEditCtrl.xaml 的交互逻辑
    /// 编辑联网资源
    /// </summary>
    [
        ResourceContract(TypeHot = HotType.LOCALINTERNETHOT,
            UsageEnvironment = ResourceEnvironment.Editor, ShowType = ResourceShowType.THUMBNAIL),
        ResourceContract(TypeHot = HotType.LOCALINTERNETHOT,
            UsageEnvironment = ResourceEnvironment.Editor, ShowType = ResourceShowType.COMPONENT_PREVIEW)
    ]
    public partial class ResOnlineEditCtrl : UserControl, IResourceView
    {
        #region Fields

        /// <summary>
        /// Holds the URL loaded by the Loaded handler. It stays null when Loaded found no URL, and
        /// txtUrl_TextChanged then compares against the view model's current OnlineUrl instead.
        /// </summary>
        private  string _oldUrl;

        //网址的验证
        private const string Regex = @"((http|ftp|https)://){1}(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?";

        #endregion

        #region 构造

        public ResOnlineEditCtrl()
        {
            InitializeComponent();
        }


        #endregion

        /// <summary>
        /// Only a null URL is skipped, so an empty string still reveals the browser. Refresh runs
        /// right after the assignment to reload the page.
        /// </summary>
        private void ResOnlineEditCtrl_Loaded(object sender, RoutedEventArgs e)
          {
            if (this.ResViewModel != null)
            {
                if (this.ResViewModel.OnlineUrl != null)
                {
                    this.webKit.Url = ResViewModel.OnlineUrl;
                    this._oldUrl = this.ResViewModel.OnlineUrl;
                    this.nullGrid.Visibility = Visibility.Hidden;
                    this.bdWebBrower.Visibility = Visibility.Visible;
                    this.txtblPlease.Visibility = Visibility.Hidden;
                    this.webKit.WebBrowser.Refresh();
                }
              
            }
        }

        public ResOnlineViewModel ResViewModel
        {
            get { return DataContext as ResOnlineViewModel; }
            set { DataContext = value; }
        }
        #region IResourceView 接口实现
        /// <summary>
        /// A null argument keeps the existing DataContext. A non-null argument of another type
        /// yields null from the cast, which clears the DataContext. Both following assignments
        /// write the same DataContext through the property setter.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            if (viewModel != null)
            {
                var resViewModel = viewModel as ResOnlineViewModel;
                DataContext = resViewModel;
                ResViewModel = resViewModel;
            }
            if (this.ResViewModel!=null)
            {
                // A new GetOwnWindowService wrapping this control is attached on every call that
                // leaves a view model bound.
                this.ResViewModel.OwnWindowService=new GetOwnWindowService(this);
            }
            // Only COMPONENT_PREVIEW makes the view read-only: rename and the property panel are
            // hidden, the URL box is locked, and all browse and navigation buttons are hidden or
            // disabled.
            if (this.ResViewModel != null && this.ResViewModel.ResourceInfo != null && this.ResViewModel.ResourceInfo.ShowType==ResourceShowType.COMPONENT_PREVIEW)
                {
                    this.ResViewModel.RenameVisiable = Visibility.Collapsed;
                    this.propertyContrl.Visibility = Visibility.Hidden;
                    this.txtUrl.IsReadOnly = true;
                    this.btnBrowser.Visibility = Visibility.Hidden;
                    this.btnPreview.Visibility = Visibility.Hidden;
                    this.btnPre.IsEnabled = false;
                    this.btnRefresh.IsEnabled = false;
                    this.btnBack.IsEnabled = false;
                }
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
            webKit.Dispose();
        }
        #endregion

        /// <summary>
        /// Any change reported by the property control marks the resource as edited, whatever the
        /// new value is.
        /// </summary>
        private void ResourcePropertyControl_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            ResViewModel.EditFlag = true;
        }

        /// <summary>
        /// After navigating, AdjustUrl makes sure the control has a URL, and the browser is
        /// revealed only if it does.
        /// </summary>
        private void btnPre_Click(object sender, RoutedEventArgs e)
        {
            this.webKit.WebBrowser.GoForward();
            if (this.AdjustUrl())
            {
                ShowUrl();
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.webKit.WebBrowser.GoBack();
            if (this.AdjustUrl())
            {
                 ShowUrl();
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (this.AdjustUrl())
            {
                this.webKit.Refresh();
                ShowUrl();
            }
        }


        /// <summary>
        /// Returns true when the web control already has a URL. Otherwise it copies the untrimmed
        /// text box value into the control and returns true if the trimmed text is non-empty. For
        /// example, an empty Url with txtUrl "  " returns false, and the callers leave the view as
        /// it is. The copied text is not checked against the pattern here.
        /// </summary>
        private bool AdjustUrl()
        {
            var ifResult = true;
            if (String.IsNullOrEmpty(this.webKit.Url))
            {
                if (!String.IsNullOrEmpty(this.txtUrl.Text.Trim()))
                {
                    this.webKit.Url = this.txtUrl.Text;
                }
                else
                {
                    ifResult = false;
                }
            }
            return ifResult;
        }

        /// <summary>
        /// Whitespace-only text does nothing. Matching text loads, or refreshes if it equals the
        /// current Url. Non-matching text shows the prompt, sets a tip icon and switches to the
        /// placeholder.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this.txtUrl.Text.Trim()))
            {
                var url = this.txtUrl.Text;

                // IsMatch is unanchored, so text passes if the pattern appears anywhere in it, not
                // only when the whole text is a URL.
                if (System.Text.RegularExpressions.Regex.IsMatch(url, Regex))
                {
                    if (webKit.Url != url)
                    {
                        this.webKit.Url = url;
                    }
                    else
                    {
                        this.webKit.Refresh();
                    }

                    ShowUrl();
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_ImportInternetOfTopMsg"),
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK);
                    // TryFindResource returns null for a missing key, and the cast gives null for
                    // a non-bitmap resource, so Source may become null.
                    nullImg.Source = TryFindResource("iconTip") as BitmapImage;
                    HideUrl();
                }
            }
        }

        private void ShowUrl()
        {
            this.nullGrid.Visibility = Visibility.Hidden;
            this.bdWebBrower.Visibility = Visibility.Visible;
            this.txtblPlease.Visibility = Visibility.Hidden;

        }

        private void HideUrl()
        {
            this.nullGrid.Visibility = Visibility.Visible;
            this.bdWebBrower.Visibility = Visibility.Hidden;
            this.txtblPlease.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Uses the same failure conditions and -3 exclusion as the browse view. It also sets the
        /// error text and icon and shows txtblPlease.
        /// </summary>
        private void WebKit_OnFailLoad(object sender, WpfWebControl.handler.FailLoadEventArgs arg)
        {
            if (Common.AjustErrCode(arg.ErrorCode) || arg.ErrorCode < 0 || !System.Text.RegularExpressions.Regex.IsMatch(arg.Url, Regex))
            {
                if (arg.ErrorCode != -3)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        this.txtblTip.Text = LanguageFactory.GetStringByKey("ResourceOnline_NotBrowseResourceMsg");
                        nullImg.Source = TryFindResource("iconErr") as BitmapImage;
                        txtblPlease.Visibility = Visibility.Visible;
                        nullGrid.Visibility = Visibility.Visible;
                        bdWebBrower.Visibility = Visibility.Hidden;
                    });
                }
            }
        }

        /// <summary>
        /// Requires a pattern match and an absolute Uri with the http, https or ftp scheme. Text
        /// with a URL embedded after other words passes IsMatch but is still rejected by
        /// Uri.TryCreate or the scheme check. Process.Start then hands AbsoluteUri to the shell's
        /// default handler.
        /// </summary>
        private void btnBrowser_Click(object sender, RoutedEventArgs e)
        {
            var url = this.txtUrl.Text;
            Uri uri;
            if (string.IsNullOrEmpty(url) || !System.Text.RegularExpressions.Regex.IsMatch(url, Regex)
                || !Uri.TryCreate(url, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFtp))
            {
                DispatcherUtils.Invoke(() => { MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_ImportInternetOfTopMsg"),LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK); });
                return;
            }
            Process.Start(uri.AbsoluteUri);
        }

        /// <summary>
        /// Empty text never sets the flag, and trimmed text is compared with the baseline. The flag
        /// is only ever set here, never cleared.
        /// </summary>
        private void txtUrl_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this._oldUrl != null)
            {
                if (!string.IsNullOrEmpty(this.txtUrl.Text) && this.txtUrl.Text.Trim() != this._oldUrl)
                {
                    this.ResViewModel.EditFlag = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.txtUrl.Text) && this.txtUrl.Text.Trim() != this.ResViewModel.OnlineUrl)
                {
                    this.ResViewModel.EditFlag = true;
                }
            }
        }

        /// <summary>
        /// Calls the preview handler directly with null event args, which that handler does not
        /// read.
        /// </summary>
        private void TxtUrl_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.btnPreview_Click(btnPreview, null);
            }
        }
    }
}
