/*
 * Chooses a row template for teaching-activity records. A record gets PictureTemplate only when it
 * has a format and a file path that FileUtils.IsImage accepts; every other item, including
 * non-records, gets NoPictureTemplate.
 */
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.ResourcePush.View
{
    public class TaskTypeTemplateSelector:DataTemplateSelector
    {

        public DataTemplate PictureTemplate { get; set; }

        public DataTemplate NoPictureTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            OutdatedCourseRecord activityRecord = item as OutdatedCourseRecord;
            if (activityRecord == null)
                return NoPictureTemplate;
            // A record with an empty format falls through to NoPictureTemplate even when its file
            // path is an image.
            if (!string.IsNullOrEmpty(activityRecord.format))
            {
                if (string.IsNullOrEmpty(activityRecord.filePath))
                    return NoPictureTemplate;
                if (FileUtils.IsImage(activityRecord.filePath))
                    return PictureTemplate;   
            }
            return NoPictureTemplate;
        }
    }
}
