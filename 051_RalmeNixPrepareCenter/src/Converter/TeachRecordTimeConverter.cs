/*
 * Decides whether a teaching record shows its time block in a list, where value[0] is the record
 * being drawn and value[1] is the full record collection. Only the first record in the collection
 * with the same teachingTime_date is Visible, so records that share a date show the time once. A
 * wrong value count, a null value or the wrong types collapse the block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;

namespace RalmeNix.PrepareCenter.Converter
{
    /// <summary>
    /// 根据课堂记录信息和课堂记录列表判断当前答题器时间窗是否可见
    /// </summary>
    public class TeachRecordTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.Length != 2 || value[0] == null || value[1] == null)
            {
                return Visibility.Collapsed;
            }

            var curEditInfo = value[0] as TeachingRecord;
            var teachingInfos = value[1] as ObservableCollection<TeachingRecord>;
            if (curEditInfo == null || teachingInfos == null)
                return Visibility.Collapsed;

            //查找此发布时间对应的第一个课堂记录
            var firstTeachingInfo = teachingInfos.First(info =>{return (info.teachingTime_date.Equals(curEditInfo.teachingTime_date));});
            // For example, with A and B on one date and C on another, A and C are Visible and B is
            // Collapsed; the first match and the drawn record are compared with Equals.
            return firstTeachingInfo.Equals(curEditInfo) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
