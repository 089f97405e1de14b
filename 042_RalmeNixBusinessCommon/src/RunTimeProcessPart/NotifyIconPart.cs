/*
 * Takes part in initialization and logout, both at Lower priority, by forwarding each call and its
 * error message to the NotifyIconService singleton. The base class registers each instance on
 * construction.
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
    /// <summary>
    /// Because it implements both interfaces, a registry that files parts by interface, such as
    /// ProgramProcessControl.AddPart, places it in both the initialization and the logout lists.
    /// </summary>
    internal class NotifyIconPart : LauchPartBase, IInitializationPart, ILoginOutPart        
    {
        #region IInitializationPart 成员

        public AddinService.Enum.JobsPriority InitializationPriority
        {
            get
            {
                // The priority is fixed at Lower, and the setter discards any assigned value.
                return JobsPriority.Lower;
            }
            set
            {
            }
        }

        public bool PartInit(out string errorMessage)
        {
            // The success flag and error message come straight from NotifyIconService.Init.
            return NotifyIconService.GetInstance().Init(out errorMessage);
        }

        #endregion

        #region ILoginOutPart 成员

        public AddinService.Enum.JobsPriority LoginOutPriority
        {
            get
            {
                return JobsPriority.Lower;
            }
            set
            {
            }
        }

        public bool PartLoginOut(IContext context, out string errorMessage)
        {
            // The context is not used; the outcome comes entirely from NotifyIconService.LoginOut.
            return NotifyIconService.GetInstance().LoginOut(out errorMessage);
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {            
       
        }

        #endregion
    }
}
