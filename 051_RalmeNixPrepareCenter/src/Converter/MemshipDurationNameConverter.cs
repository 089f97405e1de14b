/*
 * Builds display text for a membership duration item in a multi-binding from four values: the
 * item, a start date, an end date and a flag. When the item's type string matches the
 * MembershipPoint option value and the flag is set, the two dates are shown as yyyy-MM-dd joined
 * by a localized separator. Otherwise the item's name is shown, or an empty string without four
 * values or a TeachDuration item.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using RalmeNix.PrepareCenter.ViewModel.MembershipPoint;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.Converter
{
	public class MemshipDurationNameConverter:IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(values != null&&values.Length>3)
			{
				var item = values[0] as ViewModel.HistoryLesson.TeachDuration;
				if(item!=null)
				{
					if(item.DurationType==EnumUtils.EnumToString(ViewModel.MembershipPoint.TeachDurationEnum.Option)&&
						values[1]!=DependencyProperty.UnsetValue&&values[2]!=DependencyProperty.UnsetValue&&values[3]!=DependencyProperty.UnsetValue)
					{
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
