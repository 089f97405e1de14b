/*
 * Turns a vote item's selected flag, item number and score into display text: a capital
 * auto-number label when selected, otherwise the score with a localized suffix.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.Utils.AutoNum;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeachTaskPlayer.Converts
{
	/// <summary>
	/// 对应的选项字体转换器
	/// </summary>
	public class VoteItemBrowseChoiseConverter : IMultiValueConverter
	{
		#region IMultiValueConverter 成员

		/// <summary>
		///  正向转换
		/// </summary>
		/// <param name="values"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var isSelected = false;
			var itemNumber = 0;
			var score = string.Empty;
			// Fewer than three values, or null or unset ones, keep the defaults: not selected,
			// item 0 and an empty score.
			if (values != null && values.Length >= 3)
			{
				if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
				{
					isSelected = System.Convert.ToBoolean(values[0]);
				}
				if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
				{
					itemNumber = System.Convert.ToInt32(values[1]);
				}
				if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
				{
					score = System.Convert.ToString(values[2]);
				}
			}
			if (isSelected)
			{
				// The label is the capital auto-number of itemNumber followed by a full-width
				// colon; the score is ignored here.
				return AutoNumFieldUtils.GetAutoNum(AutoNumType.Capital, itemNumber) + "：";
			}
			// An empty or missing score shows the localized zero-point text instead of a number.
			if (string.IsNullOrEmpty(score))
			{
				return LanguageFactory.GetStringByKey("GlobalLanguage_0Point");
			}
			return score + LanguageFactory.GetStringByKey("GlobalLanguage_Score12");
		}

		/// <summary>
		/// 反向转换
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
