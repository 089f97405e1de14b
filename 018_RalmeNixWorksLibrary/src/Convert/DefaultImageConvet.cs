/*
 * Picks a pack URI for a folder image from two bound values: a folder type code first and a task
 * mark second. The checks run in order: a missing first value, then the task mark, then the type
 * code, so the task mark overrides the type.
 */
using System;


using System.Windows.Data;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.WorksLibrary.Convert
{
    /// <summary>
    /// 文件夹默认图片转换
    /// </summary>
    public class DefaultImageConvet : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values[0] == null)
            {
                return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/NormalFolder.png";
            }
            // The second value is compared through ToString, so a string or a number 3 both match;
            // for values {"2","3"} the task image wins over the share image.
            if (values[1] != null && values[1].ToString().Equals("3"))//是任务文件
            {
                return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/TaskFolder.png";
            }

            var type = values[0].ToString();

            if (type.Equals("0"))//默认文件夹
            {
                return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/NormalFolder.png";
            }
            else if (type.Equals("2"))//分享的文件夹
            {
                return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/ShareFolder.png";
            }
            else//默认放回
            {
                return "pack://application:,,,/RalmeNix.WorksLibrary;component/Themes/Images/DefaultFolder.png";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
