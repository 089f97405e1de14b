/*
 * Picks the image for the units digit of a bound number on the large clock face, the partner of
 * the tens-digit converter for the same number. The value is converted to an int and its last
 * digit is taken with a remainder by 10. That digit is mapped to one of ten PNG resource paths in
 * the LargeClock image folder. The path is returned as a string for the binding to resolve into an
 * image.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.CustomControls.Converters
{
    public class ClockLargeNumberUnitsConverter : IValueConverter  
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var image0 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/0.png";
            var image1 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/1.png";
            var image2 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/2.png";
            var image3 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/3.png";
            var image4 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/4.png";
            var image5 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/5.png";
            var image6 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/6.png";
            var image7 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/7.png";
            var image8 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/8.png";
            var image9 = "/RalmeNix.CustomControls;component/Themes/Image/LargeClock/9.png";
            // Null and zero both end at the final return of the 0 image.
            if (value != null)
            {
                // Text that is not a whole number makes Convert.ToInt32 throw, so the binding must
                // supply a number or numeric text.
                var v = System.Convert.ToInt32(value);
                if (v != 0)
                {
                    // Example: 47 % 10 = 7, giving image7. For 30, 30 % 10 = 0, giving image0. A
                    // negative value such as -7 gives a remainder of -7, which falls to default
                    // and shows 0.
                    switch (v % 10)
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
        /// ConvertBack returns null, so bindings through this converter can only run from source to
        /// target.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
