/*
 * Gives static access to the client's network identity and its server addresses. Most members
 * forward to AppConfigBiz, ServerUriBiz or PortalUriHelper and read again on every access. Six
 * getters choose a local configuration key when the current context's run type is Offline and the
 * remote key otherwise. The MAC address is the only value this class caches, in a static field
 * shared by all callers. Two helpers rewrite URLs: Remove80Port normalises an absolute URL, and
 * GetStreamUri switches MP3 streams to the HTTP audio base.
 */
using AddinService.Enum;
using AddinService.Enum.Resource;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using System;
using System.Net.NetworkInformation;


namespace RalmeNix.BusinessCommon.ServerConfig
{
    public class ServerUriService
    {

        /// <summary>
        /// Cache for MAC. While it is empty, each read scans the interfaces again.
        /// </summary>
        private static string _Mac = "";
        #region serverURI

        /// <summary>
        /// ip
        /// </summary>
        public static string IP
        {
            get
            {
                // Forwarded unchanged from NetWorkUtils on each read.
                return NetWorkUtils.CurrentIPAddressClearText;
            }
        }
        public static string MAC
        {
            get
            {
                // Takes the first interface, in the order the OS returns them, whose status is Up.
                // If none is up, or that one reports no hardware address, the cache stays empty
                // and the next read scans again.
                if (string.IsNullOrEmpty(_Mac))
                {
                    NetworkInterface[] nicArr = NetworkInterface.GetAllNetworkInterfaces();
                    foreach (NetworkInterface ni in nicArr)
                    {
                        if (ni.OperationalStatus == OperationalStatus.Up)
                        {
                            // PhysicalAddress.ToString gives the bytes as uppercase hex digits
                            // with no separators.
                            _Mac = ni.GetPhysicalAddress().ToString();
                            break;

                        }
                    }
                }

                return _Mac;
            }
        }

        /// <summary>
        /// 备课新增
        /// </summary>
        public static string LatextUrl
        {
            get
            {
                // Like the other plain getters here, this reads the configuration on every access
                // and adds no fallback of its own.
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.LaTextUri);
            }
        }

