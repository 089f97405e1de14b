/*
 * Picks one of three localized format strings for a selected-count label from three bound values
 * and fills in the count. The first flag is checked before the second, and only a false first flag
 * lets the second one choose. A missing or unset flag reads as false, and a missing count reads as
 * zero. Fewer than three values give an empty string.
 */
using System;
using System.Windows.Data;
using System.Windows;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 已选中的组数量转换器
    /// </summary>
    public class GroupSlectedNumberConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员
        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than three bound values skip every branch and fall through to the empty string
            // at the end.
            if (values != null && values.Length >= 3)
            {
                bool isgroup = false;
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    // Convert.ToBoolean takes a bool or the strings "True" and "False"; any other
                    // string throws a FormatException.
                    isgroup = System.Convert.ToBoolean(values[0]);
                }
                
                bool ischoice = false;
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    ischoice = System.Convert.ToBoolean(values[1]);
                }

                
                int selectednumber = 0;
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    selectednumber = System.Convert.ToInt32(values[2]);
                }
                // When isgroup is true the choice flag is ignored. For example, the values true,
                // true and 4 give the group-set text with 4.
                if (isgroup)//如果是成果布置
                {
                    return string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_GroupBeenSetFormat"), selectednumber);
                }
                else
                {
                    // This is reached only when isgroup is false. ischoice then picks between the
                    // chosen text and the group-chosen text, with the same count filled in.
                    if (ischoice)//如果是师生选取
                    {
                        return string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_ChiocsedFormat"), selectednumber);
                    }
                    else//小组选取
                    {
                        return string.Format(LanguageFactory.GetStringByKey("TeachTaskPlayer_GroupChiocedFormat"), selectednumber);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 反转换
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
