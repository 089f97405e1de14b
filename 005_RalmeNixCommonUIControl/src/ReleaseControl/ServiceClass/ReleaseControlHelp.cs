/*
 * Static helpers for the release times: they format the current time from the system time service
 * and validate a class's release and finish times. CheckTime runs two checks in order; at the
 * first failure it shows a localized prompt and returns false. The private helpers parse the time
 * strings with DateTime.TryParse and treat text that does not parse as a failure.
 */
using System;

using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.ReleaseControl.ServiceClass
{
    public class ReleaseControlHelp
    {
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <param name="isFtime"></param>
        /// <returns></returns>
        public static string GetNowTime(bool isFtime = false)
        {
            // The time comes from the system time service, not the local machine clock.
            var date = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
            // With isFtime true, the result is exactly one day after now.
            date = isFtime ? date.AddDays(1) : date;
            // This fixed 24-hour text is the form the time strings take, and TryParse below reads
            // them back.
            return date.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 时间先后验证
        /// </summary>
        /// <param name="cReleaseClass"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool CheckTime(ReleaseClass cReleaseClass, IContext context)
        {
            // The prompt mode depends on the environment: Student in the Resource environment,
            // Presentation otherwise.
            var mode = context.Environment == ResourceEnvironment.Resource ? ShowModes.Student : ShowModes.Presentation;
            // First check: when a finish time is enabled, it must parse and be no earlier than
            // now. An empty or unparsable value also fails.
            if (cReleaseClass.FinishedTimeEnable && !IsTimeSatisfy(cReleaseClass.FinishedTime))
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_FinTimeLessNow, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, mode));
                return false;
            }
            // The second check runs only when both times are enabled. Release must be strictly
            // before finish, so equal times are rejected.
            if (cReleaseClass.ReleaseTimeEnable &&
                cReleaseClass.FinishedTimeEnable &&
                !IsReleaseTimeLargerThanFinishTime(cReleaseClass.ReleaseTime, cReleaseClass.FinishedTime))
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_FinTimeLessReleaseTime, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, mode));
                return false;
            }
            return true;
        }

        private static bool IsReleaseTimeLargerThanFinishTime(string strReleaseTime, string strFinishTime)
        {
            DateTime dateFinTime;
            // Finish or release text that does not parse makes the ordering check fail.
            if (!DateTime.TryParse(strFinishTime, out dateFinTime))
            {
                return false;
            }
            DateTime datereReTime;
            if (!DateTime.TryParse(strReleaseTime, out datereReTime))
            {
                return false;
            }
            // For example, a release of 08:00 and a finish of 09:00 on the same day gives true,
            // while 09:00 and 09:00 gives false.
            return datereReTime < dateFinTime;
        }

        /// <summary>
        /// 比较时间
        /// </summary>
        /// <param name="strTime"></param>
        /// <returns></returns>
        private static bool IsTimeSatisfy(string strTime)
        {
            // An empty value fails the check; it does not mean there is no deadline.
            if (string.IsNullOrEmpty(strTime))
                return false;
            DateTime itemdt;
            var isdt = DateTime.TryParse(strTime, out itemdt);
            // A time equal to now passes. It is compared against the same system time service that
            // GetNowTime uses.
            return isdt && itemdt >= BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
        }
    }
}
