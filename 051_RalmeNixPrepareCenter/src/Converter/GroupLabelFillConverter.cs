/*
 * Maps a group number to a fill brush by its last decimal digit, cycling through ten fixed
 * colours. Null or unset input passes through unchanged, and text that doesn't parse as an int
 * gets the fallback colour string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.PrepareCenter.Converter
{
	public class GroupLabelFillConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || value == DependencyProperty.UnsetValue)
			{
				return value;
			}
			string str = System.Convert.ToString(value);
			int result;
			string color = "#00FFFFFF";
			if (int.TryParse(str, out result))
			{
				// Only the last digit counts, so 3, 13 and 23 share a colour; a negative number
				// gives a negative remainder (-3 % 10 is -3), which matches no case and keeps the
				// fallback.
				switch (result % 10)
				{
					case 1:
						color = "#45CAF6";
						break;
					case 2:
						color = "#FF7690";
						break;
					case 3:
						color = "#8ED24C";
						break;
					case 4:
						color = "#FFA462";
						break;
					case 5:
						color = "#9494FE";
						break;
					case 6:
						color = "#FDD14D";
						break;
					case 7:
						color = "#E67CF6";
						break;
					case 8:
						color = "#6AADFF";
						break;
					case 9:
						color = "#BECA3D";
						break;
					case 0:
						color = "#4CCD9B";
						break;
				}
			}
			var con = ColorConverter.ConvertFromString(color);
			if (con != null)
			{
				return new SolidColorBrush((Color) con);
			}
			else
			{
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
