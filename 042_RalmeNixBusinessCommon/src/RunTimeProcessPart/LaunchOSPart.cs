/*
 * Checks the system environment while loading, at Highest priority; the only check made is
 * OSService's disk check.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.Language;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class LaunchOSPart:LauchPartBase,ILoadingPart
    {
        #region ILoadingPart 成员

        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                return  JobsPriority.Highest;
            }
            set
            {
               
            }
        }

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // The tip is set before the check so it names this step even when the check fails.
            LoadingTip = LanguageFactory.LanguageKeys.BusinessLaunchCommon_CheckSystemEnvironment;

            // CheckDisk fills errorMessage itself. A failure returns false with the service's
            // text, and a pass returns true with whatever CheckDisk left in the message.
            if (!OSService.CheckDisk(out errorMessage))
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
