/*
 * Decides whether a resource-package area is shown, from three bound values: a group flag, a teach
 * task type and a TaskFileInfo collection. It returns Visible only when the flag is true, the type
 * is GROUP_HELP and the collection holds at least one file. Every other combination gives
 * Collapsed, including fewer than three values.
 */
using System;
using System.Windows.Data;
using AddinService.Model.Resource;
using System.Windows;
using AddinService.Enum.TeachTask;
using RalmeNix.GlobalLanguage;
using System.Collections.ObjectModel;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 是否资源包可视性转换器
    /// </summary>
    public class IsResourceGroupVisiableConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换值
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {              
            if (values != null && values.Length >= 3)
            {
                bool isgroup = false;
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    isgroup = System.Convert.ToBoolean(values[0]);
                }
                //设置默认任务栏
                TeachTaskType taskType = TeachTaskType.LEARNNING_CELL;
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    // This is a direct unboxing cast, so the bound value is expected to be a boxed
                    // TeachTaskType.
                    taskType = (TeachTaskType)values[1];
                }
                ObservableCollection<TaskFileInfo> fileinfos = null;
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    // The as cast yields null for any other collection type. That is treated like
                    // an empty collection and gives Collapsed.
                    fileinfos = values[2] as ObservableCollection<TaskFileInfo>;
                }
                if (isgroup&&taskType==TeachTaskType.GROUP_HELP&&  fileinfos!=null&&fileinfos.Count>0)//如果是小组互助，并且有资源，则资源包可视
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// 反转换值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {

            return null;
        }
    }
}
