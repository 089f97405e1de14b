/*
 * Decides how the client reaches its server and stores that decision in the shared context. While
 * loading, it probes the local portal, initialises the server configuration, may try the remote
 * server, and writes the final run type to both IContext and ContextManager. At login it
 * initialises the configuration again, re-detects the server type unless a link attempt is already
 * running, and starts the heartbeat. Logout ends the heartbeat and saves the font-size settings.
 */
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
using System;
using RalmeNix.BusinessCommon.Language;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 登录组件
    /// 服务配置组件
    /// </summary>
    class LaunchServiceConfigPart : LauchPartBase, ILoginPart, ILoginOutPart, ILoadingPart
    {
        #region ILoginPart 成员

        //登录时  优先初始化配置(此处优先级最高)
        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Highest;
            }
            set
            {
              
            }
        }

        //登录时 优先初始化配置(此处优先级最高)
        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            // Runs on every login before the link check, so the configuration is initialised even
            // when detection below is skipped.
            AppConfigBiz.InitServerConfig();
            // Starts at the enum default. TryLinkServer replaces it only when no link attempt is
            // running; otherwise it is not used.
            RunType runType = new RunType();
            //检录服务器类型
            if (!ServerLinkHelper.IsTryingLink)
            {
                //检录服务器类型
                ServerLinkHelper.TryLinkServer(out runType);
                //更新当前类型
                ContextManager.Instance.UpdateRunType(runType);

                //初始化字体
                FontSizeBiz.InitFontSizeSettings();
            }
            
            //开启心跳
            new BusinessCommon.ServerConfig.ServerConfigService().StartLinkHeartBeat();
            errorString = string.Empty;

            return true;
        }

        #endregion

        #region ILoginOutPart 成员

        public JobsPriority LoginOutPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Each call creates its own ServerConfigService to end the heartbeat, then saves font
        /// settings, and always returns true.
        /// </summary>
        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            //终止心跳
            new BusinessCommon.ServerConfig.ServerConfigService().EndLinkHeartBeat();

            //保存字体
            FontSizeBiz.SaveFontSizeSettings();

            errorMessage = string.Empty;
            return true;
        }

        #endregion

        #region ILoadingPart
        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                return JobsPriority.Lower;
            }
            set
            {
                
            }
        }

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // Raises the tip-changed event as well as setting LoadingTip, so listeners get the tip
            // before the link checks below run.
            LauchProcessControl.OnLoadingTipChanged(new LoadingTipChangedArgs() { Tip = LanguageFactory.LanguageKeys.BusinessLaunchCommon_InitServiceConfig });
            LoadingTip = LanguageFactory.LanguageKeys.BusinessLaunchCommon_InitServiceConfig;
            //首先采用本地服务器配置
            context.RunType = ServerLinkHelper.TryLinkLocalPortal() ? AddinService.Enum.RunType.IntranetOnline : RunType.Online;
            //更新当前类型
            ContextManager.Instance.UpdateRunType(context.RunType);
            // This first initialisation runs after the run type has been set from the local-portal
            // probe: IntranetOnline if TryLinkLocalPortal returned true, Online otherwise.
            AppConfigBiz.InitServerConfig();

            //检录服务器类型
           
            RunType runType = new RunType();
            // Example: if TryLinkLocalPortal returned false, the type is Online and the remote
            // server is always tried. If it returned true and RemotePortal has the same IP as
            // ConfigPortalUrl, the try is skipped and the type stays IntranetOnline.
            if (CheckNeedTryLink(context.RunType))
            {
                ServerLinkHelper.TryLinkServer(out runType);
              
            }
            else
            {
                runType = AddinService.Enum.RunType.IntranetOnline;
            }

            // When the probe gave Online but detection returned another type, the configuration is
            // initialised again, because the first initialisation ran while the type was still
            // Online.
            if (runType != RunType.Online && context.RunType == RunType.Online)
            {
                AppConfigBiz.InitServerConfig();
            }
            
            // The detected type overwrites the probe result in both the context and
            // ContextManager, so later parts see only the final value.
            context.RunType = runType;
            //更新当前类型
            ContextManager.Instance.UpdateRunType(context.RunType);

            
            errorMessage = string.Empty;
            return true;
        }




        /// <summary>
        /// 检测是否需要尝试连接
        /// 1.当前为在线模式
        /// 2.未配置远程地址或远程地址与本地地址不同
        /// </summary>
        /// <param name="runType"></param>
        /// <returns></returns>
        private bool CheckNeedTryLink(RunType runType)
        {
            // An Online type always leads to a link try, without reading any address.
            if (runType == RunType.Online)
                return true;

            string originalIp;
            string originalPort;
            string remoteIp;
            string remotePort;
            string remotePortal=string.Empty;
            try
            {
                // A failing read is swallowed and leaves remotePortal empty, which is handled the
                // same as a missing setting: the link is tried.
                remotePortal = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.RemotePortal);
            }
            catch (Exception)
            {
                
            }
            if (string.IsNullOrEmpty(remotePortal))
            {
                return true;
            }
            LocalServiceConfigService.GetAddressAndPortByPortal(PortalUriHelper.ConfigPortalUrl, out originalIp,
                                                                out originalPort);
            LocalServiceConfigService.GetAddressAndPortByPortal(remotePortal, out remoteIp, out remotePort);

            // Only the addresses are compared. The ports are parsed but do not affect the result,
            // so the same IP on another port still skips the try.
            if (originalIp == remoteIp)
            {
                return false;
            }
            
            return true;
        }
 
        #endregion

        public void Dispose()
        {
        }
    }
}
