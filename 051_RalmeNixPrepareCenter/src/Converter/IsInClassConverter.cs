/*
 * Turns an in-class flag, plus an optional label, into status text for a multi-binding: flag 1
 * gives the in-teaching text, anything else the free text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.PrepareCenter.Converter
{
	public class IsInClassConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if(null==values || !values.Any())
			{
				return RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InTheFree");
			}
			int flag;
			// Text that doesn't parse leaves flag at 0, so it reads as free.
			int.TryParse(values[0].ToString(), out flag);
			if(1!=flag)
			{
				return RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InTheFree");
			}
			else
			{
				if(values.Count()<2)
				{
					return RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_InTeaching;
				}
				// With a second value, e.g. flag 1 and label X, the result is the in-teaching text
				// followed by (X).
				return RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_InTeaching+"("+values[1]+")";
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}
	}
}
