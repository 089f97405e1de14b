using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.TeachTaskPlayer.Converts
{
	/// <summary>
	/// 选中字体转换器无选中和选中是的字体颜色
	/// </summary>
	public class VisableToForeConverter : IMultiValueConverter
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
			//是否选中
			var isSelected = Equals(values[0], true);
			//是否显示
			var isVisable = Equals(values[1], true);
			// Selection wins over visibility, so a selected hidden item is still white.
			if (isSelected)
			{
				return new SolidColorBrush(Colors.White);
			}
			// Values are compared with Equals against true, so null, UnsetValue or a non-bool
			// counts as false; an array shorter than two throws on indexing.
			if (!isVisable)
			{
				// A new brush is created on every call, so brushes are never shared between bound
				// elements.
				return new SolidColorBrush(Color.FromRgb(122, 150, 175));
			}
			return new SolidColorBrush(Color.FromRgb(29, 137, 231));
		}

		/// <summary>
		/// 反向转换[无实现]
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
