/*
 * Turns three bound values into the label for a browsed vote item: a correctness flag, the number
 * of chosen items and the score. A correct item shows the localized item prefix followed by the
 * count and a colon. Otherwise it shows the score with a localized point suffix, or a localized
 * zero-point text when no score is bound. Values that are null or unset keep their defaults of
 * false, 0 and empty.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Vote.Convert
{
    public class VoteItemBrowseChoiseConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        /// <summary>
        /// 把是否通过绑定，是否有对的选择，以及数目转换为文本
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool bCorrect = false;//是否正确
            int num = 0;//选择数目
            string point = string.Empty;//选择的得分
            
            // With fewer than three values all defaults stay, so the zero-point text is returned.
            if (values != null && values.Length >= 3)
            {
                //解析是否正确
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    if (values[0] is String)
                    {
                        // A string flag counts as correct only when it is exactly "1"; "true" or
                        // "0" both give false.
                        bCorrect = ((string)values[0] == "1");
                    }
                    else
                    {
                        // Other types go through Convert.ToBoolean, so an integer 1 or a boxed
                        // true both mark the item correct.
                        bCorrect = System.Convert.ToBoolean(values[0]);
                    }
                }

                //学生选择的项目数目
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    // Non-numeric values make Convert.ToInt32 throw rather than fall back to 0.
                    num = System.Convert.ToInt32(values[1]);
                }

                //学生选择的项目得分
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    point = System.Convert.ToString(values[2]);
                }
            }
            
            //正确
            if (bCorrect)
            {
                // For example, a count of 2 gives the localized prefix followed by "2:".
                return LanguageFactory.GetStringByKey("GlobalLanguage_Item") + num.ToString() + ":";
            }
            else
            {
                // Only a missing score counts as empty; a score of "0" still yields "0" plus the
                // point suffix.
                if (string.IsNullOrEmpty(point))
                {
                    return LanguageFactory.GetStringByKey("GlobalLanguage_0Point");
                }
                else
                {
                    return point + LanguageFactory.GetStringByKey("GlobalLanguage_Point");
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
