using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Collections;

namespace RalmeNix.CommonUIControl.Converters
{
    /// <summary>
    /// Height left for the task list once the tab height has room for count rows of 46 each.
    /// </summary>
    public class TaskBarHeightConverter:IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The values array cannot itself be UnsetValue, so that check never matches. The casts
            // below run only when values[0] is a double and values[1] is an int.
            if (!(values != null && values != DependencyProperty.UnsetValue) || values.Count() < 3
                || !(values[0] is double) || !(values[1] is int))
                return 0;

            var tabheight = (double)values[0];
            var count = (int)values[1];
            var tasks = values[2] as IList;
            if (tasks == null)
            {
                return 0d;
            }
            // For example, 300 - 46*4 = 116. The result is clamped at 0, and that 0 is boxed as a
            // double.
            var height = tabheight - 46 * count;
            return height < 0 ? 0 : height;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
