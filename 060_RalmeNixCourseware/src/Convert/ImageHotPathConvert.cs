/*
 * Resolves the picture path shown for a hot-list item, and any other value, or null, gives an
 * empty string. A HotPointInfo supplies ImagePath directly. For a BookHot, link items use the
 * server URI of their first courseware file, other items use the offline picture provider, and in
 * offline runs an item whose icon is a URL always takes the provider result.
 */
using System;
using System.Windows.Data;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum;
using RalmeNix.UIResources.Enums;
using RalmeNix.Courseware.Service;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Courseware.Convert
{
    public class ImageHotPathConvert:IValueConverter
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
                    IResourceTypeService resourceType = BusinessFactory.GetInstance().GetResourceTypeService();
                    HotType hType = !string.IsNullOrEmpty(book.subContentType) ? resourceType.GetHotTypeBySubContentType(book.subContentType) : resourceType.FromPrepareLessonHotConverHotType(book.resourceType);
                    string path = string.Empty;
                    // format stays None unless the item is a link, so the icon lookup below
                    // receives None for every other hot type.
                    FormatType format = FormatType.None;
                    //如果是5级课件获取路径带参数且拿第一个参数的文件路径
                    if (hType == HotType.link)
                    {
                        string fileUrl = book.format;
                        if (book.courseWareFileList != null)
                        {
                            // A null or empty file list leaves path empty, which sends the item to
                            // the offline provider instead.
                            if (book.courseWareFileList.Count > 0)
                                path = book.courseWareFileList[0].fileUrl;
                        }

                        // fileUrl holds book.format, so the format comes from the item's own
                        // format field rather than from the chosen file path.
                        format = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileUrl);
                        
                    }
                    //本地资源
                    if (!string.IsNullOrEmpty(path))                    
                        path = ServerUriService.GetServerUriByRelativePathOrFileId(path, null);
                    else
                        path = FlowFactory.GetOfflinePictureProvider().RunSync(book) as string;
                    IconTypes icon = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hType, format);
                    // When offline, a URL icon makes the provider result replace any server path
                    // computed above.
                    if (icon == IconTypes.resource_url && ContextService.AddInDataCtx.RunType == RunType.Offline)
                    {
                        path = FlowFactory.GetOfflinePictureProvider().RunSync(book) as string;
                    }
                    return path;
                }

            }
            return "";
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
