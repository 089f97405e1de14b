/*
 * Picks the image for the units digit of a bound number on the normal-size clock face. The value
 * is converted to an int and its last digit is taken. That digit is mapped to one of ten relative
 * PNG resource paths in the NormalClock folder. The path is returned as a string for the binding
 * to turn into an image.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.CustomControls.Converters
{
    public class ClockNormalNumberUnitsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {


            var image0 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/0.png";
            var image1 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/1.png";
            var image2 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/2.png";
            var image3 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/3.png";
            var image4 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/4.png";
            var image5 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/5.png";
            var image6 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/6.png";
            var image7 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/7.png";
            var image8 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/8.png";
            var image9 = "/RalmeNix.CustomControls;component/Themes/Image/NormalClock/9.png";

            // Null skips straight to the 0 image.
            if (value != null)
            {
                // Convert.ToInt32 throws when the value is text that is not a whole number.
                var v = System.Convert.ToInt32(value);
               
                    // Zero needs no separate test, because 0 % 10 is 0 and case 0 returns image0.
                    // Example: 59 % 10 = 9, giving image9. A negative value such as -9 gives -9,
                    // which falls to default.
                    switch ((v) % 10)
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
            return image0;
        }

        /// <summary>
        /// ConvertBack returns null, so bindings through this converter run only from source to
        /// target.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }


}
