/*
 * Decides whether a move-up or move-down button is enabled for a task. It reads three bindings:
 * the task, the task list and a flag that allows order edits.
 */
using System;
using System.Windows.Data;
using RalmeNix.JsonModel.Task.QueryTaskList;
using System.Collections.ObjectModel;

namespace RalmeNix.Lesson.Convert
{
    public class UpDnBtnEnableConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.Length != 3) return false;

            Task thisTask = value[0] as Task;
            ObservableCollection<Task> taskList = value[1] as ObservableCollection<Task>;
            bool isEnableEditOrder = value[2] is bool && (bool)value[2];

            if (thisTask == null || taskList == null) return false;

            if (!isEnableEditOrder) return false;

            // "up" is disabled for the first task and "dn" for the last. Any other parameter
            // enables the button once the checks above pass.
            if ("up".Equals(parameter))
            {
                if (taskList.IndexOf(thisTask) == 0) return false;
                else return true;
            }
            else if ("dn".Equals(parameter))
            {
                // A task missing from the list gives IndexOf -1, which enables both directions
                // unless the list is empty.
                if (taskList.Count - 1 == taskList.IndexOf(thisTask)) return false;
                else return true;
            }
            else return true;



        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
