/*
 * Resolves an icon for a task file from its sub-content type and its file extension, using the
 * business resource services. The extension gives a format type, the sub-content type gives a hot
 * type, and the icon service maps that pair to the returned icon. With fewer than two values it
 * returns IconTypes.icon_64 instead.
 */
using System;
using System.Windows.Data;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 资源文件图标转换器
    /// </summary>
    public class TaskFileInfoIconConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length >= 2)
            {
                //传入的子类型
                string subType;
                if (values[0] != null)
                {
                    // A null or unset sub-type becomes an empty string before it reaches the
                    // resource type service.
                    subType = values[0] == System.Windows.DependencyProperty.UnsetValue ? "" : values[0].ToString();
                }
                else
                {
                    subType = "";
                }
                string ext = string.Empty;
                if (values[1] != null)
                {
                    ext = values[1].ToString();
                    // Only one leading dot is removed, and the extension is lowercased below, so
                    // ".PNG" is looked up as "png".
                    if (ext.StartsWith("."))
                    {
                        ext = ext.Substring(1, ext.Length - 1);
                    }
                }       
                IResourceTypeService resourcetypeService = BusinessFactory.GetInstance().GetResourceTypeService();              
                FormatType formattype =  resourcetypeService.GetFormatTypeByExt(ext.ToLower());
                HotType perResourceType = resourcetypeService.GetHotTypeBySubContentType(subType);
                return BusinessFactory.GetInstance().GetResourceIconService().GetIconPathForCS(perResourceType, formattype);
            }
            return IconTypes.icon_64;            
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
