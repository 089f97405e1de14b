/*
 * Builds a localized tip string for a WPF multi-binding by counting the bound task files whose
 * sub-content type resolves to the paper hot type or the juan hot type. Each count is subtracted
 * from a fixed maximum of one, and the two differences are passed as the format arguments. The
 * first bound value must be an ObservableCollection<TaskFileInfo>; any other value leaves every
 * count at zero. The format key depends on whether that collection holds any files.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AddinService.Model.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 试卷提示转换器
    /// </summary>
    public class PrepareLessonPaperTipConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertData(values);
        }

        string ConvertData(object[] values)
        {
            var tipStr = string.Empty;
            // Fewer than two bound values gives an empty string, even though only the first value
            // is read.
            if (values != null && values.Length >= 2)
            {
                int resouceCount = 0;
                // Both maximums are 1, so the remainders can go negative: two paper files give 1 -
                // 2 = -1 for the first argument.
                int maxPaperCount = 1;
                int maxJuanCount = 1;
                int paperCount = 0;
                int juanCount = 0;

                if (values[0] != null && values[0] != DependencyProperty.UnsetValue)
                {
                    var files = values[0] as ObservableCollection<TaskFileInfo>;
                    if (files != null)
                    {
                        resouceCount = files.Count;
                        var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
                        foreach (var file in files)
                        {
                            var type = resourceTypeService.GetHotTypeBySubContentType(file.SubContentType);
                            if (type == AddinService.Enum.Resource.HotType.ResourceTypePaper)
                            {
                                paperCount += 1;
                            }

                            else if (type == AddinService.Enum.Resource.HotType.ResourceTypeJuan)
                            {
                                juanCount += 1;
                            }
                        }
                    }
                }
                // With no files the "PrepareLessonPaperCountTip" key is used; otherwise the
                // surplus key is used. Files of other hot types raise resouceCount but neither
                // remainder.
                tipStr =
                    string.Format(
                        LanguageFactory.GetStringByKey(resouceCount == 0 ? "PrepareLessonPaperCountTip" : "PrepareLessonPaperSurplusCountTip"),
                        maxPaperCount - paperCount,
                        maxJuanCount - juanCount);
            }

            return tipStr;
        }

        /// <summary>
        /// The tip is display-only: nothing is converted back, and null is returned.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
