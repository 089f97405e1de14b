/*
 * Builds a localized tip from the selected and total video counts, filled with total minus
 * selected.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.TeachTaskPlayer.Converts
{
	/// <summary>
	/// 微视频数量提示转换
	/// </summary>
	public class VideoCountTipConverter : IMultiValueConverter
	{
		#region IMultiValueConverter 成员

		/// <summary>
		/// 正向转换
		/// </summary>
		/// <param name="values"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			String result = string.Empty;
			// With fewer than two values the tip is empty; a null or unset count is read as 0.
			if (values != null && values.Length >= 2)
			{
				int selectCount = 0;
				int totalCount = 0;
				if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
				{
					selectCount = System.Convert.ToInt32(values[0]);
				}
				if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
				{
					totalCount = System.Convert.ToInt32(values[1]);
				}
				// Zero selected picks VideoCountTip, otherwise VideoSurplusCountTip: 0 of 5 gives
				// VideoCountTip with 5, and 2 of 5 gives VideoSurplusCountTip with 3.
				result = string.Format(GlobalLanguage.LanguageFactory.GetStringByKey(selectCount==0?"VideoCountTip": "VideoSurplusCountTip"), (totalCount - selectCount));
			}
			return result;
		}

		/// <summary>
		/// 反向转换[暂时null]
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetTypes"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
	}
}
