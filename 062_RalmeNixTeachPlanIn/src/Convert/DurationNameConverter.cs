/*
 * Two WPF converters turn view-model values into display text for bindings. DurationNameConverter
 * is a multi-value converter that shows either a custom date range or the name of a TeachDuration.
 * SubjectIdConverter looks a subject id up in the shared section-subject dictionary. Both work one
 * way only, and their ConvertBack methods return null.
 */
using RalmeNix.TeachPlanIn.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RalmeNix.TeachPlanIn.Convert
{
    /// <summary>
    /// 日期来源
    /// </summary>
    public class DurationNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects four bound values in this order: the TeachDuration, the start DateTime, the
            // end DateTime and a bool flag. With fewer values, a null array or a first value that
            // is not a TeachDuration, the result is an empty string.
            if (values != null && values.Length > 3)
            {

                var duration = values[0] as TeachDuration;

                if (duration != null)
                {
                    // The date range is considered only for the Option duration type, compared by
                    // its string form, and only when none of the three extra bindings is still
                    // unset. values[1] and values[2] must then be DateTime and values[3] a bool,
                    // or the casts throw.
                    if (duration.DurationType == TeachDurationEnum.Option.EnumToString() && values[1] != DependencyProperty.UnsetValue && values[2] != DependencyProperty.UnsetValue && values[3] != DependencyProperty.UnsetValue)
                    {
                        DateTime startDate = (DateTime)values[1];
                        DateTime endDate = (DateTime)values[2];

                        if ((bool)values[3])
                        {
                            // The text is the start date as yyyy-MM-dd plus a space, then the
                            // localized "to" text, then the end date in the same format with a
                            // space on each side.
                            return startDate.ToString("yyyy-MM-dd ") + GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_To") + endDate.ToString(" yyyy-MM-dd ");
                        }
                    }

                    // Reached for every other duration type, for an unset binding, or when the
                    // flag is false.
                    return duration.DurationName;
                }
            }

            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { return null; }
    }

    public class SubjectIdConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return value;


            // The special id "all" maps to the localized all-subjects text before any lookup is
            // made.
            if (value.ToString() == "all")
            {
                return GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_AllSubject");
            }


            // The dictionary is fetched on every conversion and searched linearly, section by
            // section. The first subject whose id equals the value's string form wins, and an
            // unknown id is returned unchanged.
            var allSubjectList = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject();
            if (allSubjectList != null)
            {
                foreach (var section in allSubjectList)
                {
                    if (section.subjectList != null)
                    {
                        foreach (var subject in section.subjectList)
                        {
                            if (subject.subjectId == value.ToString())
                            {
                                return subject.subjectName;
                            }
                        }
                    }

                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
