using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.TeachTaskPlayer.Converts
{
	/// <summary>
	/// 对应的不显示标识的Converter
	/// </summary>
	public class TaskVisiableToolTipConverter : IValueConverter
	{
		#region IValueConverter 成员

		/// <summary>
		/// 正向转换
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value yields an empty tooltip, while any non-null value must be convertible
			// to bool or Convert.ToBoolean throws.
			if (value != null)
			{
				bool task = System.Convert.ToBoolean(value);
				// False means the task is hidden, so it gets the hidden-task text; true gets the
				// display-status text.
				if (!task)
				{
					return GlobalLanguage.LanguageFactory.GetStringByKey("TeachTaskPlayer_HiddenTask");
				}
				return GlobalLanguage.LanguageFactory.GetStringByKey("TeachTaskPlayer_TaskDisplayStatus");
			}
			return string.Empty;
		}

		/// <summary>
		/// 反向转换
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
