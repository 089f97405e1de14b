/*
 * Picks the brush for a cloud item's name from three bound flags, read in this order: learning
 * plan selected, module file, and exclusive favorite.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.ResourceCenter.Converter
{
	public class CloudNameColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, or any count other than three, goes straight to the default #222222
            // brush.
            if (values != null && values.Length == 3)
            {

                // A value that is not a bool, such as an unset binding, counts as false.
                var isLearningPlanSelected = (values[0] is bool && (bool)values[0]);
                var isModuleFile = (values[1] is bool && (bool)values[1]);
                var isExclusiveFavorite = (values[2] is bool && (bool)values[2]);

                if (isLearningPlanSelected)
                {
                    // Exclusive favorite is checked before module file, so an item that is both
                    // gets #FF7300. When the learning plan is not selected, both flags are ignored
                    // and the default brush is used.
                    if (isExclusiveFavorite)
                    {
                        var color = ColorConverter.ConvertFromString("#FF7300");
                        if (color != null)
                        {
                            return new SolidColorBrush((Color)(color));
                        }

                    }
                    else if (isModuleFile)
                    {
                        var color = ColorConverter.ConvertFromString("#5B7AB8");
                        if (color != null)
                        {
                            return new SolidColorBrush((Color)(color));
                        }
                    }

                }
            }
            var defaultColor = ColorConverter.ConvertFromString("#222222");
            if (defaultColor != null)
            {
                return new SolidColorBrush((Color)(defaultColor));
            }

            // Reached only if the default colour string does not convert.
            return Brushes.Black;
        }



        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
