/*
 * Joins the knowledgeName of each Knowledgelist in a bound ObservableCollection into one display
 * string. The names go one per line when the parameter is "1"; otherwise they sit inline and long
 * text is shortened. Null, unset or non-collection input yields the localized
 * CommonUIControl_NotHave text, and ConvertBack returns null.
 */
namespace RalmeNix.Question.Converter
{
    using RalmeNix.GlobalLanguage;
    using RalmeNix.JsonModel.Question;
    using MelroRex.LaunchUtils;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class KnowledgeListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = LanguageFactory.GetStringByKey("CommonUIControl_NotHave");
            if (value == null || value == DependencyProperty.UnsetValue || !(value is ICollection))
            {
                return result;
            }
            // Object equality means only the string "1" turns on line mode; an int 1 passed as the
            // parameter does not.
            var hasNewLine = Equals(parameter, "1");
            var collection = value as ObservableCollection<Knowledgelist>;
            if (CollectionUtils.IsEmpty(collection))
            {
                return result;
            }
            
            result = "";
            foreach (var item in collection)
            {
                result += item.knowledgeName;
                if (hasNewLine)
                {
                    result += "\n";
                }
                else
                {
                    result += "  ";
                }
            }

            if (!hasNewLine)
            {
                // The 30-character cut counts separators too. Three 12-character names with their
                // two-space gaps make 42 characters, so the first 30 are kept and "..." is added,
                // 33 in all.
                if (result.Length > 30)
                {
                    result = result.Substring(0, 30);
                    result += "...";
                }
            }
            else
            {
                result = result.TrimEnd('\n');
            }
            
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
