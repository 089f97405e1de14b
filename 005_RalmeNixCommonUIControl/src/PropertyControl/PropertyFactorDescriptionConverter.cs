using System;
using System.Globalization;
using System.Windows.Data;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// The label of a property factor row of ResourcePropertyControl: the language text of its
    /// factor (share range, stage, grade, term, subject, knowledge points, chapter).
    /// </summary>
    public class PropertyFactorDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is PropertyFactorEnum)) return string.Empty;
            switch ((PropertyFactorEnum)value)
            {
                case PropertyFactorEnum.RangeFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_ShareRange");
                case PropertyFactorEnum.SectionFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Ranksection");
                case PropertyFactorEnum.GradeFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Grade");
                case PropertyFactorEnum.TermFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Term");
                case PropertyFactorEnum.SubjectFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Subject");
                case PropertyFactorEnum.KnowledgeFactor:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Knowledge");
                default:
                    return LanguageFactory.GetStringByKey("CommonUIControl_Chapter");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
