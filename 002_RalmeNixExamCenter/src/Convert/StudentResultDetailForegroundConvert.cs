/*
 * Turns a score and a total into a GridLength for a bar in the student result list, as a Star
 * width equal to the score's percentage of the total. Both Convert overloads parse their inputs as
 * integers, with unparsable text counting as 0. GetWidth then maps zero shares to zero width and
 * small shares to a fixed 10 pixel stub.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.ExamCenter.Convert
{
	/// <summary>
	/// 考試記錄 學生詳細列表 總分图表
	/// </summary>
	public class StudentResultDetailForegroundConvert : IMultiValueConverter
	{

		/// <summary>
		/// 根据达成度计算以*为单位的宽度
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			string max = "";
			if (parameter is string) { max = parameter.ToString(); }

			int maxScore;
			int.TryParse(max, out maxScore);

			int score;
			int.TryParse(value as string, out score);

			// A total of 0, which includes a missing or non-numeric parameter, would divide by
			// zero, so it yields a zero width instead.
			if (maxScore == 0)
			{
				return GetWidth(0, GridUnitType.Star);
			}

			return GetWidth((Double)score * 100 / maxScore, GridUnitType.Star);
		}

		/// <summary>
		/// 根据达成度计算宽度（至少要10px）
		/// </summary>
		/// <param name="dRatio">总分比</param>
		/// <param name="type">类型</param>
		/// <param name="isMinWidth">是否需要最小宽度</param>
		/// <returns></returns>
		public static GridLength GetWidth(double dRatio, GridUnitType type, bool isMinWidth = true)
		{
			if (Double.IsNaN(dRatio)) //改总分比出现除0
			{
				return new GridLength(0, type);
			}

			if (dRatio < double.Epsilon) //double精确度
			{
				return new GridLength(0, type);
			}

			if (dRatio <= 0)
			{
				return new GridLength(0, type);
			}

			// Any share up to 25 percent becomes a fixed 10 pixel stub rather than a Star share;
			// e.g. a score of 20 out of 100 gives a ratio of 20 and 10px, while 45 out of 150
			// gives 30 Star.
			if (isMinWidth && dRatio <= 25)
			{
				return new GridLength(10, GridUnitType.Pixel);

			}

			return new GridLength(dRatio, type);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// values[0] is the score and values[1] the total, both as strings; fewer than two
			// values return the int 0, not a GridLength.
			if (values == null || values.Length < 2) { return 0; }

			//获取总分和得分
			int maxScore; int.TryParse(values[1] as string, out maxScore);
			int score; int.TryParse(values[0] as string, out score);

			if (maxScore == 0)
			{
				return GetWidth(0, GridUnitType.Star);
			}

			return GetWidth((Double)score * 100 / maxScore, GridUnitType.Star);
		}


		public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
									System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
