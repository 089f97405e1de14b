/*
 * Maps group letter codes for display and back. "C" and "E" are swapped in both directions. "B"
 * and "D" are swapped only when the converter parameter is "1". Every other value, including null,
 * is returned unchanged.
 */
using System;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class GroupConvert : IValueConverter
    {

        #region ConverterMethod

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null parameter counts as "0". For example, value "B" with parameter "1" becomes
            // "D", while with no parameter it stays "B"; "C" becomes "E" whatever the parameter.
            string p = parameter == null ? "0" : parameter.ToString();
            if (value != null)
            {
                if (value.ToString() == "B")
                {
                    if (p == "1")
                    {
                        return "D";
                    }
                }
                if (value.ToString() == "C")
                {
                    return "E";
                }
            }

            // Unmatched input goes back as the original object, not its string form.
            return value;
        }

        /// <summary>
        /// Mirrors Convert, so a round trip with the same parameter restores the source value. With
        /// parameter "0", a "D" coming back passes through unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string p = parameter == null ? "0" : parameter.ToString();
            if (value != null)
            {
                if (value.ToString() == "D")
                {
                    if (p == "1")
                    {
                        return "B";
                    }
                }
                if (value.ToString() == "E")
                {
                    return "C";
                }
            }

            return value;
        }

        #endregion
    }
}
