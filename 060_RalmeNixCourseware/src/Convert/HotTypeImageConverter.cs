/*
 * Picks the icon shown for a hot-list item. A HotPointInfo supplies its own ImagePath, while a
 * BookHot gets an icon from the resource icon service based on its hot type and file format. Any
 * other value, or null, falls back to IconTypes.resource_none.
 */
using System;
using System.Windows.Data;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.UIResources.Enums;
using AddinService.Enum.Resource;

namespace RalmeNix.Courseware.Convert
{
    public class HotTypeImageConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (value is AddinService.Model.BusinessModel.HotPointFile.HotPointInfo)
                {
                    AddinService.Model.BusinessModel.HotPointFile.HotPointInfo info = value as AddinService.Model.BusinessModel.HotPointFile.HotPointInfo;
                    return info.ImagePath;
                }
                else if (value is BookHot)
                {
                    BookHot book = value as BookHot;
                    AddinService.Interface.BusinessCommon.IResourceTypeService resourceType = BusinessFactory.GetInstance().GetResourceTypeService();
                    // The hot type comes from subContentType when it is non-empty, and otherwise
                    // from resourceType through the prepare-lesson mapping. For example, an empty
                    // subContentType with resourceType set takes the second route.
                    HotType hType = !string.IsNullOrEmpty(book.subContentType) ? resourceType.GetHotTypeBySubContentType(book.subContentType) : resourceType.FromPrepareLessonHotConverHotType(book.resourceType);
                    // book.format is treated as a file extension to look up the FormatType used
                    // together with the hot type.
                    FormatType format = resourceType.GetFormatTypeByExt(book.format);
                    return BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hType,format);
                }

            }
            return IconTypes.resource_none;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
