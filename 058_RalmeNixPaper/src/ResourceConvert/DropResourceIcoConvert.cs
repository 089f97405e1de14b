/*
 * Picks the icon for a dropped resource from two values looked up through the BusinessFactory
 * resource type service: its hot type, derived from subContentType, and its format type, derived
 * from a file extension. Folders take their extension from subContentType instead of format, and
 * the note content type is forced to the Normal hot type's icon. Anything that is not a resource
 * gets Icon_System_BigIcon.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.ViewModel.StudentPaperResult;
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using AddinService.Model.Paper;
using RalmeNix.JsonModel.Enum;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources;

namespace RalmeNix.Paper.ResourceConvert
{
    [ValueConversion(typeof(resource), typeof(String))]
    public class DropResourceIcoConvert : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is resource)
            {
                resource r = value as resource;

                String ext;
                String subConType = r.subContentType;
                // An empty or null subContentType becomes "-1" for the icon lookup further down,
                // but the folder test on the next line still uses the raw value.
                subConType = (String.IsNullOrEmpty(subConType)) ? "-1" : subConType;

                HotType hotType=BusinessFactory.GetInstance().GetResourceTypeService()
                    .GetHotTypeBySubContentType(r.subContentType);

                //文件夹只用到subtype为依据的图片。
                if (hotType != HotType.Folder)
                {
                    ext = r.format;
                }
                else
                {
                    ext = r.subContentType;
                }

                // Only the text after the last dot is kept, so ".PDF" becomes "PDF" and "a.b.doc"
                // becomes "doc"; a value without a dot is used whole, and lowercasing happens only
                // at the lookup below.
                if (ext != null && ext.IndexOf('.') > -1)
                    ext = ext.Substring(ext.LastIndexOf('.') + 1);

                

                IResourceTypeService myService = BusinessFactory.GetInstance().GetResourceTypeService();
                // ext can still be null here when the resource has no format, so it is looked up
                // as an empty extension.
                FormatType format = myService.GetFormatTypeByExt((ext ?? String.Empty).ToLower());


                HotType hottype = myService.GetHotTypeBySubContentType(subConType);
                IconTypes path = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(hottype, format);
                // A subContentType equal to the note content type string overrides the icon with
                // the one for HotType.Normal and the same format.
                if (subConType == EnumUtils.EnumToString(ResourceTypeEnum.ContentType_Note))//小黑板
                {
                    path = BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(HotType.Normal, format);
                }

                return path;
            }
            return IconTypes.Icon_System_BigIcon;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

    }
}
