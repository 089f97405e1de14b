/*
 * Builds server URLs for downloads, e-book files, RTMP streams and HTTP audio from the current run
 * state. Each base-address property follows one precedence. First comes a Client-mode override,
 * used when the logged-in user's schoolApiEnable is "1" and a school address is set. Next, for the
 * ExtranetOnline run type, a WAN config value. Last, a LAN config value or, for some properties,
 * the user's school address. The builders pass absolute paths through, append relative paths to a
 * base, or form servlet queries from ids; nothing is cached, so each call re-reads CurrentContext,
 * PortalUriHelper and config.
 */
using System;
using System.Text;
using AddinService.Enum;
using AddinService.Enum.BusinessFramework;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using EnumUtils = MelroRex.LaunchUtils.EnumUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class ServerUriBiz
    {
        #region 上传服务路径

        public const string RelativePathDownload = "download";
        /// <summary>
        /// Servlet names placed after "servlet/" in query URLs: ContentDownload for file-id
        /// downloads and EpubFileDownload for e-book file requests.
        /// </summary>
        public const string ContentDownload = "contentDownload";
        public const string EpubFileDownload = "epubFileDownload";
        public const string Servlet = "servlet"; //servlet方法      

        #endregion

        /// <summary>
        /// Resolves the base for relative download paths. The Client-mode override uses
        /// schoolDlsRedirect as given, while the Server-mode branch further down appends
        /// "download/" to schoolDls instead.
        /// </summary>
        public static string DlsRedirectURL
        {
            get
            {
                try
                {
                    //返回服务重定向地址

                    //客户端调用重载p2p
                    if (PortalUriHelper.CurrentSystemMode == EnumUtils.EnumToString(CCESystemModeEnum.Client) && CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null
                        && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDlsRedirect) && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable) && "1" == CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable)
                    {
                        return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDlsRedirect.EndsWith("/")
                                   ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDlsRedirect
                                   : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDlsRedirect + "/";
                    }

                    //获取重定向地址

                    if (CurrentContext.Value.RunType == RunType.ExtranetOnline) //公网屏需要判断
                    {
                        // Checked before the system-mode test, so in ExtranetOnline the WAN value
                        // wins over both the Server-mode school address and the LAN key.
                        return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.DlsRedirectURL_WAN, true);
                    }

                    // Reached in Client mode without the school override, and in any other mode,
                    // including an empty mode string.
                    if (string.IsNullOrEmpty(PortalUriHelper.CurrentSystemMode) || PortalUriHelper.CurrentSystemMode != EnumUtils.EnumToString(CCESystemModeEnum.Server))
                    {
                        return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.DlsRedirectURL, true);
                    }
                    if (CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null &&
                        !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls))
                    {
                        return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls.EndsWith("/")
                                   ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls + "download/"
                                   : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls + "/download/";
                    }
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.DlsRedirectURL, true);
                }
                catch (Exception ex)
                {
                    // Any exception raised above is logged by message only and becomes an empty
                    // string; GetServerUriByRelativePath then returns the bare relative path.
                    Log.Write(Log.LogType.Error,ex.Message);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Joins the Dls base and the HttpUpload folder name with no separator inserted and no
        /// config fallback.
        /// </summary>
        public static string HttpUploadPath
        {
            get { return PortalUriHelper.Dls + EnumUtils.EnumToString(CommonFolderNameEnum.HttpUpload); }
        }

        /// <summary>
        /// Same precedence as DlsRedirectURL, but the Client override and the Server branch both
        /// use schoolRtmp, changed only by the trailing slash. There is no try/catch, so lookup
        /// exceptions reach the caller.
        /// </summary>
        public static string RTMP_URL
        {
            get
            {
                //客户端调用重载p2p
                if (PortalUriHelper.CurrentSystemMode == EnumUtils.EnumToString(CCESystemModeEnum.Client) && CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null
                    && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp) && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable) && "1" == CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable)
                {
                    return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp.EndsWith("/")
                               ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp
                               : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp + "/";
                }

                if (CurrentContext.Value.RunType == RunType.ExtranetOnline) //公网屏需要判断
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.RtmpUrl_WAN, true);
                }

                if (string.IsNullOrEmpty(PortalUriHelper.CurrentSystemMode) || PortalUriHelper.CurrentSystemMode != EnumUtils.EnumToString(CCESystemModeEnum.Server))
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.RtmpUrl, true);
                }
                // Server mode only; an empty schoolRtmp falls through to the LAN key.
                if (CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null &&
                    !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp))
                {
                    return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp.EndsWith("/")
                               ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp
                               : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolRtmp + "/";
                }
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.RtmpUrl, true);
            }
        }

        /// <summary>
        /// 音频HttpURL地址（获取用户本校服务器或配置文件）
        /// </summary>
        public static string HTTP_AUDIO_URL
        {
            // Unlike the other properties, this one has no Server-mode test. After the WAN check,
            // a non-empty schoolHttp is used in any system mode, including Client mode when
            // schoolApiEnable is not "1".
            get
            {
                //客户端调用重载p2p
                if (PortalUriHelper.CurrentSystemMode == EnumUtils.EnumToString(CCESystemModeEnum.Client) && CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null
                    && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp) && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable) && "1" == CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable)
                {
                    return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp.EndsWith("/")
                               ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp
                               : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp + "/";
                }
                if (CurrentContext.Value.RunType == RunType.ExtranetOnline) //公网屏需要判断
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.HttpAudioUrlWan, true);
                }
                if (CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null &&
                    !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp))
                {
                    return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp.EndsWith("/")
                               ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp
                               : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp + "/";
                }
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.HttpAudioUrl, true);
            }
        }

        /// <summary>
        /// 系统音频HttpURL地址（返回当前系统配置中音频的文件的访问地址）
        /// </summary>
        public static string SYS_HTTP_AUDIO_URL
        {
            // Uses the user's schoolHttp only in the Client override; otherwise the result comes
            // solely from the WAN or LAN audio config key.
            get
            {
                //客户端调用重载p2p
                if (PortalUriHelper.CurrentSystemMode == EnumUtils.EnumToString(CCESystemModeEnum.Client) && CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null
                    && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp) && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable) && "1" == CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable)
                {
                    return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp.EndsWith("/")
                               ? CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp
                               : CurrentContext.Value.CurrentLoginUser.UserInfo.schoolHttp + "/";
                }
                if (CurrentContext.Value.RunType == RunType.ExtranetOnline) //公网屏需要判断
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.HttpAudioUrlWan, true);
                }
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.HttpAudioUrl, true);
            }
        }

        #region 根据相对路径或者文件编号获取服务器路径(下载地址)

        /// <summary>
        /// 根据相对路径或者文件编号获取服务器路径(下载地址)
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static string GetServerUriByRelativePathOrFileId(string relativePath = null, string fileId = null)
        {
            if (string.IsNullOrEmpty(relativePath) && string.IsNullOrEmpty(fileId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(relativePath))
            {
                return GetServerUriByFileId(fileId);
            }
            return UriHelper.IsAbsoluteUri(relativePath) ? relativePath : GetServerUriByRelativePath(relativePath);
        }

        /// <summary>
        /// 根据文件编号和内容编号获取服务器下载路径
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="contentNo"></param>
        /// <returns></returns>
        public static string GetServerUriRecordDownloadTimers(string fileId, string contentNo)
        {
            var sb = new StringBuilder();

            sb.AppendFormat("{0}servlet/{1}?contentId={2}&fileId={3}", PortalUriHelper.Dls,
                            ContentDownload, contentNo, fileId);
            return sb.ToString();
        }

        public static string GetServerEpubUri(string contentNo, string relativePath)
        {
            // Absolute paths skip the servlet and are returned untouched, so isWan is never added
            // to them.
            if (UriHelper.IsAbsoluteUri(relativePath))
            {
                return relativePath;
            }

            var sb =new StringBuilder();
            sb.AppendFormat("{0}servlet/{1}?contentId={2}&filePath={3}", PortalUriHelper.Dls,
                            EpubFileDownload,contentNo,relativePath);
            // In ExtranetOnline the servlet request is flagged by appending isWan=1 after
            // filePath.
            if (CurrentContext.Value.RunType == RunType.ExtranetOnline)
            {
                sb.AppendFormat("&isWan=1");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 根据相对路径或者文件编号获取流媒体文件路径
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static string GetStreamUri(string fileId, string relativePath)
        {
            // The parameter order is fileId first, the reverse of
            // GetServerUriByRelativePathOrFileId. Both empty returns null, relativePath wins when
            // both are set, and absolute paths pass through; otherwise RTMP_URL is prefixed.
            if (string.IsNullOrEmpty(relativePath) && string.IsNullOrEmpty(fileId))
            {
                return null;
            }
            if (string.IsNullOrEmpty(relativePath))
            {
                return GetStreamUriByFileId(fileId);
            }
            return UriHelper.IsAbsoluteUri(relativePath) ? relativePath : GetStreamUriByRelativePath(relativePath);
        }

        #endregion

        #region GetServerUri

        private static string GetServerUriByRelativePath(string relativePath)
        {
            // Repeats the absolute-path check so the method gives the same result when called
            // without the public wrapper.
            if (UriHelper.IsAbsoluteUri(relativePath))
            {
                return relativePath;
            }
            var pathBuilder = new StringBuilder();
            // DlsRedirectURL is evaluated on every call; when it yields an empty string the result
            // is just relativePath.
            pathBuilder.Append(DlsRedirectURL);
            pathBuilder.Append(relativePath);
            return pathBuilder.ToString();
        }

        private static string GetServerUriByFileId(string fileId)
        {
            var sb = new StringBuilder();

            sb.AppendFormat("{0}servlet/{1}?fileId={2}", PortalUriHelper.Dls,
                            ContentDownload, fileId);
            return sb.ToString();
        }

        #endregion

        #region GetStreamUri

        private static string GetStreamUriByRelativePath(string relativePath)
        {
            if (UriHelper.IsAbsoluteUri(relativePath))
            {
                return relativePath;
            }
            var sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", RTMP_URL, relativePath);
            return sb.ToString();
        }

        private static string GetStreamUriByFileId(string FileId)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0}{1}", RTMP_URL, FileId);
            return sb.ToString();
        }

        #endregion
    }
}
