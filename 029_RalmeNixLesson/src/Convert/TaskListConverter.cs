/*
 * Reduces a task's sub-task list to at most four entries with distinct subActivityType. It keeps
 * the first sub-task seen for each type, in list order. Null or empty input is returned as is.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
namespace RalmeNix.Lesson.Convert
{
    public class TaskListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,object parameter, System.Globalization.CultureInfo culture)
        {
            ObservableCollection<SubTask> result = value as ObservableCollection<SubTask>;
            if (result == null || result.Count == 0)
                return value;

            var diffList = getDiffList(result);
            // Take returns a lazy IEnumerable rather than an ObservableCollection, so the bound
            // result has a different type when more than four types exist.
            if (diffList.Count > 4)
                return diffList.Take(4);

            return diffList;
        }
        private ObservableCollection<SubTask> getDiffList(ObservableCollection<SubTask> list)
        {
            if (list.Count == 1)
            {
                return list;
            }
            ObservableCollection<SubTask> subTaskList = new ObservableCollection<SubTask>();
            for (int i = 0;i<=list.Count-1;i++)
            {
                var item = list[i];
                bool exists = false;
                // Each item is checked against every kept item by a linear scan. For types A, B,
                // A, C the kept list is A, B, C.
                foreach (var keptSubTask in subTaskList)
                {
                    if (!item.subActivityType.Equals(keptSubTask.subActivityType))
                    {
                        continue;
                    }

                    exists = true;
                    break;
                }

                if (!exists)
                    subTaskList.Add(item);
            }
            return subTaskList;

        }
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
