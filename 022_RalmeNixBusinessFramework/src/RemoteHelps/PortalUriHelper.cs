/*
 * Works out the base address each request is sent to. GetPortalUri looks up a request type's
 * ProtalInfo and switches on its Module. It joins a base address with the current module's URL
 * prefix and the portal name. The base comes from app configuration, the login user's school DLS,
 * the XMPP service info, the local portal address or the current module's settings. Most values
 * are re-read on every access; only ConfigPortalUrl is cached, until ClearPort clears it.
 */
using System;
using AddinService.Enum;
using AddinService.Enum.BusinessFramework;
using AddinService.Model;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.System.getXmppInfo;
using MelroRex.LaunchUtils;
using System.Web;

namespace RalmeNix.BusinessFramework.RemoteHelps
{
    /// <summary>
    /// 提交信息类 
    /// 负责获取提交使用的Portal地址
    /// </summary>
    internal class PortalUriHelper
    {
        /// <summary>
        /// 当前系统模式
        /// </summary>
        public static string CurrentSystemMode
        {
            get
            {
                // Read with GetEmptyOrConfig and compared against CCESystemModeEnum strings by
                // Dls.
                return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CurrentSystemMode, false);
            }
        }
        /// <summary>
        /// 当前系统Xmpp地址
        /// </summary>
        private static string GetXmppURL()
        {
            // Returns the WAN address when running extranet-online and the LAN one otherwise. A
            // null reply yields an empty string, which GetPortalUri logs.
            GetXmppInfoRsp xmppInfo = XmppBiz.GetXmppInfoReq(false);
            if (xmppInfo != null)
            {
                if (CurrentContext.Value.RunType == RunType.ExtranetOnline)
                {
                    return xmppInfo.xmppUrlWan;
                }
                else
                {
                    return xmppInfo.xmppUrl;
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// 当前系统DLS地址
        /// </summary>
        public static string Dls
        {
            get {
                // First choice: in school-platform mode, a logged-in user with a non-empty
                // schoolDls and schoolApiEnable equal to "1" gets that schoolDls. A slash is
                // appended if missing, so "host/dls" becomes "host/dls/".
                if (CurrentSystemMode == EnumUtils.EnumToString(CCESystemModeEnum.SchoolPlatform) && CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls) && !string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable) && "1" == CurrentContext.Value.CurrentLoginUser.UserInfo.schoolApiEnable)
                {
                    if (!CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls.EndsWith("/"))
                    {
                        return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls + "/";
                    }
                    else
                    {
                        return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls;
                    }
                }

                // Otherwise, extranet-online uses Dls_WAN, and an empty mode or any mode other
                // than the year platform uses Dls. In year-platform mode, the user's schoolDls is
                // used when present, normalised the same way. Everything else falls back to Dls.
                if (CurrentContext.Value.RunType == RunType.ExtranetOnline)
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.Dls_WAN, true);
                }
                else if (string.IsNullOrEmpty(CurrentSystemMode) || CurrentSystemMode != EnumUtils.EnumToString(CCESystemModeEnum.YearPlatform))
                {
                    return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.Dls, true);
                }
                else if (CurrentContext.Value.CurrentLoginUser != null && CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    if (!string.IsNullOrEmpty(CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls))
                    {
                        if (!CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls.EndsWith("/"))
                        {
                            return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls + "/";
                        }
                        else
                        {
                            return CurrentContext.Value.CurrentLoginUser.UserInfo.schoolDls;
                        }
                    }

                }
                return AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.Dls, true);
            }
        }

	    /// <summary>
        /// Portal地址(加更新目录) PTT
        /// </summary>
        public static string CurrentPortalUrl
        {
            get
            {
                // Re-evaluates ModuleHelper.CurrentModule on each read, so it throws whenever the
                // ModuleId setting is missing or unknown.
                return AppConfigBiz.GetAppConfigValue(ModuleHelper.CurrentModule.PortalUrlKey, true);
            }
        }

        private static string _configPortalUrl;
        /// <summary>
        /// 动态地址
        /// </summary>
        public static string ConfigPortalUrl
        {
            get
            {
                // Only a non-empty value is kept, so an empty result from GetDefaultConfigPort is
                // fetched again on the next access.
                if (!string.IsNullOrEmpty(_configPortalUrl))
                {
                    return _configPortalUrl;
                }
                _configPortalUrl = LocalServiceConfigService.GetDefaultConfigPort();
                Log.Write(Log.LogType.Info, "读取到默认PortalUrl:" + _configPortalUrl, "", "ServerConfigService.ConfigPortalUrl");
                return _configPortalUrl;
            }
        }
        /// <summary>
        /// 爱盘Portal
        /// </summary>
        public static string AiDiskPortal
        {
            get
            {
                return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.AiDiskUrl, false);
            }
        }
        /// <summary>
        /// 点击文件要打开的地址 不配置点击文件时 弹出提示页面
        /// </summary>
        public static string ShowCloudFile
        {
            get
            {
                return AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.ShowCloudFile, false);
            }
        }
        /// <summary>
        /// 插件Portal前缀
        /// </summary>
        public static string PluginPortalUrlPreFix
        {
            get
            {
                // The Plugin case inserts this between the current portal URL and the module
                // prefix.
                return "authplugin/";
            }
        }

        /// <summary>
        /// 根据请求获取 Portal Url
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public string GetPortalUri(IReqBase req)
        {
            // The request's runtime type must be registered in BusinessCore.ReqTypes; the result
            // depends only on the ProtalInfo found there.
            ProtalInfo portalInfo = BusinessCore.ReqTypes[req.GetType()];
            return GetPortalUri(portalInfo);
        }
        /// <summary>
        /// 获取 Portal Url
        /// </summary>
        /// <param name="portalInfo"></param>
        /// <returns></returns>
        public string GetPortalUri(ProtalInfo portalInfo)
        {
            ModuleEnum moduleEnum = portalInfo.Module;
            string url = String.Empty;
            switch (moduleEnum)
            {
                case ModuleEnum.Default://当前系统本身的Portal地址 如 备课平台/教学平台 /当前系统本地服务地址
                    // Both branches begin from ConfigPortalUrl; outside Offline, a null or empty
                    // ConfigPortalUrl triggers the module-based fallback.
                    if (CurrentContext.Value.RunType == RunType.Offline)
                    {
                        url = ConfigPortalUrl + portalInfo.PortalName;
                    }
                    else
                    {
                        string configPortalUrl = ConfigPortalUrl;
                        url = configPortalUrl + portalInfo.PortalName;
                        // The fallback runs when no local portal port is configured.
                        if (string.IsNullOrEmpty(configPortalUrl))
                        {
                            try
                            {
                                // Failures of CurrentModule are swallowed and leave the bare portal name.
                                url = CurrentPortalUrl + ModuleHelper.CurrentModule.PortalUrlPrefix + portalInfo.PortalName;
                            }
                            catch (Exception)
                            {
                            }
                        }


                    }

                    break;
                case ModuleEnum.ResPortal://当前系统本身的Portal地址 如 备课平台/教学平台 /当前系统本地服务地址
                    // Uses the same module-based base as the Default fallback, but without trying
                    // ConfigPortalUrl first and without catching exceptions, so a missing ModuleId
                    // setting reaches the caller. With TeachingCenter as the current module, the
                    // result is the teaching portal URL, then "ClientApi/", then the portal name.
                    url = CurrentPortalUrl + ModuleHelper.CurrentModule.PortalUrlPrefix + portalInfo.PortalName;
                    break;
                case ModuleEnum.Xmpp://与xmpp服务器通信(答题卡)
                    string xmppURL = GetXmppURL();
                    // A null or empty address is logged and turned into an empty string, so
                    // EndsWith cannot fail and the result becomes "/" plus the portal name.
                    if (string.IsNullOrEmpty(xmppURL))
                    {
                        Log.Write(Log.LogType.Error, "XMPP Url获取为空");
                        xmppURL = string.Empty;
                    }
                    // Adds a slash only when the base lacks one, so "x" and "x/" both give
                    // "x/name".
                    url = xmppURL.EndsWith("/") ? xmppURL + portalInfo.PortalName : xmppURL + "/" + portalInfo.PortalName;
                    break;
                case ModuleEnum.Dls://DLS自动识别
                    url = Dls + portalInfo.PortalName;

                    break;
                case ModuleEnum.AIDisk://访问爱盘的地址
                    //爱盘Portal
                    if (AiDiskPortal.EndsWith("/"))
                    {
                        url = AiDiskPortal + ModuleHelper.CurrentModule.PortalUrlPrefix + portalInfo.PortalName;
                    }
                    else
                    {
                        url = AiDiskPortal + "/" + ModuleHelper.CurrentModule.PortalUrlPrefix + portalInfo.PortalName;
                    }
                    break;
                case ModuleEnum.Plugin:
                    // With a module prefix of "ClientApi/" and portal name "p", this is the
                    // current portal URL followed by "authplugin/ClientApi/p".
                    url = CurrentPortalUrl + PluginPortalUrlPreFix + ModuleHelper.CurrentModule.PortalUrlPrefix + portalInfo.PortalName;
                    break;
                default:
                    try
                    {
                        // Looks the module up by its ModuleEnum name. Any failure, including no
                        // module with that name, is logged and leaves url empty, which then falls
                        // back to the local ConfigPortalUrl.
                        url = GetPortalUrl(moduleEnum) + portalInfo.PortalName;
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex.StackTrace);
                    }

                    if (string.IsNullOrEmpty(url))
                    {
                        url = ConfigPortalUrl + portalInfo.PortalName;
                    }
                    break;
            }
            return url;
        }

        /// <summary>
        /// 清空PORT
        /// </summary>
        public static void ClearPort()
        {
            // The next access to ConfigPortalUrl fetches the local portal address again.
            _configPortalUrl = null;
        }
        /// <summary>
        /// 根据module获取当前Url地址 Portal
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        private string GetPortalUrl(ModuleEnum module)
        {
            // Throws when no module has this name; GetPortalUri's default case catches exceptions
            // from here.
            return AppConfigBiz.GetAppConfigValue(ModuleHelper.GetModuleByName(module.ToString()).PortalUrlKey, true);
        }
    }
}
