/*
 * Chooses a task-type icon brush from two bound values: the task's own type and its child tasks.
 * The child tasks override the first value. Two or more give LEARNNING_CELL, exactly one gives
 * that child's type, and none leaves the first value in place. The final type maps through a fixed
 * switch to an IconTypes value. Its string key from EnumUtils.EnumToString is then looked up as a
 * resource and returned as a VisualBrush.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.TeachTask;
using RalmeNix.UIResources.Enums;
using System.Windows;
using System.Windows.Media;
using MelroRex.LaunchUtils;
using AddinService.Model.TeachTask;
using System.Collections.ObjectModel;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 教学任务图标转换器
    /// </summary>
    public class TaskIconConverter : IMultiValueConverter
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
            IconTypes iconType;
            //设置默认任务栏
            TeachTaskType taskType = TeachTaskType.LEARNNING_CELL;
            if (values != null && values.Length >= 2)
            {
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    // A bound value of any other type falls back to LEARNNING_CELL.
                    taskType = (values[0] is TeachTaskType) ? (TeachTaskType)values[0] : TeachTaskType.LEARNNING_CELL;
                }
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    // Any other collection type is ignored and leaves the type taken from the
                    // first value.
                    if (values[1] is ObservableCollection<TeachChildTaskInfo>)
                    {
                        ObservableCollection<TeachChildTaskInfo> childtasks = values[1] as ObservableCollection<TeachChildTaskInfo>;
                        //这里只要有两个以上的子任务生成,说明要整合到一个学习单元中来
                        if (childtasks.Count > 1)
                        {
                            taskType = TeachTaskType.LEARNNING_CELL;
                        }
                        else if (childtasks.Count == 1)
                        {
                            // The single child's TeachTaskType replaces the first value, even when
                            // the first value named a different type.
                            taskType = childtasks[0].TeachTaskType;
                        }
                    }
                }
            }
            // LEARNNING_CELL has no case of its own, so it falls to default and yields
            // IconTypes.None. For example, a task with two child tasks ends with the None key.
            switch (taskType)
            {
                case TeachTaskType.SELF_LEARNING:
                    iconType = IconTypes.task_type_zxxx;
                    break;
                case TeachTaskType.PEER_LEARNING:
                    iconType = IconTypes.task_type_htxx;
                    break;
                case TeachTaskType.SPEECH:
                    iconType = IconTypes.task_type_jsfb;
                    break;
                case TeachTaskType.RESOURCE_CONSTRUCTION:
                    iconType = IconTypes.task_type_zygj;
                    break;
                case TeachTaskType.GROUP_HELP:
                    iconType = IconTypes.task_type_xzbz;
                    break;
                case TeachTaskType.GROUP_DISCUSS:
                    iconType = IconTypes.task_type_xzlt;
                    break;
                case TeachTaskType.INQUIRY_BASED_LEARNING:
                    iconType = IconTypes.task_type_jyxx;
                    break;
                case TeachTaskType.GROUP_WORK:
                    iconType = IconTypes.task_type_xzxx;
                    break;
                case TeachTaskType.ARGUMENT:
                    iconType = IconTypes.task_type_bl;
                    break;
                case TeachTaskType.ALLIANCE_LEARNING:
                    iconType = IconTypes.task_type_lmxx;
                    break;
                default:
                    iconType = IconTypes.None;
                    break;
            }
            string iconKey = EnumUtils.EnumToString(iconType);
            // A new element with no parent is used only for the resource lookup, so
            // TryFindResource searches past it into application and theme resources.
            FrameworkElement element = new FrameworkElement();
            // TryFindResource returns null when the key is not found, and the cast passes that
            // null through as the result.
            return (VisualBrush)element.TryFindResource(iconKey);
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
