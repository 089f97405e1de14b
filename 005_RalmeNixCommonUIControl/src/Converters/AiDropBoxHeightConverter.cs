/*
 * Turns an item count into a pixel height. The first value is the count. The second is a
 * visibility-like flag. The third is an offset subtracted from the count whenever that flag is not
 * Visible. The final count is looked up in a fixed height table, with 80 as the fallback.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
namespace RalmeNix.CommonUIControl.Converters
{
    public class AiDropBoxHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int itemContentCount = 1;
            if (values.Any())
            {
                // A first value that does not parse as an int returns 80 at once. An empty array
                // keeps the count at 1.
                if (!int.TryParse(values[0].ToString(), out itemContentCount))
                    return 80;
            }
            Visibility visibility = Visibility.Collapsed;
            if (values.Count() > 1)
            {
                // Only a Visibility of Visible, a bool true or the string "1" counts as visible.
                // Anything else, Hidden included, leads to the offset being subtracted.
                if (values[1] is Visibility)
                    visibility = (Visibility)values[1];//控件的Visibility属性有优先级，可能是value的值，另一种是另外visibility属性赋的值
                else if (values[1] is bool && (bool)values[1])
                    visibility = Visibility.Visible;
                else if (values[1] != null && values[1].Equals("1"))
                    visibility = Visibility.Visible;
            }
            int halfOffsetCount = 0;
            if (values.Count() > 2)
            {
                int.TryParse(values[2].ToString(), out halfOffsetCount);
            }
            // Example: the values "3", false and "1" give 3 - 1 = 2, and so a height of 161.
            itemContentCount = visibility == Visibility.Visible ? itemContentCount : itemContentCount - halfOffsetCount;
            double height = 80;//prepareOptionQuestionItemHeight设定每个选项一行的高度为80 ,具体数值和parameter无关

            // After the first item, heights grow by 81 per item. Counts outside 0 to 5, including
            // negatives from a large offset, keep the default 80.
            switch (itemContentCount)
            {
                case 0:
                    height = 0;
                    break;
                case 1:
                    height = 80;
                    break;
                case 2:
                    height = 161;
                    break;
                case 3:
                    height = 242;
                    break;
                case 4:
                    height = 323;
                    break;
                case 5:
                    height = 404;
                    break;
            }
            return height;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[0];
        }
    }
}
