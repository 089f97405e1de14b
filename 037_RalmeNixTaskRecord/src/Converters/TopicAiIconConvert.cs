/*
 * Picks an icon for a topic's attachment list by the first file's extension. It asks the resource
 * type service for a format type, then asks the resource icon service for the matching icon path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using RalmeNix.JsonModel.Topic;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.TaskRecord.Service;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.Converters
{
    public class TopicAiIconConvert:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is List<FileList>)
            {
                var fileList = value as List<FileList>;
                // An empty list, like a value that is not a List<FileList>, returns the enum value
                // FormatType.OtherFileType itself rather than a path.
                if (fileList.Count<=0)
                {
                    return FormatType.OtherFileType;
                }
                // Only the first file is inspected, so later files never change the icon.
                var ext = FileHelper.GetFileExtNonePoint(fileList[0].localPath);
                var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                return BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.ImprotResource, formatType);
            }
            else
            {
                return FormatType.OtherFileType;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
