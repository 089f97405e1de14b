/*
 * Decides whether an export or statistics element is shown. It returns Visible only in the
 * AppTestPlayer environment, and only for the case chosen by the binding's string parameter.
 * Parameter "1" shows the element outright. Parameters "2" and "3" need the first bound value to
 * be an AiTabItem named "ItemStatics", and "3" also needs the second value to be a true bool.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.Converts
{
    /// <summary>
    /// 根据条件控制是否显示Item
    /// </summary>
    public class ExportStaticsVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// parameter: 1 默认页面详情登录， 2 Item页面才显示， 3 Item页面导出Page才显示
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or blank parameter hides the element before the environment is even
            // checked.
            if (parameter == null || string.IsNullOrEmpty(parameter.ToString())) return Visibility.Collapsed;
            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.AppTestPlayer) return Visibility.Collapsed;// 测试模式
            // The comparisons use string Equals, so only a parameter passed as a string can match
            // any case.
            if ("1".Equals(parameter)) //默认页面详情  登录
            {
                return Visibility.Visible;
            }
            if (values[0] is AiTabItem)
            {
                var item = values[0] as AiTabItem;
                if ("2".Equals(parameter)) //Item页面
                {
                    if ("ItemStatics".Equals(item.Name)) return Visibility.Visible;
                    return Visibility.Collapsed;
                }
                else if ("3".Equals(parameter)) //Item页面下导出的Page
                {
                    if (!"ItemStatics".Equals(item.Name)) return Visibility.Collapsed;
                    // If values[1] is not a bool, this case falls through to the final Collapsed.
                    if (values[1] is bool)
                    {
                        var isChecked = (bool)values[1];
                        if (isChecked) return Visibility.Visible;
                        return Visibility.Collapsed;
                    }
                }
            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null because the converter only works from source to target.
            return null;
        }
    }
}
