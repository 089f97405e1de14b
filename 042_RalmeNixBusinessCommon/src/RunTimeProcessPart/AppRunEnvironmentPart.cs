/*
 * Verifies the run environment while loading: first the user check, then the directory-structure
 * check, both through ApplicationRunEnvironmentService. The first failing check ends the step and
 * returns false with the message the service wrote, and any later check is not run.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.Language;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class AppRunEnvironmentPart : LauchPartBase, ILoadingPart
    {
        #region ILoadingPart 成员

        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                // The setter ignores assignments, so this part always reports Highest.
                return JobsPriority.Highest;
            }
            set
            {
             
            }
        }

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            LoadingTip = LanguageFactory.LanguageKeys.BusinessLaunchCommon_InitData;
            Log.Write(Log.LogType.Process, "检查用户信息");
            if (!RalmeNix.BusinessCommon.CommonService.ApplicationRunEnvironmentService.CheckUser(out errorMessage))//检查当前windows用户与 上次登录账户是否相同
            {
                Log.Write(Log.LogType.Process, "检查用户信息失败");
                return false;
            }
            Log.Write(Log.LogType.Process, "检查用户信息完成");

            //临时目录
            Log.Write(Log.LogType.Process, "检查目录结构");
            // Reached only after the user check passed. A failed directory check returns without
            // the failure log entry that the user check writes.
            if (!ApplicationRunEnvironmentService.CheckDirectory(out errorMessage))
            {
                return false;
            }
            Log.Write(Log.LogType.Process, "检查目录结构完成");


            return true;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
