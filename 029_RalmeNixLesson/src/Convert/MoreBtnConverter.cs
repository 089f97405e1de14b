/*
 * Drives a "get more" button and its caption from two bound ints, the first treated as min and the
 * second as max. The "btn" mark is visible only when they differ. "txt" shows the localized label
 * followed by "(max/min)", and other marks give null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.Lesson.Convert
{
	public class MoreBtnConverter : IMultiValueConverter
	{
		public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (parameter == null)
				return null;
			var mark = parameter.ToString();
            // Missing, null or unset bindings collapse the button and blank the caption.
            if (value.Length != 2 || value[0] == null || value[1] == null
                || value[0] == DependencyProperty.UnsetValue || value[1] == DependencyProperty.UnsetValue)
            {
                if (mark.Equals("btn"))
                {
                    return Visibility.Collapsed;
                }
                if (mark.Equals("txt"))
                {
                    return "";
                }
                return null;
            }

			// Both values are unboxed directly, so each must arrive as an int.
			var min = (int)value[0];
            var max = (int)value[1];

			if (min == max)
			{
				if (mark.Equals("btn"))
				{
					return Visibility.Collapsed;
				}
				if (mark.Equals("txt"))
				{
					// With both at 30 the caption is the label plus "(30/30)", while the button
					// stays collapsed.
					return LanguageFactory.GetStringByKey("GlobalLanguage_GetMore") + "(" + max + "/" + min + ")";
				}
				return null;
			}

			if (mark.Equals("btn"))
			{
				return Visibility.Visible;
			}
			if (mark.Equals("txt"))
			{
				// Example: min 20 and max 50 give the label followed by "(50/20)".
				return LanguageFactory.GetStringByKey("GlobalLanguage_GetMore") + "(" + max + "/" + min + ")";
			}
			return null;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
