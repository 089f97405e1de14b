/*
 * Start-teaching step, at Lowest priority, that ends the ScreenRoute process and then starts the
 * screen-cast service for the logged-in user's account. It runs in every teach and system model
 * and always returns true with an empty message.
 */
#region using

using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Runtime;
using AddinService.Model.Runtime;
using AddinService.Enum;

#endregion

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    public class ScreenCastPart:PartBase,IStartTeachingPart
    {
        public JobsPriority StartTeachingPriority
        {
            get { return JobsPriority.Lowest; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out RuntimeErrorInfo error)
        {
            //上课时结束屏幕路由进程
            ProcessUtils.KillProcessByName("ScreenRoute");
            BusinessLaunchCommonFactory.GetInstance().GetScreenCastService().StartTeaching(args.Context.CurrentLoginUser.UserInfo.userAccount);
            error = new RuntimeErrorInfo();
            error.ErrorMessage = string.Empty;
            return true;  
        }
    }
}
