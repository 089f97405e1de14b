/*
 * Builds the time caption for a task from its status code. It joins localized labels from
 * LanguageFactory with the matching time fields and uses "-" for any empty time. A null or
 * non-Task value yields an empty string.
 */
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Task.QueryTaskList;
using System;
using System.Windows.Data;

namespace RalmeNix.Lesson.Convert
{
    using Task = JsonModel.Task.QueryTaskList.Task;

    class TaskShowTimeConverter : IValueConverter
    {
       
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Task task = value as Task;
            if (task == null) return "";
            string result;
            // Status "1" shows the creation time, "2" the publish and begin times, and "3" and "4"
            // the begin and end times. Any other status gives an empty caption.
            switch (task.status)
			{
			    case "1":
					result = LanguageFactory.GetStringByKey("GlobalLanguage_CreateTimef") 
                        + (!string.IsNullOrEmpty(task.createTime) ? task.createTime : "-" );
                        break;
                case "2":
                        // The publish time is read from lastModifyTime. Label and value are joined
                        // without a separator, so any spacing between them must come from the
                        // localized label text.
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_PublishTimef")
                            + (!string.IsNullOrEmpty(task.lastModifyTime) ? task.lastModifyTime : "-")
                            + "    " + LanguageFactory.GetStringByKey("GlobalLanguage_BeginTime") + (string.IsNullOrEmpty(task.beginTime) ? "-" : task.beginTime);
                        break;
                case "3":
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_BeginTime") + (!string.IsNullOrEmpty(task.beginTime) ? task.beginTime : "-")
                            + "     " + LanguageFactory.GetStringByKey("GlobalLanguage_EndTimef") + (string.IsNullOrEmpty(task.endTime) ? "-" : task.endTime);
                        break;
                // Gives the same text as status "3"; both put five spaces between the parts, where
                // status "2" uses four.
                case "4":
                        result = LanguageFactory.GetStringByKey("GlobalLanguage_BeginTime") + (!string.IsNullOrEmpty(task.beginTime) ? task.beginTime : "-")
                            + "     " + LanguageFactory.GetStringByKey("GlobalLanguage_EndTimef") + (string.IsNullOrEmpty(task.endTime) ? "-" : task.endTime);
                        break;
			 	default:
					result = "";
                        break;
			}

            return result;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
