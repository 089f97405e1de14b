/*
 * Picks one sub-activity type from value[0] and hands it to TaskIconMultiConverter to produce the
 * icon; the other bound values are not read. The type comes from the first SubTask of an
 * ObservableCollection<SubTask>, or from a single SubTask.
 */
using System;
using System.Text;
using System.Windows.Data;
using RalmeNix.CommonUIControl.Converters;
using RalmeNix.JsonModel.Task.CommonModel;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
namespace RalmeNix.Lesson.Convert
{
    public class TaskIconsConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string subType = string.Empty;
            if (value[0] is ObservableCollection<SubTask>)
            {
                // getDiffList returns the list unchanged, so this takes the first sub-task's type,
                // and an empty list leaves subType empty.
                var diffList = getDiffList((ObservableCollection<SubTask>)value[0]);
                if (diffList.Count > 0)
                    subType = diffList[0].subActivityType;
            }
            else if (value[0] is SubTask)
            {
                subType = (value[0] as SubTask).subActivityType;
            }
            // When value[0] is neither type, an empty subType is passed on.
            return new TaskIconMultiConverter().Convert(new object[] { subType }, targetType, parameter, culture);
        }


        private ObservableCollection<SubTask> getDiffList(ObservableCollection<SubTask> list)
        {
            return list;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
