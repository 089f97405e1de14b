/*
 * Chooses a file icon from a multi-binding whose values[0] is a list of FileList entries and whose
 * values[1] is the resource subtype string. The extension comes from the FileList entry picked by
 * the RealFile search, or from values[1] itself when values[0] is not such a list. Anything up to
 * the last dot is cut off. The extension and subtype then go through the resource type and icon
 * services. The FindFormlObject subtype is remapped to WebContent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Topic;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Converts
{
    /// <summary>
    /// 文件图标
    /// </summary>
    public class IconConvertByFileListTeach : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string fileExt = "";
            if (values != null && values.Length >= 2)
            {
                //资源文件类型
                var subContentType = values[1] as String;
                // An empty or non-string subtype becomes "-1" before the service lookup.
                subContentType = string.IsNullOrEmpty(subContentType)
                                     ? "-1"
                                     : subContentType;
                //文件范围列表

                var fileList = values[0] as List<FileList>;
                if (fileList != null)
                {
                    // index starts at 0, so the first entry's format is used when no entry is
                    // RealFile. When several entries are RealFile, the last one wins because the
                    // loop keeps overwriting index.
                    var index = 0;
                    for (var i = 0; i < fileList.Count; i++)
                    {
                        if (fileList[i].type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                        {
                            index = i;
                        }
                    }
                    // The range check covers an empty list, where index 0 is out of range and
                    // fileExt stays empty.
                    if (index >= 0 && index < fileList.Count && fileList[index].format != null)
                    {
                        fileExt = fileList[index].format.ToLower();
                    }
                }
                else
                {    
                    // Without a list, values[1] is taken as the file name or extension, the same
                    // value used above as the subtype.
                    object fileObj = values[1];
                    if (fileObj != null)
                        fileExt = fileObj.ToString().ToLower();
                }
                // Keeps only the text after the last dot, so "report.v2.pdf" becomes "pdf".
                if (fileExt.IndexOf('.') > -1)
                {
                    fileExt = fileExt.Substring(fileExt.LastIndexOf('.') + 1);
                }

                var service = BusinessFactory.GetInstance().GetResourceTypeService();
                FormatType formatType = service.GetFormatTypeByExt(fileExt.ToLower());
                HotType hotType = service.GetHotTypeBySubContentType(subContentType);
                IconTypes iconTypeStr = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hotType,
                                                                                                                formatType);
                //对于findForld来说特指兼容以前的压缩文件显示
                if (subContentType == EnumUtils.EnumToString(ResourceTypeEnum.FindFormlObject))
                {
                    // For the FindFormlObject subtype, the icon is looked up again with
                    // HotType.WebContent, so the file format alone decides it and the first result
                    // is replaced.
                    iconTypeStr = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.WebContent,
                                                                                                                formatType);
                }
                return iconTypeStr;
            }
            // A null array or fewer than two values gives TypeNotFound.
            return IconTypes.TypeNotFound;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
