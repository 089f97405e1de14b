/*
 * Decides whether the cloud disk feature is available and, as a side effect of that check, records
 * the cloud disk user id in a static field. The id stays null until HasCloudDiskModule has logged
 * in successfully once, and a later failed check does not clear it.
 */
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.CloudFile.userLogin;
using MelroRex.LaunchUtils;
using RalmeNixLogType = MelroRex.LaunchUtils.Log.LogType;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// 云盘操作（以后加着个）
    /// </summary>
    internal class CloudDiskService
    {
        private static string _cloudDiskUserid;

        public static string GetClodeDiskUserId()
        {
            return _cloudDiskUserid;
        }

        /// <summary>
        /// 两种情况
        /// 以前是否存在云盘
        /// 统一支持模式：以前是否存在云盘且云盘模式为支持
        /// 云盘屏蔽提示
        /// </summary>
        /// <returns></returns>
        public static bool HasCloudDiskModule()
        {
            // Only the value "1" leads to the login probe; "0", any other value or an empty portal
            // address all give false.
            var showAiDiskTips = PortalUriHelper.ShowCloudFile; //二期为0 三期1

            if (string.IsNullOrEmpty(PortalUriHelper.AiDiskPortal) || "0" == showAiDiskTips)
            {
                //只要云盘未开启全部不显示（相当于界面没展开）
                return false;
            }
            else if ("1" == showAiDiskTips)
            {
                //以前是否存在云盘（界面已经展开的情况）
                //判断云盘是否启用
                var req = new UserLoginReq()
                {
                    loginName = "",
                    password = "",
                    isCCEUser = "1"
                };
                var service = new BusinessService<UserLoginReq, UserLoginResp>();
                UserLoginResp resp;
                string errMsg;
                // Success needs both a completed call and a reply with resultCode 0 and non-null
                // user info; every other outcome is logged at debug level and returns false.
                if (service.GetJsonData(req, out resp, out errMsg, true))
                {
                    if (resp.serverResult.resultCode == 0 && resp.userInfo != null)
                    {
                        _cloudDiskUserid = resp.userInfo.userId;
                        Log.Write(RalmeNixLogType.Debug, "登陆云网盘成功");
                        return true;
                    }
                    else
                    {
                        Log.Write(RalmeNixLogType.Debug, "登陆云网盘失败 " + errMsg);
                    }
                }
                else
                {
                    Log.Write(RalmeNixLogType.Debug, "登陆云网盘失败 " + errMsg);
                }
            }
            return false;
        }
    }
}
