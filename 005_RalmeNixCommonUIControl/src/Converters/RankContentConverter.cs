/*
 * Shows an evaluation score. It picks a scene type and hands the score to the base GetScore
 * lookup. A null value returns "/", and any exception is logged and returns an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using AddinService.Model;
using SystemConfig = AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Converters
{
    public class RankContentConverter : ContentConverterBase, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            try
            {
                if (value == null) return "/";
                var score = value.ToString();
                // A given parameter serves as the scene type. Otherwise the evaluate service's
                // mode is used, then the preparation mark setting from the system config. The same
                // parameter also reaches GetScore as the height, so a non-numeric scene type there
                // leaves the default height of 12.
                var senceType = parameter == null
                    ? (BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode ?? ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[SystemConfig.ModuleKey.P_PrepareLesson].FunctionSettings[SystemConfig.FunctionKey.PreparationMark].KeyValue)
                    : parameter.ToString();

                return GetScore(score, senceType, parameter);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.SimpleProgram, ex.ToString(), "评分显示的转换器异常", "");
                return "";
            }



        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
