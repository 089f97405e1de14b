/*
 * Chooses the list template for a student entry. Anything that is not a studentInfo, or has an
 * empty userId, gets EmptyTemplate; otherwise IsPadOnline picks between OnlineTemplate and
 * OfflineTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.Topic.GetClassStudents;

namespace RalmeNix.Projection.Selector
{
    /// <summary>
    /// 投影画面学生列表模板选择类
    /// </summary>
    public class ProjectStudentDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OnlineTemplate { get; set; }
        public DataTemplate OfflineTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item also fails the cast and gets EmptyTemplate.
            var info = item as studentInfo;
            if (info == null || string.IsNullOrEmpty(info.userId))
            {
                return EmptyTemplate;
            }
            if (!info.IsPadOnline)
            {
                return OfflineTemplate;
            }
            return OnlineTemplate;
        }
    }
}
