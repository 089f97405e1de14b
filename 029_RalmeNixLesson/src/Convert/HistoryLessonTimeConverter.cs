/*
 * Shows an item only if it is the first element of the bound collection with the same
 * updateTime_date. A wrong value count, null values or wrong types collapse it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;

namespace RalmeNix.Lesson.Convert
{
    /// <summary>
    /// 历史教案时间转换类
    /// </summary>
    public class HistoryLessonTimeConverter:IMultiValueConverter
    {
	    public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	    {
			if (value.Length != 2 || value[0] == null || value[1] == null)
				return Visibility.Collapsed;
		    var data = value[0] as LessonPackageInfo;
		    var lstItemSource = value[1] as ObservableCollection<LessonPackageInfo>;
		    if (data == null||lstItemSource == null)
			    return Visibility.Collapsed;
			// First picks the earliest list entry with the same updateTime_date. With items A and
			// B on one date and C on another, A and C are visible and B is collapsed.
			var item = lstItemSource.First(info => info.updateTime_date.Equals(data.updateTime_date));
		    if(item.Equals(data))
				return Visibility.Visible;
		    return Visibility.Collapsed;
	    }

	    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
	    {
		    return null;
	    }
    }
}
