/*
 * A loading part at Higher priority that reads the proxy server configuration through a new
 * ProxyConfigService on each call, logging before and after. It always reports success with an
 * empty error message.
 */
using System;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.BusinessCommon;
using AddinService.Enum;
using AddinService.Interface.Runtime;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.PropcessControl;
namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    internal class ProxyConfigPart : LauchPartBase, ILoadingPart
    {
        #region ILoadingPart 成员

        /// <summary>
        /// Nothing here assigns the tip, so it stays null unless set from outside.
        /// ProgramProcessControl.Loading copies it into each progress event.
        /// </summary>
        public string LoadingTip { get; set; }

        public AddinService.Enum.JobsPriority LoadingPriority
        {
            get
            {
                // Fixed at Higher, and the setter ignores assignments, so this part sorts ahead of
                // loading parts with a lower priority value.
                return JobsPriority.Higher;
            }
            set
            {
            }
        }

        /// <summary>
        /// No exception is caught here, so a failure inside GetProxy propagates to the caller
        /// instead of producing a false result.
        /// </summary>
        public bool PartLoading(IContext context, out string errorMessage)
        {
            Log.Write(Log.LogType.Info, "读取代理服务器配置");
            new ProxyConfigService().GetProxy(context);
            Log.Write(Log.LogType.Info, "读取代理服务器配置完成");
            errorMessage = string.Empty;
            return true;
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            
        }

        #endregion
    }
}
