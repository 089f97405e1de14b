/*
 * Loads one digit image from the MembershipPoint image folder of this assembly's resources, so a
 * number can be shown digit by digit. The parameter "0" to "4" picks the place: 0 takes everything
 * above the thousands, then thousands, hundreds, tens and units. A missing value or parameter, or
 * an unknown parameter, loads 0.png.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RalmeNix.PrepareCenter.Converter
{
	public class MemshipPointImageConverter : IValueConverter
	{
		const string path = "/RalmeNix.PrepareCenter;component/Images/MembershipPoint/";
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var cur = path;
			var num = "0";
			if (value != null && parameter != null)
			{
				int v;
				int.TryParse(value.ToString(), out v);
				if ("0".Equals(parameter.ToString()))
				{
					num = (v / 10000).ToString();
				}
				if ("1".Equals(parameter.ToString()))
				{
					num = (v % 10000 / 1000).ToString();
				}
				if ("2".Equals(parameter.ToString()))
				{
					// Example: v 12345 with parameter "2" gives 12345 % 1000 / 100 = 3, so the
					// image is 3.png.
					num = (v % 1000 / 100).ToString();
				}
				if ("3".Equals(parameter.ToString()))
				{
					num = (v % 100 / 10).ToString();
				}
				if ("4".Equals(parameter.ToString()))
				{
					num = (v % 10).ToString();
				}
			}
			cur += num;
			cur += ".png";
			var bit = new BitmapImage();
			bit.BeginInit();
			bit.UriSource = new Uri(cur, UriKind.Relative);
			bit.EndInit();
			return bit;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
