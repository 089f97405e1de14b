/*
 * Ties locally stored users to the addresses they were saved under. SaveLocalUser stamps the
 * current Local_Domain and XMPP_Domain_WAN config values onto the user before storing it.
 * GetLocalUserInfos then returns only those stored users whose addresses match the current
 * configuration, so users saved under a different configuration are left out.
 */
using System.Collections.Generic;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.DBCommon.User;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Other.PrepareLogin;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class UserDBAccess
    {
        internal static List<UserInfo> GetLocalUserInfos()
        {
            List<UserInfo> infos = new UserAccess().GetLocalUserInfos();

            string localURL = string.Empty;
            string wanURL = string.Empty;

            List<UserInfo> list = new List<UserInfo>();

            // A failed lookup is swallowed and leaves the URL empty, which disables that match
            // rule instead of aborting the listing.
            try
            {
                localURL = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.Local_Domain, true);
            }
            catch (System.Exception)
            {
            }
            try
            {
                wanURL = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.XMPP_Domain_WAN, true);
            }
            catch (System.Exception)
            {
            }

            foreach (var info in infos)
            {
                // Rules are tried in order and joined by else-if, so each user is added at most
                // once; an empty value on either side never matches.
                if (!string.IsNullOrEmpty(info.PortalUrl) && !string.IsNullOrEmpty(PortalUriHelper.ConfigPortalUrl) &&
                    info.PortalUrl == PortalUriHelper.ConfigPortalUrl)
                {
                    list.Add(info);
                }
                else if (!string.IsNullOrEmpty(info.PortalUrl) && !string.IsNullOrEmpty(localURL) &&
                         info.PortalUrl == localURL)
                {
                    list.Add(info);
                }
                else if (!string.IsNullOrEmpty(info.PortalUrl_WAN) && !string.IsNullOrEmpty(wanURL) &&
                         info.PortalUrl_WAN == wanURL)
                {
                    list.Add(info);
                }
            }
            return list;
        }

        internal static void SaveLocalUser(UserInfo userInfo)
        {
            string localURL = string.Empty;
            string wanURL = string.Empty;

            var service = new AppConfigService();
            try
            {
                localURL = service.GetAppConfigOptionalValue(ConfigKeyEnum.Local_Domain, true);
            }
            catch (System.Exception)
            {
            }
            try
            {
                wanURL = service.GetAppConfigOptionalValue(ConfigKeyEnum.XMPP_Domain_WAN, true);
            }
            catch (System.Exception)
            {
            }

            // If both lookups failed, the user is stored with empty URLs and GetLocalUserInfos
            // will never return it.
            userInfo.PortalUrl = localURL;
            userInfo.PortalUrl_WAN = wanURL;

            new UserAccess().SaveLocalUser(userInfo);
        }
    }
}
