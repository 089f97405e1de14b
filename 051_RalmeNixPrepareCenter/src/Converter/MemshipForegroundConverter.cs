/*
 * Picks the success brush for null or non-negative values and the fail brush for negative ones,
 * such as -5.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.PrepareCenter.Converter
{
	public class MemshipForegroundConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Brush foreSuccess = new SolidColorBrush(Color.FromRgb(70, 169, 87));
			Brush foreFail = new SolidColorBrush(Color.FromRgb(229, 108, 35));
			if (value == null)
			{
				return foreSuccess;
			}
			int val;
			// Unparsable text leaves val at 0, so it also gets the success brush; both brushes are
			// created anew on each call.
			int.TryParse(value.ToString(), out val);
			if(val<0)
			{
				return foreFail;
			}
			return foreSuccess;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
