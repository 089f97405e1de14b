/*
 * A login part at Normal priority whose login step does nothing and always reports success.
 */
using System;
using System.Windows;
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.PropcessControl;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    internal class SkinPart:LauchPartBase, ILoginPart
    {

        #region ILoginPart 成员

        /// <summary>
        /// Fixed at Normal, and the setter ignores assignments.
        /// </summary>
        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Normal;
            }
            set
            {
            }
        }

        /// <summary>
        /// Always succeeds with an empty error string, so it can never stop the login run.
        /// </summary>
        public bool PartLogin(IContext context, out string errorString)
        {
            errorString = string.Empty;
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
