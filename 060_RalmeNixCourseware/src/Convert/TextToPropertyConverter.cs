using System;
using System.Windows.Data;

namespace RalmeNix.Courseware.Convert
{
    public class TextToPropertyConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string Type = "";
            string major = "";
            string grade = "";
            string term = "";
            string catalog = "";
            // Missing trailing values stay empty, so two values "A","B" give "A/B///"; the
            // separators are always all four.
            if (values.Length >= 1)
            {
                // Each value is cast to string, so a non-string or unset value throws instead of
                // being skipped.
                Type = (string)values[0];
            }
            if (values.Length > 1)
            {
                major = (string)values[1];
            }
            if (values.Length > 2)
            {
                grade = (string)values[2];
            }
            if (values.Length > 3)
            {
                term = (string)values[3];
            }
            if (values.Length > 4)
            {
                catalog = (string)values[4];
            }
            string newString = Type + "/" + major + "/" + grade + "/" + term + "/" + catalog;
            return newString;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Multi-binding must be one-way, since nothing is split back.
            return null;
        }
    }
}
