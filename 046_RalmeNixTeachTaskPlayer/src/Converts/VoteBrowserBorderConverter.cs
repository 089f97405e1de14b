using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.TeachTaskPlayer.Converts
{
	/// <summary>
	/// 投票浏览界面最后一行没有其他边框转换
	/// </summary>
	public class VoteBrowserBorderConverter : IMultiValueConverter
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
			if (values != null && values.Length >= 2)
			{
				// A value that is not this exact collection type leaves the highest number at 0.
				var collection = values[0] as ObservableCollection<AddinService.Model.TeachTask.VoteItem>;
				// An unset or null second value yields no border; Convert.ToInt32 still throws
				// on a non-numeric value.
				if (values[1] == null || values[1] == DependencyProperty.UnsetValue)
				{
					return new Thickness(0, 0, 0, 0);
				}
				var itemCount = System.Convert.ToInt32(values[1]);
				var lastItemNumber = 0;
				if (collection != null)
				{
					foreach (var voteItem in collection)
					{
						// Takes the largest ItemNumber, not the last in collection order, e.g.
						// numbers 1, 3, 2 give 3.
						if (lastItemNumber < voteItem.ItemNumber)
						{
							lastItemNumber = voteItem.ItemNumber;
						}
					}
				}
				// The item whose number equals the highest one is the last row and gets no bottom
				// border; every other row gets a 1-pixel bottom line.
				return (lastItemNumber == itemCount) ? new Thickness(0, 0, 0, 0) : new Thickness(0, 0, 0, 1);
			}
			return new Thickness(0, 0, 0, 0);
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
