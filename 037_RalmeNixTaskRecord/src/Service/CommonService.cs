/*
 * Builds a question label for a sequence number: the localized topic word followed by Chinese
 * numerals, or by decimal digits when the current language is en_US. A space separates the two
 * parts only in English.
 */
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.Utils.AutoNum;

namespace RalmeNix.TaskRecord.Service
{
    /// <summary>
    /// 抽取页面逻辑中公共服务。
    /// </summary>
    public class CommonService
    {
        /// <summary>
        /// 根据序号获取对应的题号文字，如“第一题”
        /// </summary>
        /// <param name="sequence">序号</param>
        /// <returns>题号文字</returns>
        public static string NumToUpper(int sequence)
        {
            string targetSequence = AutoNumFieldUtils.GetAutoNum(AutoNumType.Chinese_Number_2, sequence);

            // For en_US the Chinese form is discarded and recomputed as the Decimal form of the
            // same sequence.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                targetSequence = AutoNumFieldUtils.GetAutoNum(AutoNumType.Decimal, sequence);
            }

            const string replaceOldStr = "一十";
            const string replaceNewStr = "十";
            // Shortens 一十 to 十, so 一十二 becomes 十二; the decimal form never contains it, so this
            // only affects the Chinese output.
            if (targetSequence.Contains(replaceOldStr))
            {
                targetSequence = targetSequence.Replace(replaceOldStr, replaceNewStr);
            }
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                return string.Format("{0} {1}", LanguageFactory.GetStringByKey("GlobalLanguage_Topic"), targetSequence);
            }
            return string.Format("{0}{1}", LanguageFactory.GetStringByKey("GlobalLanguage_Topic"), targetSequence);
        }
    }
}
