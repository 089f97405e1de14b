/*
 * Picks one of four packaged RandomName images from a bool value and a string parameter. Parameter
 * "0" selects the normal-size pair and any other non-empty parameter selects the full-size pair.
 * The bool chooses between the selected image and the border image. A null or unset value, or an
 * empty or non-string parameter, yields null, and ConvertBack also returns null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// 运行状态转化为上的图片信息转换器
    /// </summary>
    public class RunningStateToImageSourceConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || string.IsNullOrEmpty(parameter as string))
            {
                return null;
            }
            // object.Equals compares by string value, so any parameter string "0" matches.
            if (object.Equals("0", parameter))
            {
                // The value must be a boxed bool; the cast throws InvalidCastException for any
                // other type.
                return new BitmapImage(new Uri((bool)value ? "/RalmeNix.TeacherCenter;component/Themes/Images/RandomName/randomNameSelected.png"
                   : "/RalmeNix.TeacherCenter;component/Themes/Images/RandomName/randomNameBorder.png", UriKind.RelativeOrAbsolute));
            }
            else
            {
                return new BitmapImage(new Uri((bool)value ? "/RalmeNix.TeacherCenter;component/Themes/Images/RandomName/randomNameFullSelected.png"
                   : "/RalmeNix.TeacherCenter;component/Themes/Images/RandomName/randomNameFullBorder.png", UriKind.RelativeOrAbsolute));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
