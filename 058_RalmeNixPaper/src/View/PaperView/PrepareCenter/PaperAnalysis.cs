/*
 * Hosts an embedded web page that shows a paper analysis and hands it the question list. The
 * constructor builds the page address with encrypted login values. On Loaded the control waits for
 * the browser's AfterCreated event, then subscribes to SuccessLoad and sets the Url. When the page
 * finishes loading, the questions are serialized to JSON and passed to the page's
 * initPaperAnalysis script. Unloaded detaches both handlers and disposes the browser.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.Paper.Service;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using WpfWebControl;
using Panel = System.Windows.Controls.Panel;

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    /// <summary>
    /// PaperAnalysis.xaml 的交互逻辑
    /// </summary>
    public partial class PaperAnalysis
    {
        public string Url { get; set; }
        /// <summary>
        /// Passed to GetSsiUrl as backUrl, so the query carries backUrl=/paperAnalysis/index.
        /// </summary>
        private const string Suffix = "/paperAnalysis/index";
        private List<QuestionModelForPaperAnalysis> _questions;

        public PaperAnalysis(List<QuestionModelForPaperAnalysis> questions)
        {
            InitializeComponent();
            _questions = questions;
            // The address is built once here, so the timestamp key and encrypted values come from
            // construction time, not from when the page loads.
            Url = GetSsiUrl(ServerUriService.CloudZoneUri, Suffix);
        }

        private void PaperAnalysis_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The Url is not set here; assigning it waits until the browser reports it has been
            // created.
            webkit.AfterCreated += WebkitOnAfterCreated;
        }

        private void WebkitOnAfterCreated()
        {
            // SuccessLoad is hooked before Url is assigned, so the completion of this first load
            // is not missed.
            webkit.SuccessLoad += WebkitOnSuccessLoad;
            webkit.Url = Url;
        }

        private void WebkitOnSuccessLoad(object sender, WpfWebControl.handler.LoadedEventArgs loadedEventArgs)
        {
            // With no questions the page still loads, but initPaperAnalysis is never called.
            if (CollectionUtils.IsEmpty(_questions))
            {
                return;
            }
            string questionString = JsonConvertUtils.ObjToJson(_questions, false);

            // The JSON text is placed directly as the script argument, e.g.
            // initPaperAnalysis([{...},{...}]).
            webkit.ExecuteScript("initPaperAnalysis(" + questionString + ")");
        }

        private void PaperAnalysis_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Handlers are detached before Dispose so no callback reaches a disposed browser.
            webkit.SuccessLoad -= WebkitOnSuccessLoad;
            webkit.AfterCreated -= WebkitOnAfterCreated;
            webkit.Dispose();
        }

        /// <summary>
        /// Appends usercode, userpass, an optional backUrl, locale and orgId to the given address;
        /// a null backUrl leaves the backUrl parameter out entirely.
        /// </summary>
        public static string GetSsiUrl(string url, string backUrl)
        {
            var timeService =
                BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService();

            var dateTime = Convert.ToDateTime(timeService.GetNow());

            // This eight-character day-hour-minute-second string, e.g. "05140309" for the 5th at
            // 14:03:09, is the key for all three encryptions below.
            string strDateTime = dateTime.ToString("ddHHmmss");

            string usercode =
                DesUtils.EncryptDes(ContextService.AddInDataCtx.LoginID, strDateTime);
            string userpass =
                DesUtils.EncryptDes(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userPass, strDateTime);

            var languageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
            if (backUrl == null)
            {
                url = url + "?usercode=" + usercode + "&userpass=" + userpass + "&locale=" + languageType;
            }
            else
            {
                url = url + "?usercode=" + usercode + "&userpass=" + userpass + "&backUrl=" + backUrl + "&locale=" +
                      languageType;
            }
            // Falls back to an empty string when there is no user or user info; the empty value is
            // still encrypted and appended.
            string orgId = string.Empty;
            if (ContextService.AddInDataCtx.CurrentLoginUser != null &&
                ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                orgId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.schoolId;
            }
            url += "&orgId=" + DesUtils.EncryptDes(orgId, strDateTime);
            return url;
        }

        private void AiBtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes the hosting window; if the control is not inside a window, nothing happens.
            var window = VisualTreeUtils.GetAncestor<Window>(this);
            if (window != null)
            {
                window.Close();
            }
        }
    }
}
