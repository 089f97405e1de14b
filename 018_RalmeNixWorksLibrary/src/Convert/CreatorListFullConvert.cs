/*
 * Joins the userName of every creatorInfo in the list with "、" to show all names, and trims the
 * trailing separators; a null or non-list value gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 点赞列表详细信息转换器
    /// </summary>
    public class CreatorListFullConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sourceValue = string.Empty;
            List<creatorInfo> creatorInfos = value as List<creatorInfo>;
            if (creatorInfos != null)
            {

                creatorInfos.ForEach((e) =>
                {
                    sourceValue += e.userName + "、";

                });
            }
            // TrimEnd removes every trailing "、", so names "A" and "B" yield "A、B".
            return sourceValue.TrimEnd('、');
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
