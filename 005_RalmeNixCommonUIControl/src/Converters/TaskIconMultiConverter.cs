/*
 * Chooses the icon brush for a task from a binding of its activity type code and, optionally, its
 * subtask collection. A collection of more than one subtask forces the multi-task icon. Otherwise
 * the numeric code picks an IconTypes value, and unknown codes give None. The chosen IconTypes
 * becomes a resource key that is looked up as a VisualBrush, which is also how TaskIconsConverter
 * draws each distinct subtask.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using System.Globalization;
using System.Collections.ObjectModel;

namespace RalmeNix.CommonUIControl.Converters
{
    public class TaskIconMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values != null && values != DependencyProperty.UnsetValue) || !values.Any()) return null;
            var type = IconTypes.None;
            if (values.Count() > 1)
            {
                // Only an ObservableCollection<SubTask> counts here. Another collection type, or a
                // single subtask, falls back to the type code.
                var tasks = values[1] as ObservableCollection<SubTask>;
                if (tasks != null && tasks.Count > 1)
                {
                    type = IconTypes.Task_Mulit;
                }
            }
            if (type == IconTypes.None)
            {
                var subType = values[0] as string;
                // The code is read through StringUtils.ToInt with 0 as its fallback, and 0 matches
                // no case; for example "19" gives Task_PPT.
                switch (StringUtils.ToInt(subType, 0))
                {
                    case 2://作业
                        type = IconTypes.Task_PlayHomeWork;
                        break;
                    case 3://教案
                        type = IconTypes.Task_Prepare;
                        break;
                    case 8://网页
                        type = IconTypes.Task_WEB_HTML;
                        break;
                    case 9://图片
                        type = IconTypes.Task_Picture_TextFirstImage;
                        break;
                    case 16://视频
                       type = IconTypes.Task_VideoOnly;
                        break;
                    case 19://课件
                        type = IconTypes.Task_PPT;
                        break;
                    case 20://全景课堂
                        type = IconTypes.Task_AcrossSchoolClass;
                        break;
                    case 22://课件（swf）
                        type = IconTypes.Task_Play_SWF;
                        break;
                    case 24://考试
                        type = IconTypes.Task_Test;
                        break;
                    case 90://电子小黑板
                        type = IconTypes.Task_StudentWork;
                        break;
                    case 99://活动推送结束消息
                        type = IconTypes.Task_Over;
                        break;
                    default:
                        type = IconTypes.None;
                        break;
                }
            }

            var key = EnumUtils.EnumToString(type);
            // The new element has no parent, so TryFindResource searches past it into application
            // and theme resources. A missing key, or a resource that is not a VisualBrush, gives
            // null.
            var fe = new FrameworkElement();
            return fe.TryFindResource(key) as VisualBrush;
        }



        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
