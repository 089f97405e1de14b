/*
 * Chooses a Visibility from a LessonPackageInfo and a string parameter. The "create" mark is
 * visible only when the package has no teach plan or an empty teachPlanId, "view" is the exact
 * opposite, and any other non-empty mark is visible.
 */
using System;
using System.Windows;
using System.Windows.Data;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.Lesson.Convert
{
	public class CreateTeachPlanVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			LessonPackageInfo data = value as LessonPackageInfo;
			string mark = parameter as string;
			// A null package, a non-string parameter or an empty mark collapses the element.
			if (data == null || string.IsNullOrEmpty(mark))
				return Visibility.Collapsed;

			if (mark.Equals("create"))
			{
				if (data.teachPlan == null || string.IsNullOrEmpty(data.teachPlan.teachPlanId))
					return Visibility.Visible;

				return Visibility.Collapsed;
			}

			if (mark.Equals("view"))
			{
				if (data.teachPlan == null || string.IsNullOrEmpty(data.teachPlan.teachPlanId))
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
