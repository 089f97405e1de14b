/*
 * Formats a bound int as at least two digits, so 7 becomes "07" and 12 stays "12", and parses the
 * text back with Int32.Parse.
 */
using System;
using System.Windows.Data;

namespace DateTimePickerControl
{
    public class Int32ToStringConverter : IValueConverter
    {
        object IValueConverter.Convert(object obj, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = "00";
            // The unboxing cast needs a boxed int; either branch replaces the "00" starting value.
            if ((int)obj < 10)
            {
                result = "0" + obj.ToString();
            }
            else
            {
                result = obj.ToString();
            }
            return result;
        }

        object IValueConverter.ConvertBack(object obj, Type type, object parameter, System.Globalization.CultureInfo culture)
        {
            return Int32.Parse((string)obj);
        }
    }
}
