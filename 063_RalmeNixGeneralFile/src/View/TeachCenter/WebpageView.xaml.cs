/*
 * Shows a web page in the CefWebpageView browser control, with back and forward buttons and the
 * address shown in TextBlockUri. The constructor sets a fresh WebpageViewModel as DataContext.
 * SetViewModel later stores the host's view model in the field and loads its Uri into the browser,
 * but does not replace the DataContext. Each successful page load re-checks the browser history to
 * enable or disable the two buttons, and the button handlers navigate only when the history allows
 * it. Dispose disposes the browser control.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using System;
using AddinService.Attributes.Resource;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using RalmeNix.GeneralFile.Language;
using RalmeNix.LaunchMVVM.Utils;
using WpfWebControl.handler;
using DispatcherUtils = MelroRex.LaunchUtils.DispatcherUtils;

namespace RalmeNix.GeneralFile.View.TeachCenter
{
    /// <summary>
    /// WebpageView.xaml 的交互逻辑
    /// </summary>
    [Winform(false)]
    // A file of this format as its openers ask for it: resource centre, cloud disks, teaching window, prepare logs, epub plug-ins, pushes, works, task results and the attachments of tasks, topics, mind maps, question notes and votes (019 names a library resource Video, whatever its format).
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Average)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Video, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.Courseware, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.DefaultOrMult)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.Questions, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.FileAddthingsAttach, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.StudentFile, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PlayerAssist)]
    [ResourceContract(TypeHot = HotType.User, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(TypeHot = HotType.ZipPackage, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.OpenExUrl, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.Web, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(TypeHot = HotType.MyResource, TypeFile = FormatType.OnLine, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    public partial class WebpageView : UserControl, IResourceView
    {
        // Starts as the constructor's own instance and is replaced by SetViewModel; it becomes
        // null when SetViewModel receives anything else.
        private WebpageViewModel _webpageViewModel;
        public WebpageView()
        {
            InitializeComponent();
            // The DataContext is set only here, so it stays this instance even after SetViewModel.
            _webpageViewModel = new WebpageViewModel();
            DataContext = _webpageViewModel;
        }
        public void Dispose()
        {
            // Only the browser control is disposed; the view model is left as it is.
            if (CefWebpageView != null)
            {
                CefWebpageView.Dispose();
            }
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Input of another type nulls the field and returns without navigating, leaving the
            // browser on whatever it was showing.
            _webpageViewModel = viewModel as WebpageViewModel;
            if(_webpageViewModel == null)
                return;

            // The browser Url and the address text are set together inside one
            // DispatcherUtils.Invoke, from the same Uri.
            DispatcherUtils.Invoke(() =>
            {
                CefWebpageView.Url = _webpageViewModel.Uri;
                TextBlockUri.Text = _webpageViewModel.Uri;
            });
        }

        private void CefWebpageView_OnSuccessLoad(object sender, LoadedEventArgs arg)
        {
            // Each successful load hands the button refresh to DispatcherUtils.Invoke, so the
            // buttons follow the history that the load has just changed.
            DispatcherUtils.Invoke(CheckButtonsEnable);
        }
        public UserControl GetUIObject()
        {
            return this;
        }

        private void BtnBack_OnClick(object sender, RoutedEventArgs e)
        {
            // Checking CanGoBack first means a click with no earlier page does nothing.
            if (CefWebpageView != null && CefWebpageView.WebBrowser.CanGoBack())
            {
                CefWebpageView.WebBrowser.GoBack();
            }
        }

        private void BtnForward_OnClick(object sender, RoutedEventArgs e)
        {
            // Uses the same guard as the back button, but with CanGoForward.
            if (CefWebpageView != null && CefWebpageView.WebBrowser.CanGoForward())
            {
                CefWebpageView.WebBrowser.GoForward();
            }
        }

        private void CheckButtonsEnable()
        {
            // Each button is enabled exactly when the browser can move in that direction, and both
            // are disabled while CefWebpageView is null. For example, after the first page loads
            // both are off; once a link from it has loaded, back is on and forward stays off.
            if (CefWebpageView != null &&
                CefWebpageView.WebBrowser.CanGoBack())
            {
                BtnBack.IsEnabled = true;
            }
            else
            {
                BtnBack.IsEnabled = false;
            }
            if (CefWebpageView != null &&
                CefWebpageView.WebBrowser.CanGoForward())
            {
                BtnForward.IsEnabled = true;
            }
            else
            {
                BtnForward.IsEnabled = false;
            }
        }
    }
}
