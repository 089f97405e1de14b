/*
 * Picks the text colour for a file sync state in the prepare center. The bound state string is
 * compared with the Chinese or English names of the SYNCING and Completed states, whichever
 * matches the current language. Either of those states gets a warm highlight brush, and anything
 * else, including null, gets dark grey. Converting back is not supported and returns null.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Cache;
using GetSyncList = RalmeNix.JsonModel.Cache.GetSyncList;
using MelroRex.LaunchUtils;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.PrepareCenter.Converter
{
    /// <summary>
    ///备课中心 文件同步状态"同步中"、"已同步" 显示颜色转换
    /// </summary>
    public class SyncStateToForgroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not a string is treated as an empty string before the comparison.
            var strValue = value is string ? value as string : "";
            // Only the name form for the current language counts. With zh_CN active, an English
            // state name gets the default colour, and the reverse holds for en_US; any other
            // language type always gets the default.
            if (
                ((strValue == GetSyncList.SyncState.SYNCING.EnumToString() || strValue == GetSyncList.SyncState.Completed.EnumToString())
                 && BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                AddinService.Enum.LanguageType.zh_CN)
                ||
                ((strValue == GetSyncList.SyncState.SYNCING.EnumToEnglishString() || strValue == GetSyncList.SyncState.Completed.EnumToEnglishString())
                 && BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                AddinService.Enum.LanguageType.en_US)
                )
            {
                // A new brush is created on every call.
                return new SolidColorBrush(System.Windows.Media.Color.FromRgb(215, 136, 104));
            }
            return new SolidColorBrush(System.Windows.Media.Color.FromRgb(51, 51, 51));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }


    }
}
