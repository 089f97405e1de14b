/*
 * Builds one summary line for a lesson package; a null or non-package value gives an empty string.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.Lesson.Convert
{
	public class LessonInfoTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			LessonPackageInfo data = value as LessonPackageInfo;
			if (data == null)
				return "";
			// The pieces are joined with four-space gaps: creator name, the reference label
			// followed by referTimes, the browse label followed by clickTimes, then updateTime. No
			// separator sits between a label and its count.
			string info = string.Empty;
			info += data.createUserName;
			info = info + "    " + LanguageFactory.GetStringByKey("GlobalLanguage_Ref");
			info += data.referTimes;
			info = info + "    " + LanguageFactory.GetStringByKey("GlobalLanguage_Browse");
			info += data.clickTimes;
			info += "    ";
			info += data.updateTime;
			return info;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
