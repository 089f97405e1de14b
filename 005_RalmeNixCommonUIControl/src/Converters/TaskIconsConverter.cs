/*
 * Builds the icon area for a task from its subtask collection. Subtasks are first reduced to at
 * most four with distinct activity types. One left becomes a Border painted with that type's
 * brush; several become small tiles in a WrapPanel inside a fixed tinted square. Each brush comes
 * from TaskIconMultiConverter called with only the type code, so its multi-task branch never
 * applies here. Input that is not an ICollection<SubTask>, or an empty collection, gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using System.Globalization;

namespace RalmeNix.CommonUIControl.Converters
{
    public class TaskIconsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is ICollection<SubTask>))
            {
                return null;
            }
            var res = getDiffList(value as ICollection<SubTask>);
            // The single Border has no size of its own, so it takes whatever size the hosting
            // layout gives it.
            if (res.Count == 1)
            {
                var img = new Border
                {
                    SnapsToDevicePixels = true,

                };
                // A one-element array keeps TaskIconMultiConverter on the type-code path. The
                // brush it returns may be null when no resource matches, and the cast then leaves
                // the Border without a background.
                object[] objs = { res[0].subActivityType };
                var brush = new TaskIconMultiConverter().Convert(objs, targetType, parameter, culture);

                img.Background = (VisualBrush)brush;

                return img;
            }
            else if (res.Count > 1)
            {
                var wp = new WrapPanel()
                {
                    Orientation = Orientation.Horizontal,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                // Each tile is 24 wide plus a right margin of 2, so it takes 26. Two fit across
                // the 56-wide square (52), and up to four tiles form a two-by-two grid.
                var border = new Border
                {
                    Child = wp,
                    VerticalAlignment = VerticalAlignment.Center,
                    Width = 56,
                    Height = 56,
                    Margin = new Thickness(3),
                    SnapsToDevicePixels = true,
                    Background = new SolidColorBrush(Color.FromRgb(222, 235, 243))
                };
                foreach (var item in res)
                {
                    var img = new Border
                    {
                        Width = 24,
                        Height = 24,
                        Margin = new Thickness(0, 0, 2, 2),
                        SnapsToDevicePixels = true
                    };

                    object[] objs = { item.subActivityType };
                    var brush= new TaskIconMultiConverter().Convert(objs, targetType, parameter, culture);
                    
                    img.Background = (VisualBrush)brush;
                    wp.Children.Add(img);
                }

                return border;
            }

            return null;
        }
        /// <summary>
        /// 根据任务的类型从资源中拿背景图片颜色的资源
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="border"></param>
        private void SetBgBrushResourceByTaskType(string taskType, Border border)
        {
            if (string.IsNullOrEmpty(taskType))
            {
                border.Background = border.FindResource(EnumUtils.EnumToString(IconTypes.None)) as Brush;
            }
            //活动推送的资源类型硬编码，所以在转换器中，根据任务的类型硬编码
            string ext=string.Empty;//文件类型
            string subContentType;//子类型
            // Each task code maps to a fixed subContentType, while ext stays empty in every case.
            // Codes "24" and "99" and unknown codes get an empty subContentType. The resource type
            // service then turns these into format and hot types, and the icon service turns those
            // into an IconTypes key.
            switch (taskType)
            {
                case "2"://作业
                    subContentType = "60002";
                    break;
                case "3"://教案
                    subContentType = "20001";
                    ext = "";
                    break;
                case "8"://网页
                    subContentType = "40014";
                    break;
                case "9"://图片
                    subContentType = "40013";
                    break;
               
                case "16"://视频
                    subContentType = "60003";
                    break;
                case "20"://全景课堂
                    subContentType = "70003";
                    break;
                case "22"://课件（swf）
                    subContentType = "60009";
                    break;
                case "24"://考试
                    subContentType = "";
                    break;
                case "90"://电子小黑板
                    subContentType = "70002";
                    break;
                case "99"://没有图标圆点
                    subContentType = "";
                    break;
                default:
                    subContentType = "";
                    break;
            }
            //然后根据类型去图标转换服务中查对应的图标资源
            var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
            var formatType = resourceTypeService.GetFormatTypeByExt(ext.ToLower());
            var hotType = resourceTypeService.GetHotTypeBySubContentType(subContentType);
            IconTypes iconType = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType, formatType);
            // FindResource throws when the key is missing, unlike the TryFindResource lookup in
            // TaskIconMultiConverter.
            border.Background = border.FindResource(EnumUtils.EnumToString(iconType)) as Brush;
        }
        /// <summary>
        ///获取去重复后的子活动列表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<SubTask> getDiffList(ICollection<SubTask> list)
        {
            List<SubTask> res;
            // A single item is returned as is. Otherwise a subtask is kept only if no earlier kept
            // one has an equal subActivityType, so the first of each type wins and the original
            // order is preserved.
            if (list.Count == 1)
                res = new List<SubTask> { list.First() };
            else
            {
                var distinctTasks = new List<SubTask>();
                // The query is lazy, so each subTask is checked against distinctTasks as it grows. This is
                // what makes the duplicate check work; putting the query into a list first would
                // let every item through.
                foreach (var item in list.Select(subTask => new { subTask, bHas = distinctTasks.Any(t => subTask.subActivityType.Equals(t.subActivityType)) }).Where(a => !a.bHas).Select(a => a.subTask))
                {
                    distinctTasks.Add(item);
                }
                // Example: types "2", "9", "2", "16", "3", "8" reduce to "2", "9", "16", "3", "8",
                // and then to the first four: "2", "9", "16", "3". An empty input yields an empty
                // list.
                res=distinctTasks.Count>4? distinctTasks.Take(4).ToList():distinctTasks;
            }
            return res;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
