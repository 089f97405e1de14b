/*
 * Maps a question's result code to a solid brush looked up by resource key, so each answer cell is
 * coloured by its outcome. ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;

namespace RalmeNix.TaskRecord.Converters.BrushConverter
{
    public class QuestionResultToBrushConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A detached element is created only to call TryFindResource, which falls back to
            // application resources when the element is not in a tree. A missing key, or a
            // resource that is not a SolidColorBrush, yields null.
            var frameworkElement = new FrameworkElement();
            if (value == null)
            {
                return frameworkElement.TryFindResource("BrushNoMark") as SolidColorBrush;
            }
            int result;
            // Text that fails to parse leaves result at 0 and lands in the default branch. For
            // example, "2" picks BrushCorrect and "x" picks BrushNoReply.
            int.TryParse(value.ToString(), out result);
            switch (result)
            {
                case 1: return frameworkElement.TryFindResource("BrushError") as SolidColorBrush;
                case 2: return frameworkElement.TryFindResource("BrushCorrect") as SolidColorBrush;
                case 3: return frameworkElement.TryFindResource("BrushNoMark") as SolidColorBrush;
                case 4: return frameworkElement.TryFindResource("BrushNoReply") as SolidColorBrush;
                default: return frameworkElement.TryFindResource("BrushNoReply") as SolidColorBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
