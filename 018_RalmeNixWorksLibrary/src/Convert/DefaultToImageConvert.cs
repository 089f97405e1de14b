/*
 * Picks a pack URI for a file icon from two bound values, and the task mark in the second slot
 * takes priority over the folder code in the first. Anything unmatched gets the plain file.png.
 */
using System;


using System.Windows.Data;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 文件默认图标转换
    /// </summary>
    public class DefaultToImageConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[1] != null && values[1] is string)//任务文件夹
            {
                // Object.Equals dispatches to string equality here, and the is-string guard means
                // a non-string value such as a boxed number never matches.
                if (values[1].Equals("3"))
                {//文件在作业文件夹内 需要特殊处理
                    return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/task_file.png";
                }

            }

            if (values[0] != null && values[0] is string)
            {
                if (values[0].Equals("1"))//默认文件夹
                {
                    return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/default_file.png";
                }

                if (values[0].Equals("2"))//收藏夹
                {
                    return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/share_file.png";
                }
            }

            // Reached for null or non-string codes and for any code other than 1 or 2.
            return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/file.png";

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
