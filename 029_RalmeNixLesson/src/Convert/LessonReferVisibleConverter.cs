/*
 * Decides which reference, default and owner buttons show for a lesson package, keyed by the
 * string parameter. "txtRef", "btnUnRef" and "btnRef" depend only on whether isRef is "1".
 * "default" and "Choose" also depend on isDefault. "default", "Choose", "Edit" and "Delete" all
 * require the package's createUserId to equal the logged-in user's account. Unknown marks
 * collapse.
 */
using System;
using System.Windows;
using System.Windows.Data;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.Lesson.Service;

namespace RalmeNix.Lesson.Convert
{
	public class LessonReferVisibleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			LessonPackageInfo data = value as LessonPackageInfo;
			string mark = parameter as string;
			// A package with an empty isRef collapses every mark, including the owner-only ones.
			if (data == null || string.IsNullOrEmpty(mark) || string.IsNullOrEmpty(data.isRef))
				return Visibility.Collapsed;
			// The current user's account is fetched on every call that passes the first check,
			// whatever the mark.
			string currentUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
			if (mark.Equals("txtRef"))
			{
				if (data.isRef.Equals("1"))
					return Visibility.Visible;
				return Visibility.Collapsed;
			}

			if (mark.Equals("btnUnRef"))
			{
				if (data.isRef.Equals("1"))
					return Visibility.Visible;
				return Visibility.Collapsed;
			}

			if (mark.Equals("btnRef"))
			{
				if (data.isRef.Equals("1"))
					return Visibility.Collapsed;
				return Visibility.Visible;
			}

			if (mark.Equals("default"))
			{
				if (data.createUserId.Equals(currentUser))
				{
					if ("0".Equals(data.isDefault))
						return Visibility.Collapsed;
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}

			// "Choose" and "default" are complementary for the creator: isDefault "0" shows
			// Choose, and any other value shows default. Non-creators see neither.
			if (mark.Equals("Choose"))
			{
				if (data.createUserId.Equals(currentUser))
				{
					if ("0".Equals(data.isDefault))
						return Visibility.Visible;
					return Visibility.Collapsed;
				}
				return Visibility.Collapsed;
			}
			if (mark.Equals("Edit"))
			{
				if (data.createUserId.Equals(currentUser))
					return Visibility.Visible;
				return Visibility.Collapsed;
			}

			if (mark.Equals("Delete"))
			{
				if (data.createUserId.Equals(currentUser))
					return Visibility.Visible;
				return Visibility.Collapsed;
			}
			return Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
