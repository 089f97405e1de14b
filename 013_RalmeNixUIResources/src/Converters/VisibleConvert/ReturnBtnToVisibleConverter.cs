/*
 * Decides whether a back button shows from bound values: values[0] as the current index, with
 * values[1] and values[2] as counts. Index 0 uses values[1] and any other index uses values[2],
 * and the button shows only when the chosen value is present and not "0".
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.UIResources.Converters.VisibleConvert
{
    /// <summary>
    /// 是否显示返回按钮
    /// </summary>
    public class ReturnBtnToVisibleConverter : IMultiValueConverter
    {
        //values:当前索引，界面同时打开的页个数,粗略判断页面层级
        //targetType:Visibility
        //Parameter:说明当前是首页，无父容器索引
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null parameter marks the home page, so a missing or zero index hides the
            // button there.
            if (parameter != null && (values[0] == null || values[0] == DependencyProperty.UnsetValue || (int)values[0] == 0))
            {
                return Visibility.Collapsed;
            }
            if (values[0] == null)
            {
                return Visibility.Collapsed;
            }
            if ((int)values[0] == 0)
            {
                if (values[1] == null || values[1] == DependencyProperty.UnsetValue)
                {
                    return Visibility.Collapsed;
                }
                // Counts are compared as text, so any value whose ToString is "0" hides the
                // button.
                if (values[1].ToString().Equals("0"))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            // Example: index 2 with values[2] equal to 3 gives Visible; a values[2] of 0 gives
            // Collapsed.
            if (values[2] == null || values[2] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }
            if (values[2].ToString().Equals("0"))
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// The binding is one-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
