/*
 * Converts between a "0"/"1" style string and a bool.
 */
using System;
using System.Windows.Data;

namespace RalmeNix.Courseware.Convert
{
    public class StringToBoolConverter:IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return true;
            // Empty text or "0" gives false, while "1", "2" or "abc" give true, as does null
            // above.
            return !string.IsNullOrEmpty(value.ToString()) && !value.ToString().Equals("0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // true maps to "1", and false or null maps to "0", so a source of "5" round-trips as
            // "1".
            return value != null && (bool)value ? "1" : "0";
        }

        #endregion
    }
}