        public static string ScienceWordUrl
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.ScienceWordUri);
            }
        }

        public static string GeometryUrl
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.GeometryUrl);
            }
        }

        public static string WebResource
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.WebResource);
            }
        }

        public static string AnalizeScheduleUrl
        {
            // Uses GetEmptyOrConfig instead of GetAppConfigValue; EvaluaterUrl and protalLoginType
            // do the same.
            get { return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.AnalizeScheduleUrl, false); }
        }

        /// <summary>
        /// Each member's EnumDescription text is its integer value plus one: for example,
        /// CCE_PORTAL = 0 carries "1" and Basic = 20 carries "21". Code that reads the description
        /// and code that reads the number therefore see different values.
        /// </summary>
        public enum PortalType
        {
            [EnumDescription("1")]
            CCE_PORTAL = 0,

            /// <summary>
            /// 互动课程平台
            /// </summary>
            [EnumDescription("2")]
            ECP_PORTAL = 1,

            /// <summary>
            /// 无互动
            /// </summary>
            [EnumDescription("3")]
            CCE_NO_INTERACTION = 2,

            /// <summary>
            /// 无互动
            /// </summary>
            [EnumDescription("4")]
            ECP_NO_INTERACTION = 3,

            /// <summary>
            /// 授权登录
            /// </summary>
            [EnumDescription("5")]
            AuthorizationLogin = 4,

            /// <summary>
            /// 认证登录
            /// </summary>
            [EnumDescription("6")]
            AuthenticationLogin = 5,

            [EnumDescription("7")]
            GZZX = 6,

            [EnumDescription("8")]
            ZYQQ = 7,

            [EnumDescription("9")]
            YXY = 8,

            [EnumDescription("10")]
            VocationalCloud = 9,

            [EnumDescription("11")]
            SmartCloud = 10,

            [EnumDescription("12")]
            WEB_COMPETITION_STUDENT = 11,

            [EnumDescription("13")]
            WEB_COMPETITION_TEACHER = 12,

            [EnumDescription("14")]
            Resource = 13,

            [EnumDescription("15")]
            CLASSFROM_ECP = 14,

            [EnumDescription("16")]
            TeachPortal = 15,

            [EnumDescription("17")]
            AudispVeriPortal = 16,

            [EnumDescription("18")]
            HBPORTALHTTP = 17,

            [EnumDescription("19")]
            HBPORTALHTTPS = 18,

            [EnumDescription("20")]
            Teacher = 19,

            [EnumDescription("21")]
            Basic = 20,
        }

        public static string ApacheUrl
        {
            get
            {
                // Reads the same source as DlsRedirectURL, so both properties always return the
                // same value.
                return ServerUriBiz.DlsRedirectURL;
            }
        }

        public static string FormulaUrl
        {
            get
            {
                // Only Offline selects the local key; Online, IntranetOnline and any other run
                // type read FormulaUrl. ExamCenterUrl, EvaluaterUrl, CloudZoneUri, AnalizeUri and
                // ManagerUri switch the same way.
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.FormulaOfflineUrl,false);
                }
                else
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.FormulaUrl, false);
                }
            }
        }

        public static string BranchNumber
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.BranchNumber, false);
            }
        }

        public static string ExamCenterUrl
        {
            get
            {
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.localExamcenterUrl, false);
                }
                else
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.ExamCenterUrl, false);
                }
            }
        }

        public static string EvaluaterUrl
        {
            get
            {
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    // The only switching getter that uses GetEmptyOrConfig for both keys.
                    return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.LocalEvaluaterUrl, false);
                }
                else
                {
                    return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.EvaluateUrl, false);
                }
            }
        }

        public static string CloudZoneUri
        {
            get
            {
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.LocalCloudZoneUri, false);
                }
                else
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.CloudZoneUri, false);
                }
            }
        }

        public static string AnalizeUri
        {
            get
            {
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.LocalAnalizeUri,false);
                }
                else
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.AnalizeUri, false);
                }
            }
        }




        public static string ManagerUri
        {
            get
            {
                if (CurrentContext.Value.RunType == RunType.Offline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.LocalManagerUri, false);
                }
                else
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.ManagerUri, false);
                }
            }
        }

        public static string AIDiskPortal
        {
            get
            {
                // Reads the ossWebUrl key whatever the run type.
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.ossWebUrl,false);
            }
        }


        public static string UploadLogTime
        {
            get
            {
                // UploadLogTime, IsAllowUploadLog and UploadLogInterface return raw configuration
                // strings; callers parse any time or flag value themselves.
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.UploadLogTime, false);
            }
        }

        public static string IsAllowUploadLog
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.IsAllowUploadLog, false);
            }
        }

        public static string UploadLogInterface
        {
            get
            {
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.UploadLogUri, false);
            }
        }

        public static string DlsRedirectURL
        {


            get
            {
                // Forwarded from ServerUriBiz, as are RTMP_URL, HTTP_AUDIO_URL, SYS_HTTP_AUDIO_URL
                // and HttpUploadPath below.
                return ServerUriBiz.DlsRedirectURL;
            }

        }

        public static string RTMP_URL
        {

            get
            {
                return ServerUriBiz.RTMP_URL;
            }
        }

        public static string HTTP_AUDIO_URL
        {

            get
            {
                return ServerUriBiz.HTTP_AUDIO_URL;

            }

        }

        public static string SYS_HTTP_AUDIO_URL
        {

            get
            {
                return ServerUriBiz.SYS_HTTP_AUDIO_URL;
            }
        }

        public static string HttpUploadPath
        {
            get
            {
                return ServerUriBiz.HttpUploadPath;
            }
        }

        /// <summary>
        /// 服务端地址(ECP还是Portal)
        /// </summary>
        public static string ConfigPortalUrl
        {
            get
            {
                // ConfigPortalUrl, CurrentSystemMode, Dls and CurrentPortalUrl all forward to
                // PortalUriHelper. LaunchServiceConfigPart compares the address of this same
                // portal URL with the remote portal.
                return PortalUriHelper.ConfigPortalUrl;
            }
        }
        /// <summary>
        /// 系统当前模式(CCE，ECP)
        /// </summary>
        public static string CurrentSystemMode
        {
            get
            {
                return PortalUriHelper.CurrentSystemMode;
            }
        }

        /// <summary>
        /// 去掉端口80
        /// </summary>
        /// <returns></returns>
        public static string Remove80Port(string url)
        {
            // Null or empty input is returned as is.
            if (!string.IsNullOrEmpty(url))
            {
                Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
                if (uri.IsAbsoluteUri)
                    url=(uri.AbsoluteUri);
            }
            

            return url;
        }

        /// <summary>
        /// portal登录类型
        /// </summary>
        public static string protalLoginType
        {
            get
            {
                return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.protalLoginType, false);
            }
        }

        /// <summary>
        /// 资源服务器
        /// </summary>
        public static string Dls
        {
            get
            {
                return PortalUriHelper.Dls;
            }
        }


        /// <summary>
        /// 当前门户
        /// </summary>
        public static string CurrentPortalUrl
        {
            get
            {

                return PortalUriHelper.CurrentPortalUrl;
            }
        }
        /// <summary>
        /// 获取资源路径全网址(支持播放)
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static string GetServerUriByRelativePathOrFileId(string relativePath = null, string fileId = null)
        {
            // Either argument may be omitted; ServerUriBiz decides how the two are combined.
            return ServerUriBiz.GetServerUriByRelativePathOrFileId(relativePath, fileId);
        }
        public static string GetServerUriRecordDownloadTimers(string fileId, string contentNo)
        {
            return ServerUriBiz.GetServerUriRecordDownloadTimers(fileId, contentNo);
        }

        public static string GetServerEpubUri(string contentNo, string relativePath)
        {
            return ServerUriBiz.GetServerEpubUri(contentNo, relativePath);
        }
        public static string GetStreamUri(string fileId, string relativePath, FormatType type = FormatType.MP4)
        {
            // For MP3, every occurrence of the RTMP base in the returned address is replaced by
            // the HTTP audio base, so RTMP_URL plus a path becomes HTTP_AUDIO_URL plus the same
            // path. A null result and every other format, including the MP4 default, are returned
            // unchanged.
            string newSourceFullName = ServerUriBiz.GetStreamUri(fileId, relativePath);
            if (newSourceFullName != null && type == FormatType.MP3)
            {
                // 这里做处理, 如果需要重复下载MP3 文件, 因为正常的mp3 在做格式结转之前无需采用实时转码的方式,所以采用的是HTTP方式
               newSourceFullName = newSourceFullName.Replace(ServerUriBiz.RTMP_URL, ServerUriBiz.HTTP_AUDIO_URL);
            }
            return newSourceFullName;
        }

        /// <summary>
        /// ecp资源服务器
        /// </summary>
        public static string EcpDlsUrl
        {
            get
            {
                // The only getter here that passes true as the second argument to
                // GetAppConfigValue.
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.EcpDlsUrl, true);
            }
        }






        public static string FeedBackUrl
        {
            get
            {
                 // Reads the same key whatever the run type.
                 return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.FeedBackUrl, false);
            }
        }


        
        
      
        #endregion
    }
}
