/*
 * Multi-binding converter that turns two boolean inputs into a Visibility. The converter parameter
 * picks which one of the four true/false combinations shows the element, and every other case
 * collapses it. Each parameter value shows the element for exactly one combination, so binding the
 * same two inputs with each of "0" to "3" shows exactly one element at a time.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace RalmeNix.UIResources.Converters.ImageConverters
{
    #region ChoicePngConvert

    /// <summary>
    /// ChoicePngConvert
    /// </summary>
    public class ChoicePngConvert : IMultiValueConverter
    {
        /// <summary>
        /// 重写转换方法
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two values, or a null in either of the first two, hides the element
            // before the parameter is read.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
            {
                return Visibility.Collapsed;
            }
            // A value that is not a bool, such as DependencyProperty.UnsetValue before the binding
            // resolves, counts as false instead of throwing.
            bool isPrimary = values[0] is bool ? ((bool)values[0]) : false;
            bool isSecondary = values[1] is bool ? ((bool)values[1]) : false;
            // A parameter that is not a string becomes null through as and falls to default.
            // Example: inputs (true, false) give Visible only for "0".
            switch ((parameter as string))
            {
                case "0":
                    if (isPrimary && !isSecondary)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "1":
                    if (isPrimary && isSecondary)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "2":
                    if (!isPrimary && !isSecondary)
                    {
                        return Visibility.Visible;
                    }
                    break;
                case "3":
                    if (!isPrimary && isSecondary)
                    {
                        return Visibility.Visible;
                    }
                    break;
                default:
                    return Visibility.Collapsed;
            }
            // Reached when the parameter matched a case but the inputs did not, e.g. parameter "1"
            // with inputs (true, false).
            return Visibility.Collapsed;
        }

        /// <summary>
        /// 转换回值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    #endregion
}
