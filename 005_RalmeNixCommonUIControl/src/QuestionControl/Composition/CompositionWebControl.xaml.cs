/*
 * Shows a web page in a WpfWebControl browser once the browser reports that it has been created.
 * The page address is CloudZoneUri with sign-in parameters from GetSsiUrl and the Suffix property,
 * so Suffix must be set before that event fires. After the first page that is not an "ssi/" or
 * blank page loads, a script hides one page element and the load handler detaches itself.
 * Unloading detaches the creation handler and disposes the browser, and _bHasClosed keeps the
 * creation handler from navigating after that.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using WpfWebControl;
using AddinService.Enum;

namespace RalmeNix.CommonUIControl.QuestionControl.Composition
{
    /// <summary>
    /// CompositionWebControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompositionWebControl : UserControl
    {
        private string _url;
        public string Suffix { get; set; }
        /// <summary>
        /// Set once on unload. It blocks navigation from a late AfterCreated event and a second
        /// Dispose.
        /// </summary>
        private bool _bHasClosed = false;
        public CompositionWebControl()
        {
            InitializeComponent();
            webkit.AfterCreated += WebkitOnAfterCreated;
            webkit.SuccessLoad += WebkitOnSuccessLoad;
        }
        private void WebkitOnSuccessLoad(object sender, WpfWebControl.handler.LoadedEventArgs arg)
        {
            // Pages whose address contains "ssi/" and about:blank are skipped, so the script waits
            // for the first other page.
            if (arg.Url.Contains("ssi/") || arg.Url.Equals("about:blank"))
                return;
            webkit.ExecuteScript("$('.elevator .zhiCustomBtn').hide();");
             // Unsubscribing here makes the script run only once per control.
             webkit.SuccessLoad -= WebkitOnSuccessLoad;
        }

        private void WebkitOnAfterCreated()
        {

            if (_bHasClosed)
            {
                return;
            }
            _url = GetSsiUrl(ServerUriService.CloudZoneUri, Suffix);
            webkit.Url = _url;
        }

        private void CompositionWebControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            webkit.AfterCreated -= WebkitOnAfterCreated;
            if (_bHasClosed)
            {
                return;
            }
            _bHasClosed = true;
            webkit.Dispose();
        }

        /// <summary>
        /// 云教研资源库URL添加SSi登录参数
        /// </summary>
        /// <param name="url">云教研地址</param>
        /// <returns>返回添加了ssi的URL</returns>
        public static string GetSsiUrl(string url, string backUrl)
        {
            var now =
                BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
            // The time is formatted as day, hour, minute and second, and these 8 digits are the
            // DES key for every encrypted value. Example: the 5th at 14:03:09 gives "05140309".
            var timestamp = Convert.ToDateTime(now).ToString("ddHHmmss");
            var loginName = DesUtils.EncryptDes(ContextService.AddInDataCtx.LoginID, timestamp);
            var password =
                DesUtils.EncryptDes(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userPass, timestamp);
            var locale = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
            // backUrl is added as a parameter only when it is non-empty. locale is always appended
            // last before orgId.
            if (string.IsNullOrEmpty(backUrl))
            {
                url = url + "?usercode=" + loginName + "&userpass="
                      + password + "&locale="
                      + locale;
            }
            else
            {
                url = url + "?usercode=" + loginName + "&userpass="
                      + password + "&backUrl="
                      + backUrl + "&locale="
                      + locale;
            }
            var orgId = string.Empty;
            if (ContextService.AddInDataCtx.CurrentLoginUser != null &&
                ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
                orgId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.schoolId;
            // orgId stays an empty string when the user or UserInfo is null, and is still
            // encrypted and appended.
            url = url + "&orgId=" + DesUtils.EncryptDes(orgId, timestamp);
            return url;
        }
    }
}
