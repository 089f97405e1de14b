/*
 * Builds display text for a duration item in a WPF multi-binding from four values: the item, a
 * start date, an end date and a flag. An option-type item with the flag set shows its two dates as
 * yyyy-MM-dd joined by a localized separator; otherwise the item's own name is shown, and an empty
 * string is returned without four values or a TeachDuration item.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.Converter
{
	public class DurationNameConverter:IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(values != null&&values.Length>3)
			{
				var item = values[0] as TeachDuration;
				if(item!=null)
				{
					if(item.DurationType==EnumUtils.EnumToString(TeachDurationEnum.Option)&&
						values[1]!=DependencyProperty.UnsetValue&&values[2]!=DependencyProperty.UnsetValue&&values[3]!=DependencyProperty.UnsetValue)
					{
						// Once bound, values 1 to 3 must be DateTime, DateTime and bool, or these
						// unboxing casts throw.
						var startTime = (DateTime)values[1];
						var endTime = (DateTime)values[2];
						var isAll = (bool)values[3];
						if(isAll)
						{
							return startTime.ToString("yyyy-MM-dd")+LanguageFactory.GetStringByKey("PrepareCenter_To5")+endTime.ToString("yyyy-MM-dd");
						}
					}
					return item.DurationName;
				}
			}
			return "";
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
