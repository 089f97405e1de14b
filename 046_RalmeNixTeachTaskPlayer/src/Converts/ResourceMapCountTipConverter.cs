/*
 * Builds a localized two-number tip from a total package count, a total resource count and the
 * collection of files already chosen. The resource type service sorts each chosen file by hot
 * type. Mind maps are subtracted from the second total, and every other file from the first. An
 * empty or missing collection selects the plain tip text, and any chosen file selects the surplus
 * text.
 */
using System;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;
using System.Windows;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using AddinService.Enum.Resource;
using RalmeNix.UIResources.Enums;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using System.Collections.ObjectModel;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 资源数组数量提示转换器
    /// </summary>
    public class ResourceMapCountTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string tipStr = string.Empty;
            if (values != null && values.Length >= 3)
            {
                //总资源包数量
                int totalGeoCount = 0;
                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    totalGeoCount = System.Convert.ToInt32(values[0]);
                }
                //总资源数量
                int totalResourceCount = 0;
                if (values[1] != null && values[1] != DependencyProperty.UnsetValue)
                {
                    totalResourceCount = System.Convert.ToInt32(values[1]);
                }
                //已经选择的资源
                int surplusResourceCount = 0;
                int mindmapCount = 0;
                int multimediaCount = 0;
                if (values[2] != null && values[2] != DependencyProperty.UnsetValue)
                {
                    // Anything other than an ObservableCollection<TaskFileInfo> gives null here,
                    // which leaves all three counts at zero.
                    ObservableCollection<TaskFileInfo> fileinfos = values[2] as ObservableCollection<TaskFileInfo>;
                    if (fileinfos != null)
                    {
                        surplusResourceCount = fileinfos.Count;
                        IResourceTypeService resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                        foreach (TaskFileInfo fileinfo in fileinfos)
                        {
                            // Each file is classified by its SubContentType. Only HotType.MindMap
                            // counts as a mind map, and every other hot type adds to
                            // multimediaCount.
                            if (resourceTypeService.GetHotTypeBySubContentType(fileinfo.SubContentType) == HotType.MindMap)
                            {
                                mindmapCount++;
                            }
                            else
                            {
                                multimediaCount++;
                            }
                        }
                    }
                }
                // Example: totals 5 and 8, with two mind-map files and one other file, give a
                // surplus of 3. The surplus key is then formatted with 5 - 1 = 4 and 8 - 2 = 6.
                tipStr = string.Format(LanguageFactory.GetStringByKey((surplusResourceCount == 0) ? "ResourceMapCountTip" : "ResourceMapSurplusCountTip"), totalGeoCount - multimediaCount, totalResourceCount - mindmapCount);
            }
            return tipStr;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
