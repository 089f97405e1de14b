/*
 * Handles the tiles of an app launcher panel, where each click opens a web service through
 * ProcessUtils.OpenUrl with login data in the URL. Some tiles go through
 * PrepareCenterBootstrapper.GetSsiUrl, while Manager and ResourceCenter build their own query
 * strings. Those two DES-encrypt the login ID, password and school ID with a key from the current
 * time formatted as ddHHmmss. On load, appBox_Loaded sets the license button from the
 * license-expired flag, shows Evaluate only when InitEvaluteUri finds a matching application, and
 * shows the mobile-app download only when both QR code URLs are configured. The URL fields filled
 * during load are read later by the click handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Other;
using RalmeNix.JsonModel.System;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.PrepareCenter.View.AppBox
{
    /// <summary>
    /// AppBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class AppBoxView : UserControl
    {
        /// <summary>
        /// Empty unless InitEvaluteUri found a matching application; whether it is empty decides if
        /// the Evaluate tile is shown.
        /// </summary>
        private string _evaluteUri;
        /// <summary>
        /// Both QR code URLs come from optional config in InitQrcodeUri and are passed to the
        /// download popup.
        /// </summary>
        private string _qrcodeUriForAndroid;
        private string _qrcodeUriForIOS;

        public AppBoxView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Visible only for the GZZX or ZYQQ portal login types; the same test picks the
        /// resource-center source in ResourceCenter_OnMouseLeftButtonUp.
        /// </summary>
        public Visibility PrepareCenterRemarkVisible
        {
            get
            {
                string protalLoginType = ServerUriService.protalLoginType;

                if (protalLoginType.Equals(ServerUriService.PortalType.GZZX.EnumToString())
                    || protalLoginType.Equals(ServerUriService.PortalType.ZYQQ.EnumToString()))
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        private void TeacherSpace_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Passes null as backUrl, unlike the other GetSsiUrl tiles.
            this.OpenServer(ServerUriService.CloudZoneUri,null);  
        }

        private void TestCenter_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OpenServer(ServerUriService.ExamCenterUrl, "/common/login");
        }

        /// <summary>
        /// Fetches the green-software application list and takes the first entry named either the
        /// configured evaluation name or the localized comprehensive-quality-evaluation string. Its
        /// URL is the app server plus /user/ssi with the encrypted account, appId and
        /// interfacesURL, then an encrypted orgId.
        /// </summary>
        private void InitEvaluteUri()
        {
            // Reset first so any early return leaves it empty and the tile hidden.
            _evaluteUri = string.Empty;

            GetGreenSoftListReq greenSoftReq = new GetGreenSoftListReq();

            GetGreenSoftListResp greenSoftResp;

            string errMsg;

            bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetGreenSoftListReq, GetGreenSoftListResp>().GetJsonData(greenSoftReq, out greenSoftResp, out errMsg, true);

            // Any failure, null response or empty list leaves _evaluteUri empty.
            if (!isSuccess || greenSoftResp == null || greenSoftResp.applicationList == null || greenSoftResp.applicationList.Count < 1)
                return;

            string evaluateName = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.ScraperEvaluateName, false);

            // Names are compared exactly with string.Equals, so case and spacing must match.
            var searchResult = from o in greenSoftResp.applicationList
                               where o.applicationName.Equals(evaluateName)
                               || o.applicationName.Equals(GlobalLanguage.LanguageFactory.GetStringByKey("PrepareCenter_ComprehensiveQualityEvaluation"))
                               select o;

            var applicationInfoList = searchResult.ToArray();

            if (!applicationInfoList.Any()) return;

            // With several matches, the first in list order wins.
            var applicationInfo = applicationInfoList.FirstOrDefault();

            if (applicationInfo != null)
            {
                // The key is the application's own sourceKey, not the time-based key the other
                // tiles use.
                string tempUserAccount = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount, applicationInfo.sourceKey);

                string subUrl = "/user/ssi?userId=" + tempUserAccount

                    + "&appId=" + applicationInfo.appId

                    + "&interfacesURL=" + applicationInfo.interfacesURL;

                // WlanMode uses the WAN server address; any other run mode uses the LAN address.
                string appServerUrl = PrepareCenterBootstrapper.PrepareContext.RunType == AddinService.Enum.RunType.WlanMode

                    ? applicationInfo.appServerURLWan
                    : applicationInfo.appServerURL;

                _evaluteUri = appServerUrl + subUrl;
            }

            // Without user info the school ID stays empty and that empty value is what gets
            // encrypted.
            var tempOrgId = string.Empty;

            if (PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser != null
                && PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo != null)
            {
                tempOrgId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.schoolId;
            }

            // orgId is appended only when an application was found, so _evaluteUri stays empty
            // otherwise.
            if (applicationInfo != null)

                _evaluteUri = _evaluteUri + "&orgId=" + DesUtils.EncryptDes(tempOrgId, applicationInfo.sourceKey);
        }

        private void Evaluate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the URL built at load time; the tile is collapsed when that URL is empty.
            ProcessUtils.OpenUrl(_evaluteUri, true);
        }

        private void TeachingCenter_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.OpenServer(ServerUriService.AnalizeUri, "/common/main");
        }

        /// <summary>
        /// Shared by the SSO tiles; unlike the callback in AnalyzeCenterView, it adds no isPc flag.
        /// </summary>
        private void OpenServer(string uri, string backUrl)
        {
            uri = PrepareCenterBootstrapper.GetSsiUrl(uri, backUrl);
            ProcessUtils.OpenUrl(uri, true);
        }

        /// <summary>
        /// Shows an error and stops when there is no login ID. Otherwise it encrypts login ID,
        /// password and prepare log ID with the ddHHmmss key and sends logTime as the full
        /// yyyyMMddHHmmss stamp.
        /// </summary>
        private void Manager_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Read once so the key and logTime come from the same instant.
            var now = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();

            if (PrepareCenterBootstrapper.PrepareContext.LoginID == null)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_LoginIdNull, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), UIResources.Enums.ShowModes.NoButton);
                return;
            }
            var logTimeStr = Convert.ToDateTime(now).ToString("ddHHmmss");
            var tempUserCode = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.LoginID, logTimeStr);
            var tempUserPass = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userPass, logTimeStr);
            var tempLogId = DesUtils.EncryptDes(BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetPrepareLogId(), logTimeStr);
            var tempLogTime = Convert.ToDateTime(now).ToString("yyyyMMddHHmmss");
            var surl = ServerUriService.ManagerUri;
            surl += "?usercode=" + tempUserCode + "&userpass=" + tempUserPass + "&logId=" + tempLogId + "&logTime=" +
                tempLogTime + "&locale=" + BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();

            string schoolId = string.Empty;

            if (PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser != null
                && PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo != null)
            {
                schoolId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.schoolId;
            }

            var tempOrgId = DesUtils.EncryptDes(schoolId, logTimeStr);

            surl += "&orgId=" + tempOrgId;

            ProcessUtils.OpenUrl(surl, true);
        }

        /// <summary>
        /// Needs user info, then takes the CCE or ECP address from config by portal type and shows
        /// an error if that address is empty. It opens resUrl/login/ssi with encrypted credentials,
        /// while logId is the plain user account and logTime is the ddHHmmss key itself.
        /// </summary>
        private void ResourceCenter_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var currentUserInfo = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo;

            if (currentUserInfo == null)
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_NoUserInfoCannotOpenResourceCenter, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), UIResources.Enums.ShowModes.NoButton);

                Log.Write(Log.LogType.Error, "", "未能获取到当前用户信息，无法打开资源中心", "ResourceCenterTabView::ResourceCenter_OnMouseLeftButtonUp()");

                return;
            }

            string resUrl;

            string protalLoginType = ServerUriService.protalLoginType;

            if (protalLoginType.Equals(ServerUriService.PortalType.GZZX.EnumToString())
                || protalLoginType.Equals(ServerUriService.PortalType.ZYQQ.EnumToString()))

                resUrl = GetCCEResUrl();
            else

                resUrl = GetECPResUrl();

            // Covers both a missing config value and an exception swallowed in the getters, which
            // then return empty.
            if (string.IsNullOrEmpty(resUrl))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_NoResourceCenterConfigCannotOpenResourceCenter, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), UIResources.Enums.ShowModes.NoButton);

                Log.Write(Log.LogType.Error, "", "未能获取到资源中心地址配置项，无法打开资源中心", "ResourceCenterTabView::ResourceCenter_OnMouseLeftButtonUp()");

                return;
            }

            var logTimeStr = Convert.ToDateTime(BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow()).ToString("ddHHmmss");

            var tempUserCode = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.LoginID, logTimeStr);

            var tempUserPass = DesUtils.EncryptDes(PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userPass, logTimeStr);

            var url = resUrl + "/login/ssi?usercode=" + tempUserCode + "&userpass=" + tempUserPass + "&logId=" + currentUserInfo.userAccount + "&logTime=" + logTimeStr + "&locale=" + BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();

            string schoolId = string.Empty;

            if (PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser != null
                && PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo != null)
            {
                schoolId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.schoolId;
            }

            url += "&orgId=" + DesUtils.EncryptDes(schoolId, logTimeStr);

            ProcessUtils.OpenUrl(url, true);
        }

        /// <summary>
        /// Picks the WAN or LAN config key by run mode; any exception is logged and an empty string
        /// returned, which the caller treats as not configured.
        /// </summary>
        private string GetCCEResUrl()
        {
            string resUrl = string.Empty;

            try
            {
                if (PrepareCenterBootstrapper.PrepareContext.RunType == AddinService.Enum.RunType.WlanMode)
                {
                    resUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.cce_url_wan, true);
                }
                else
                {
                    resUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.cce_url_lan, true);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "", "ResourceCenterTabView::GetCCEResUrl()");
            }

            return resUrl;
        }

        /// <summary>
        /// The ECP address has no WAN or LAN variant; exceptions are handled as in GetCCEResUrl.
        /// </summary>
        private string GetECPResUrl()
        {
            string resUrl = string.Empty;

            try
            {
                resUrl = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.ecp_url, true);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "", "ResourceCenterTabView::GetCCEResUrl()");
            }

            return resUrl;
        }

        /// <summary>
        /// Runs on each Loaded event, so config and the application list are fetched again every
        /// time the panel loads.
        /// </summary>
        private void appBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (ContextService.AddInDataCtx.IsLicenseExpired)
            {
                LicenseButton.Visibility = Visibility.Visible;
            }
            else
            {
                LicenseButton.Visibility = Visibility.Collapsed;
            }

            InitEvaluteUri();

            try
            {
                // A failure while setting visibility hides the tile and logs the message.
                if (string.IsNullOrEmpty(_evaluteUri))
                    this.Evaluate.Visibility = Visibility.Collapsed;
                else
                    this.Evaluate.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                this.Evaluate.Visibility = Visibility.Collapsed;

                Log.Write(Log.LogType.Error, ex.Message, "", "");
            }

            // This handler only ever sets the download tile Visible and never collapses it.
            if (this.InitQrcodeUri())
            {
                DownloadMobileApp.Visibility = Visibility.Visible;
            }
        }

        private void LearnToPracticeTest_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The application main window is passed as owner of the learn-to-practice view.
            var owner = Application.Current.MainWindow;
            CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.LearnToPractice.ILearnToPracticeServiceFactory>(null).GetLearnToPracticeService().ShowLearnToPraceticeView(owner);
        }

        private bool InitQrcodeUri()
        {
            _qrcodeUriForAndroid = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.ZZTandroid, false);

            _qrcodeUriForIOS = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.ZZTios, false);

            // Both URLs must be non-empty; if either platform is missing, false is returned and
            // the download entry is not shown.
            return !string.IsNullOrEmpty(_qrcodeUriForAndroid) && !string.IsNullOrEmpty(_qrcodeUriForIOS);
        }

        private void DownloadMobileAppOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var qrcodeForMobileAppDownload = new QrcodeForMobileAppDownload(_qrcodeUriForAndroid,_qrcodeUriForIOS);

            // Shows the QR codes in a popup owned by the window that contains this control, with
            // zero margin.
            AiPopupWin.Show(this.GetAncestor<Window>(),
                qrcodeForMobileAppDownload,

                new Thickness(0),

                "",
                UIResources.Enums.ModelStatus.None,
                false,
                false,
                false,
                false
                );
        }
    }
}
