/*
 * Picks the image for the tens digit of a bound number on the normal-size clock face. The value is
 * converted to an int and its tens digit is taken. That digit is mapped to one of ten PNG images
 * in the NormalClock folder. Unlike the relative paths in the other clock converters, these paths
 * are written as absolute pack URIs into the application's resources. The result is returned as a
 * string for the image binding to load.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.CustomControls.Converters
{
    public class ClockNormalNumberDecadeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image0 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/0.png";
            var image1 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/1.png";
            var image2 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/2.png";
            var image3 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/3.png";
            var image4 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/4.png";
            var image5 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/5.png";
            var image6 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/6.png";
            var image7 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/7.png";
            var image8 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/8.png";
            var image9 = "pack://application:,,,/RalmeNix.CustomControls;component/Themes/Image/NormalClock/9.png";
            // A null or zero value skips the switch and returns the 0 image.
            if (value != null)
            {
                // Convert.ToInt32 throws if the value is text that is not a whole number.
                var v = System.Convert.ToInt32(value);
                if (v != 0)
                {
                    // Example: 59 / 10 = 5 and 5 % 10 = 5, giving image5. For 7, the result is 0,
                    // giving image0. A negative value gives a negative digit, which falls to
                    // default.
                    switch ((v / 10) % 10)
                    {
                        case 0: return image0;
                        case 1: return image1;
                        case 2: return image2;
                        case 3: return image3;
                        case 4: return image4;
                        case 5: return image5;
                        case 6: return image6;
                        case 7: return image7;
                        case 8: return image8;
                        case 9: return image9;
                        default: return image0;
                    }
                }
            }
            return image0;
        }

        /// <summary>
        /// Bindings through this converter are one-way only, because ConvertBack returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
