/*
 * Computes a remaining height for a WPF multi-binding: the second outline height minus the first
 * outline height and the toolbar height, with zero as the lowest result. Each height that is
 * subtracted counts only when its paired Visibility value is Visible, and unset heights or unset
 * visibilities count as zero. ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;


namespace RalmeNix.ResourcePlayer.Convert
{
    /// <summary>
    /// 根据传入的Visibility来切换正确的引用
    /// 没有找到合适的样式来判断visable和hidden 而转为double类型的函数参数也就没有找到函数
    /// </summary>
    public class TeachContentHeightConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Five values are expected in this order: outline height 1, outline height 2, toolbar
            // height, outline 1 visibility and toolbar visibility. If any of them is missing or
            // null, the result is null.
            if (values == null || values.Length < 5 
                || values[0] == null || values[1] == null 
                || values[2] == null || values[3] == null 
                || values[4] == null)
            {
                return null;
            }

            double dOutlineHeight1 = 0;
            double dOutlineHeight2 = 0;
            double dToolBarHeight = 0;
            
            if (!DependencyProperty.UnsetValue.Equals(values[0]))
            {
                // The unboxing cast requires a boxed double; any other type throws an
                // InvalidCastException.
                dOutlineHeight1 = (double)values[0];
            }
            if (!DependencyProperty.UnsetValue.Equals(values[1]))
            { 
                dOutlineHeight2 = (double)values[1];
            }
            if (!DependencyProperty.UnsetValue.Equals(values[2]))
            {
                dToolBarHeight = (double)values[2];
            }

            if (DependencyProperty.UnsetValue.Equals(values[3]))
            {
                dOutlineHeight1 = 0;
            }
            else
            {
                Visibility state1 = (Visibility)(values[3]);
                if (!state1.Equals(Visibility.Visible))
                {
                    dOutlineHeight1 = 0;
                }
            }

            if (DependencyProperty.UnsetValue.Equals(values[4]))
            {
                dToolBarHeight = 0;
            }
            else
            {
                Visibility state2 = (Visibility)values[4];
                if (!state2.Equals(Visibility.Visible))
                {
                    dToolBarHeight = 0;
                }
            }
            
            // Example: heights of 500, 120 and 40 with both parts Visible give 340, and with the
            // toolbar Collapsed give 380. Whenever the subtracted heights reach 500 or more, the
            // result is 0.
            return (dOutlineHeight2 - dOutlineHeight1 - dToolBarHeight) > 0 ? dOutlineHeight2 - dOutlineHeight1 - dToolBarHeight : 0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
