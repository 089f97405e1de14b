/*
 * Chooses between two layouts for a task's sub-tasks by the parameter. "Border" is visible when
 * the list is null or empty or holds only one sub-activity type, and "Grid" is visible in exactly
 * the other case. For the same value the two parts never show together, and any other parameter
 * collapses.
 */
using System;
using System.Windows.Data;
using RalmeNix.JsonModel.Task.CommonModel;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Task.QueryTaskList;
using System.Windows;

namespace RalmeNix.Lesson.Convert
{
    public class TaskIconsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string partName = parameter as string;

            ObservableCollection<SubTask> result = value as ObservableCollection<SubTask>;
            if ("Border".Equals(partName))
            {
                if (result == null || result.Count == 0)
                    return Visibility.Visible;
                else if (isOneTaskType(result))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else if ("Grid".Equals(partName))
            {
                if (result == null || result.Count == 0 || isOneTaskType(result))
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Returns true for one item; otherwise it compares each item's subActivityType with the
        /// first. For example, types A, A, B give false. Callers check for an empty list first
        /// because list[0] would throw on one.
        /// </summary>
        private bool isOneTaskType(ObservableCollection<SubTask> list)
        {
            if (list.Count == 1)
                return true;
            string subType = list[0].subActivityType;
            foreach (SubTask item in list)
            {
                if (!item.subActivityType.Equals(subType))
                    return false;
            }
            return true;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
