/*
 * Validates bound text as an integer within the inclusive range MinValue to MaxValue, which
 * default to 0 and 59.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace DateTimePickerControl
{
    public class TimeValidationRule : ValidationRule
    {
        private int _minValue;
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int result;
            // Non-integer text fails with no error content, while an integer outside the bounds
            // fails with a message, e.g. 60 under the default bounds.
            if (Int32.TryParse((string)value, out result))
            {
                if ((result >= _minValue) && (result <= _maxValue))
                {
                    return new ValidationResult(true, null);
                }
                else
                {
                    return new ValidationResult(false, "Out of range!");
                }
            }
            else
            {
                return new ValidationResult(false, null);
            }
        }
        public int MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }
        private int _maxValue = 59;
        public int MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }
    }
}
