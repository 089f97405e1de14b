/*
 * Picks a hex colour string from two bound values: values[0] as a mouse-over bool and values[1] as
 * a string code.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.UIResources.Converters.ColorConverters
{
    /// <summary>
    /// 选中按钮是否为高亮显示
    /// </summary>
    public class SelectToColorConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values gives the not-hovered colour for code "0".
            if (values == null || values.Count() < 2)
            {
                return "#666666";
            }
            // A missing value counts as mouse-over true and code "0", so two unset values give
            // "#333333".
            bool isMouseOver = true;
            string bigCode = "0";
            if (values[0] != null && DependencyProperty.UnsetValue != values[0])
            {
                isMouseOver = (bool)values[0];
            }
            if (values[1] != null && DependencyProperty.UnsetValue != values[1])
            {
                bigCode = (string)values[1];
            }
            if (isMouseOver)
            {
                // Example: hovered with code "5" gives "#1786e6"; not hovered with code "5" gives
                // "#333333".
                return bigCode == "0" ? "#333333" : "#1786e6";
            }
            else
            {
                return bigCode == "0" ? "#666666" : "#333333";
            }
        }

        /// <summary>
        /// The binding is one-way only; there is nothing to convert back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
