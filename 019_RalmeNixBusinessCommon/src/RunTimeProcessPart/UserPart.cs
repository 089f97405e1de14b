/*
 * Handles teacher login and logout around a class. For a Normal, Multimedia class start, it logs
 * in through TeachLoginService. On success it copies the returned class, user and schedule
 * identifiers into the context's user info. Other models pass straight through. At finish,
 * Normal-model contexts log out, and the logout result becomes the part's result.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.LoginServices;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using AddinService.Enum;
using AddinService.Interface.Runtime;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class UserPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region 属性
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Higher; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            // Stays empty unless TeachLogin sets it. The else branch below therefore always stores
            // an empty message.
            var errorMessage = string.Empty;
            if (args.Context.TeachModel == TeachModel.Normal && args.Context.SystemModel == SystemModels.Multimedia)
            {
                //上课，走老师登录逻辑
                var arg = new AddinService.EventArgs.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedArgs();
                DispatcherUtils.Invoke(new System.Action(() =>
                {
                    arg.Tip = RalmeNix.BusinessCommon.Language.LanguageFactory.LanguageKeys.BusinessCommon_Identifying;
                }));
                RalmeNix.JsonModel.User.pcTeachingLogin.PcTeachingLoginResp result;
                var stayTime=false;
                // TeachLogin also reports stayTime. On both success and failure it sets
                // ErrorStayTime to 1 in the returned error.
                if (TeachLoginService.GetInstance().TeachLogin(args, out result, out errorMessage, out stayTime))
                {
                    args.Context.CurrentLoginUser.UserInfo.classId=result.classId;
                    // The login response's userId becomes userAccount. Later steps that pass
                    // userAccount on, such as the screen-cast and remote-desktop parts, use this
                    // value.
                    args.Context.CurrentLoginUser.UserInfo.userAccount=result.userId;
                    args.Context.CurrentLoginUser.UserInfo.scheduleId=result.scheduleId;
                    if (stayTime)
                    {
                        error.ErrorStayTime = 1;
                    }
                    return true;
                  
                }
                else
                {
                    if (stayTime)
                    {
                        error.ErrorStayTime = 1;
                    }
                    return false;
                }

            }            
            else
            {
                error.ErrorMessage = errorMessage;
                return true;
            }
        }      
        #endregion
    

        #region "FinishClass"
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.Higher; }
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            // A null context, or any model other than Normal, skips logout and reports success
            // with an empty message.
            if (context != null && context.TeachModel == TeachModel.Normal)
            {
                return LoginServices.TeachLoginService.GetInstance().TeachLogout(context, out errorMessage);
            }
            errorMessage = string.Empty;
            return true;
        }
        #endregion
        #endregion
    }
}
