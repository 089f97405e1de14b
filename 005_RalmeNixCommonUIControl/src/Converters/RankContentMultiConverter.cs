/*
 * Formats a score for display from a two-value binding. values[0] is the score and values[1] the
 * evaluation mode text, and both go as strings to the inherited GetScore together with the
 * converter parameter. Any exception is logged and turns into an empty string, so a bad binding
 * leaves the target blank rather than breaking the view.
 */
using System;
using System.Windows.Data;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Converters
{
    public class RankContentMultiConverter : ContentConverterBase, IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // UnsetValue arrives while a binding source is not yet resolved. Treating it like
                // null keeps its ToString text from being shown as a score.
                if (values == null || values.Length < 2 || values[0] == null ||values[1]==null || values[0] == System.Windows.DependencyProperty.UnsetValue || values[1] == System.Windows.DependencyProperty.UnsetValue)
                    return "";

                string score = values[0].ToString();

                if (string.IsNullOrEmpty(score))
                    return score;

                string evalModeCn;
                if (values[1] != null)
                    evalModeCn = values[1].ToString();
                else
                    evalModeCn = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode
                        ??ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.P_PrepareLesson].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.EvaluateMode].KeyValue;

                return GetScore(score, evalModeCn, parameter, true);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Exception, ex.ToString(), "评分显示的转换器异常", "");
                return "";
            }

        }
        

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
