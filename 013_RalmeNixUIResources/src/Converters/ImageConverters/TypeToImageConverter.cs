/*
 * Value converter that maps a type code string to a Geometry icon found by resource key. Five
 * fixed codes each pick their own key. Null, non-string values and any other code fall back to
 * IconOther. A new FrameworkElement is made on each call only to reach TryFindResource. It is in
 * no element tree, so lookup goes to application and theme resources.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;

namespace RalmeNix.UIResources.Converters.ImageConverters
{
    public class TypeToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FrameworkElement fe = new FrameworkElement();
            if (value == null)
            {
                // Because of as, the result is null if the key is missing or the resource is not a
                // Geometry; the same holds for every lookup below.
                return fe.TryFindResource("IconOther") as Geometry;
            }
            // A non-string value becomes null here, matches no code and ends at the IconOther
            // fallback.
            string typeCode = value as string;
            if (typeCode == "CNBJTW0100000000005")
            {
                return fe.TryFindResource("IconText") as Geometry;
            }
            if (typeCode == "CNBJTW0100000000004")
            {
                return fe.TryFindResource("IconPicture") as Geometry;
            }
            if (typeCode == "CNBJTW0100000000002")
            {
                return fe.TryFindResource("IconVideo") as Geometry;

            }
            if (typeCode == "CNBJTW0100000000003")
            {
                return fe.TryFindResource("IconFlash") as Geometry;
            }
            if (typeCode == "CNBJTW0100000000007")
            {
                return fe.TryFindResource("IconEarth") as Geometry;
            }

            return fe.TryFindResource("IconOther") as Geometry;
        }

        /// <summary>
        /// 转换回值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
