/*
 * Joins up to five bound strings (type, major, grade, term and catalog) into one slash-separated
 * path, leaving missing parts empty.
 */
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
            // Every separator is written even when values are missing, and values past the fifth
            // are ignored. For example, ["Math", "Sci"] gives "Math/Sci///" and an empty array
            // gives "////".
            if (values.Length >= 1)
            {
                // Each value is read as a string, so a non-string or unset value is left empty
                // instead of throwing.
                Type = values[0] as string;
            }
            if (values.Length > 1)
            {
                major = values[1] as string;
            }
            if (values.Length > 2)
            {
                grade = values[2] as string;
            }
            if (values.Length > 3)
            {
                term = values[3] as string;
            }
            if (values.Length > 4)
            {
                catalog = values[4] as string;
            }
            return Type + "/" + major + "/" + grade + "/" + term + "/" + catalog;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
