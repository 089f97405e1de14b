/*
 * Turns a list of creatorInfo entries into a short localized line that names at most the first
 * three users and gives the total count. It uses one format string when some names are left out
 * and another when all are shown. Null or non-list input yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;

using RalmeNix.WorksLibrary.Language;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 点赞列表简要信息转换器
    /// </summary>
    public class CreatorListBrieflyConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sourceValue = string.Empty;
            List<creatorInfo> creatorInfos = value as List<creatorInfo>;
            if (creatorInfos != null)
            {
                var tempCount = 0;
                foreach (var comment in creatorInfos)
                {
                    tempCount++;
                    sourceValue += comment.userName + "、";
                    // Stops after the third name, so for creators A to E the text so far is
                    // "A、B、C、".
                    if (tempCount == 3)
                        break;
                }
                if (!string.IsNullOrEmpty(sourceValue))
                {
                    // The count is the full list size, so five creators pass "A、B、C" and 5 to
                    // BrieflyNamesFormat1, while two creators pass "A、B" and 2 to
                    // BrieflyNamesFormat2.
                    if (creatorInfos.Count > 3)
                    {
                        return string.Format(LanguageFactory.LanguageKeys.BrieflyNamesFormat1,sourceValue.TrimEnd("、".ToCharArray()),creatorInfos.Count);
                    }
                    else
                    {
                        return string.Format(LanguageFactory.LanguageKeys.BrieflyNamesFormat2, sourceValue.TrimEnd("、".ToCharArray()), creatorInfos.Count);
                    }
                }
            }
            return sourceValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
