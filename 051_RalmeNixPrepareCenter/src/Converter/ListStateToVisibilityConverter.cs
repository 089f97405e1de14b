/*
 * Decides a list region's visibility from which list is the first non-empty one and a
 * show-page-index flag. The string parameter picks the region: "0" shows only when the recent list
 * is first; "1" shows when the teach list is first, or when the recent list is first and the flag
 * is set; "2" shows when the other list is first, or when either earlier list is first and the
 * flag is set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalmeNix.PrepareCenter.Enums;

namespace RalmeNix.PrepareCenter.Converter
{
	public class ListStateToVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if(null==values || values.Count() < 2 || parameter == null)
			{
				return Visibility.Collapsed;
			}
			var firstUnEmptyListEnum = (FirstUnEmptyListEnum)values[0];
			var showPageIndex = (bool) values[1];
			// A non-string or unknown parameter collapses the region.
			switch(parameter as string)
			{
				case "0":
					return FirstUnEmptyListEnum.RecentList==firstUnEmptyListEnum?Visibility.Visible:Visibility.Collapsed;
				case "1":
					if(FirstUnEmptyListEnum.TeachList==firstUnEmptyListEnum)
					{
						return Visibility.Visible;
					}
					else
					{
						if(FirstUnEmptyListEnum.RecentList==firstUnEmptyListEnum)
						{
							return showPageIndex?Visibility.Visible:Visibility.Collapsed;
						}
						return Visibility.Collapsed;
					}
				case "2":
					if(FirstUnEmptyListEnum.OtherList==firstUnEmptyListEnum)
					{
						return Visibility.Visible;
					}
					else
					{
						if(FirstUnEmptyListEnum.RecentList==firstUnEmptyListEnum||FirstUnEmptyListEnum.TeachList==firstUnEmptyListEnum)
						{
							return showPageIndex?Visibility.Visible:Visibility.Collapsed;
						}
						return Visibility.Collapsed;
					}
				default:
					return Visibility.Collapsed;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
