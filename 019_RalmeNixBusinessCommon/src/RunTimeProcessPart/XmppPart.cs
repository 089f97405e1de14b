/*
 * Manages XMPP presence around a class, but only when the portal login type is AuthorizationLogin
 * or AuthenticationLogin. At start in the Normal model it requests XMPP info and lets
 * XMPPService.CheckTeaching decide the result. At finish, outside the OperatingSystem model, it
 * calls XMPPService's FinishClass and logs it. Every other case returns true without touching
 * XMPP.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessCommon.Xmpp;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum;
using AddinService.Interface.Runtime;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class XmppPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            if (args.Context.TeachModel == TeachModel.Normal)
            {
                var type = ServerUriService.protalLoginType;
                // The stored login type is compared with the string form of each PortalType value.
                // Any other value skips XMPP and lets the class start.
                if (!(type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthorizationLogin))
                    || type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthenticationLogin))))
                {
                    return true;
                }
                // The info request is issued before CheckTeaching, whose boolean becomes the
                // part's result.
                XmppBiz.GetXmppInfoReq(true);
                bool isCancel;
                var progress = XMPPService.Instance.CheckTeaching(out isCancel);
                // A user cancel sets ErrorStayTime to 1 and a fixed message. The returned value is
                // still CheckTeaching's own result.
                if (isCancel)
                {                   
                    error.ErrorStayTime = 1;
                    error.ErrorMessage =   "User Cancel";
                }                
                return progress;
            }
            else
            {
                return true;
            }
        }
        #endregion
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            // Highest priority for finishing, while starting uses Normal.
            get { return AddinService.Enum.JobsPriority.Highest; }
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            // Finishing is gated on the system model, not on the teach model that gates starting.
            if (context.SystemModel != SystemModels.OperatingSystem)
            {
                var type = ServerUriService.protalLoginType;
                if (!(type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthorizationLogin)) ||
                                        type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.AuthenticationLogin))))
                {
                    errorMessage = string.Empty;
                    return true;
                }
                XMPPService.Instance.FinishClass(context);
                Log.Write(Log.LogType.Info, "下课时XMPP下线", "", "");
            }
            errorMessage = string.Empty;
            return true;
        }
    }
}
