/*
 * Handles server address settings, heartbeat control and reachability checks for the portal and
 * the server. Most methods forward to LocalServiceConfigService, AppConfigBiz, PortalUriHelper,
 * ServerHeartBeat or ServerLinkHelper. TryTryLinkServer carries the main logic: it tests the local
 * portal first, optionally refreshes the server config, then tests the server. It then publishes
 * the resulting run type to ContextManager before reporting success through an optional callback.
 */
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Model;
using System.Collections.Generic;
using RalmeNix.BusinessFramework.BaseBusiness;
using System;
using RalmeNix.BusinessFramework.RemoteHelps;
using AddinService.Model.BusinessModel;

namespace RalmeNix.BusinessCommon.ServerConfig
{
    internal class ServerConfigService : IServerConfigService
    {
        /// <summary>
        /// Splits portalUrl into an ip and a port, and saves the pair only when that split
        /// succeeds. A failure while saving is logged rather than thrown, so callers see no error
        /// either way.
        /// </summary>
        public void SaveAutoLoginSetting(string portalUrl)
        {
            //1.要写入的数据
            string ip, port;
            if (LocalServiceConfigService.GetAddressAndPortByPortal(portalUrl, out ip, out port))
            {
                try
                {
                    LocalServiceConfigService.SaveLocalServerConfig(ip, port);
                }
                catch (Exception ex)
                {
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex, "写入服务器配置异常", "Program.Main()");
                }
            }
            else
            {
                // ip and port hold whatever the failed split left in them, and that goes into the
                // log text.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "平台参数错误" + "ip=" + ip + "port=" + port, "写入服务器配置", "Program.Main()");
            }
        }

        /// <summary>
        /// With needClear set, saving the address is followed by clearing the cached server config
        /// and the portal port, the same two calls ClearSetting makes.
        /// </summary>
        public void SaveLocalServerCongfig(string ip, string port,bool needClear)
        {
            LocalServiceConfigService.SaveLocalServerConfig(ip, port);
            if (needClear)
            {
                AppConfigBiz.ClearServerConfig();
                PortalUriHelper.ClearPort();
            }
        }

        public void StartLinkHeartBeat()
        {
            ServerHeartBeat.StartBeat();
        }

        public void EndLinkHeartBeat()
        {
            ServerHeartBeat.StopBeat();
        }

        // 开始/停止 课程监听
        public void StartClass()
        {
            ServerHeartBeat.StartClass();
        }

        public void FinishClass()
        {
            ServerHeartBeat.FinishClass();
        }

        /// <summary>
        /// The resolved server URL from ServerLinkHelper is discarded; only the reachability result
        /// is returned.
        /// </summary>
        public bool TryLinkServerUrl(string url, int timeOut)
        {
            string serveUrl;
            return ServerLinkHelper.TryLinkServerUrl(url, timeOut, out serveUrl);
        }

        /// <summary>
        /// 获取当前的设置列表代理
        /// </summary>
        /// <returns></returns>
        public List<PortalSetitingInfo> GetPortalSetitingInfos()
        {
            return LocalServiceConfigService.GetPortalSettingInfos();
        }

        /// <summary>
        /// 保持全部配置列表
        /// </summary>
        /// <param name="setitingInfos">配置信息列表</param>
        public void SaveSetitingInfos(List<PortalSetitingInfo> setitingInfos)
        {
            LocalServiceConfigService.SavePortSettingInfos(setitingInfos);
        }

        public string GetCustomLogoPath()
        {
            return AppConfigBiz.GetEmptyOrConfig(JsonModel.Enum.ConfigKeyEnum.CustomLogoPic, false);
        }

        public void DownAndCacheLogo(string remotePath, string localPath)
        {
            var downFileBiz = new DownFileBiz();
            downFileBiz.DownNoResourceFile(remotePath, localPath);
        }

        /// <summary>
        /// 清空配置
        /// </summary>
        public void ClearSetting()
        {
            AppConfigBiz.ClearServerConfig();
            PortalUriHelper.ClearPort();
        }

        /// <summary>
        /// 尝试连接到服务器
        /// </summary>
        /// <param name="isUpdateConfig">是否更新服务器配置</param>
        public void TryTryLinkServer(bool isUpdateConfig = false,System.Action<bool> callBack=null)
        {
            //判断是否正在连接
            if (ServerLinkHelper.IsTryingLink)
            {
                // While another link attempt is running, this returns at once: the run type is not
                // touched and callBack is not called.
                return;
            }
            RunType runType;
            //尝试连接到局域网端口
            if (ServerLinkHelper.TryLinkLocalPortal())
            {
                //更新基本配置信息
                if (isUpdateConfig)
                {
                    // The server config is refreshed only after the local portal answers, and
                    // before the server itself is tried.
                    AppConfigBiz.InitServerConfig();
                }
                //尝试连接到基本服务器端口
                ServerLinkHelper.TryLinkServer(out runType) ;
            }
            else
            {
                // When the portal cannot be reached, the server is not tried and the run type
                // becomes Offline.
                runType = RunType.Offline;
            }
            ContextManager.Instance.UpdateRunType(runType);
            //通知完成
            if(callBack!=null)
            {
                // callBack receives true for any run type other than Offline, and it runs after
                // ContextManager has already been updated.
                callBack(runType != RunType.Offline);
            }
        }
    }
}
