/*
 * A loading part at Normal priority that calls RoutedCommandService.InitCommand and always reports
 * success with an empty error message.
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
    internal class RouteCommandPart:LauchPartBase, ILoadingPart
    {
        #region ILoadingPart 成员

        /// <summary>
        /// Never assigned here, so the tip in its progress event stays null unless set from
        /// outside.
        /// </summary>
        public string LoadingTip { get; set; }

        public AddinService.Enum.JobsPriority LoadingPriority
        {
            get
            {
                // Fixed at Normal, and the setter discards assigned values.
                return JobsPriority.Normal;
            }
            set
            {
            }
        }

        /// <summary>
        /// The context is not used. Success is reported unconditionally, and any exception from
        /// InitCommand propagates to the caller.
        /// </summary>
        public bool PartLoading(IContext context, out string errorMessage)
        {
            RoutedCommandService.InitCommand();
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
