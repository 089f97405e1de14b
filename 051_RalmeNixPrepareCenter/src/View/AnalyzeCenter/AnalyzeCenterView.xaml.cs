/*
 * Hosts an embedded browser control that shows the class-statistics page of the cloud zone server,
 * passing encrypted login data in the query string that GetUrl builds. The URL is set only after
 * the browser raises AfterCreated, which _bCreated records. OnLoaded then either waits for
 * AfterCreated or navigates at once when the view is shown again. _bHasClosed stops an
 * AfterCreated that arrives after unload from navigating. After each successful load two page
 * elements are hidden by script, and a nested callback object lets page script open the analysis
 * portal.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using WpfWebControl.handler;
using WpfWebControl.jscallback;

namespace RalmeNix.PrepareCenter.View.AnalyzeCenter
{
    /// <summary>
    /// AnalyzeCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class AnalyzeCenterView : UserControl
    {
        /// <summary>
        /// Set by Unloaded and cleared by Loaded; while true, AfterCreated only marks the browser
        /// as created and skips navigation.
        /// </summary>
        private bool _bHasClosed;
        /// <summary>
        /// True once AfterCreated has fired; until then OnLoaded leaves navigation to
        /// WebKitOnAfterCreated.
        /// </summary>
        private bool _bCreated;

        public AnalyzeCenterView()
        {
            InitializeComponent();
            // Registers the callback object so page script can call pcSkipNAnalizePortal.
            WebKit.RegisterJsObject(new AnalyzeCenterHtmlCallBack(this));

            WebKit.AfterCreated += WebKitOnAfterCreated;
            WebKit.SuccessLoad += WebKitOnSuccessLoad;
        }

        private void WebKitOnSuccessLoad(object sender, LoadedEventArgs loadedEventArgs)
        {
            // Runs after every successful load, hiding the page header and a custom button element
            // selected by CSS class.
            WebKit.ExecuteScript("$('.g-header').hide();");
            WebKit.ExecuteScript("$('.elevator.zhiCustomBtn').hide();");
        }

        private void WebKitOnAfterCreated()
        {
            if (_bHasClosed)
            {
                _bCreated = true;
                return;
            }

            // Navigation and setting _bCreated happen together inside the DispatcherUtils.Invoke
            // callback, with the flag set only after Url is assigned.
            DispatcherUtils.Invoke(() =>
            {
                var url = GetUrl(ServerUriService.CloudZoneUri, "/classstats/index");
                WebKit.Url = url;
                _bCreated = true;
            });
        }

        private void AnalyzeCenterView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Marking closed first means an AfterCreated that arrives after unload won't navigate.
            _bHasClosed = true;

            // Handlers are detached only after creation; if unload comes first they stay attached,
            // so a pending AfterCreated can still set _bCreated for the next load.
            if (WebKit != null && _bCreated)
            {
                WebKit.AfterCreated -= WebKitOnAfterCreated;
                WebKit.SuccessLoad -= WebKitOnSuccessLoad;
            }
        }

        /// <summary>
        /// Login ID and password are each DES-encrypted with a key from the system time formatted
        /// as day, hour, minute, second (day 5 at 14:03:09 gives 05140309), and the current
        /// language type is added as locale. When backUrl is given, locale, orgId and isPc are
        /// percent-encoded (%3f, %26) so they travel inside backUrl's own query.
        /// </summary>
        public static string GetUrl(String url, String backUrl)
        {
            var logTimeStr = Convert.ToDateTime(BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow()).ToString("ddHHmmss");
            var tempUserCode = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.LoginID, logTimeStr);
            var tempUserPass = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userPass, logTimeStr);

            var locale = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();

            if (backUrl == null)
                url += "?usercode=" + tempUserCode + "&userpass=" + tempUserPass+"&locale="+ locale;
            else
                url += "?usercode=" + tempUserCode + "&userpass=" + tempUserPass + "&backUrl=" + backUrl + "%3flocale="+ locale;

            var schoolId = string.Empty;

            if (PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser != null
                && PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo != null)
            {
                schoolId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.schoolId;
            }

            url += "%26orgId=" + DesUtils.EncryptDes(schoolId, logTimeStr);

            url += "%26isPc=true";

            return url;
        }

        private void AnalyzeCenterView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _bHasClosed = false;

            // Removing each handler before adding it keeps one of each, even though the
            // constructor already attached them and Loaded can fire many times.
            WebKit.AfterCreated -= WebKitOnAfterCreated;
            WebKit.AfterCreated += WebKitOnAfterCreated;
            WebKit.SuccessLoad -= WebKitOnSuccessLoad;
            WebKit.SuccessLoad += WebKitOnSuccessLoad;

            // Until AfterCreated has fired, navigation is left to WebKitOnAfterCreated; afterwards
            // each reload builds a fresh URL with a new time-based key.
            if (!_bCreated)

                return;

            var url = GetUrl(ServerUriService.CloudZoneUri, "/classstats/index");

            WebKit.Url = url;
        }


        /// <summary>
        /// Object exposed to page script; its public method pcSkipNAnalizePortal is what the page
        /// can call.
        /// </summary>
        private class AnalyzeCenterHtmlCallBack : JsHtmlCallBackBase
        {

            /// <summary>
            /// Held weakly so the registered callback does not keep the view reachable.
            /// </summary>
            private readonly WeakReference _view;

            public AnalyzeCenterHtmlCallBack(AnalyzeCenterView view)
            {
                _view = new WeakReference(view);
            }

            public void pcSkipNAnalizePortal()
            {
                this.OpenServer(ServerUriService.AnalizeUri, "/common/main");
            }
            /// <summary>
            /// Builds a single sign-on URL through GetSsiUrl, appends isPc=true and opens it
            /// through ProcessUtils.OpenUrl.
            /// </summary>
            private void OpenServer(string uri, string backUrl)
            {
                uri = PrepareCenterBootstrapper.GetSsiUrl(uri, backUrl);
                uri += "&isPc=true";
                ProcessUtils.OpenUrl(uri, true);
            }
        }
    }
}
