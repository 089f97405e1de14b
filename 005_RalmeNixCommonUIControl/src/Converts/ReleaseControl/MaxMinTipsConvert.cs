/*
 * Formats a time total into the localized answer-time tip; totals of 1 or less, and null, give an
 * empty string.
 */
using RalmeNix.CommonUIControl.Language;
using RalmeNix.GlobalLanguage;
using System;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converts.ReleaseControl
{
    public class MaxMinTipsConvert : IValueConverter
    {
        /// <summary>
        /// Used as a string.Format template with the total as argument 0.
        /// </summary>
        private readonly string Tips = RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_AnswerTimeTips;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string timeTips = "";

            if (value == null)
                return timeTips;
            // The value must be a boxed int; any other type makes this cast throw. For example, 5
            // yields Tips formatted with "5", while 1 yields "".
            int timeSum = (int)value;
            if (timeSum > 1)
            {
                timeTips = string.Format(Tips, timeSum.ToString());
            }

            return timeTips;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a bool telling whether the value equals the parameter, not a time total.
            return object.Equals(value, parameter);
        }
    }
}
