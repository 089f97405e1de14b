using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// Roll-call name frame size by running state: true (a name is selected) gives the selected
    /// size, anything else the plain size.
    /// </summary>
    public abstract class FullScreenConverterBase : IValueConverter
    {
        private readonly double _selectedSize;
        private readonly double _normalSize;

        protected FullScreenConverterBase(double selectedSize, double normalSize)
        {
            _selectedSize = selectedSize;
            _normalSize = normalSize;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool && (bool)value ? _selectedSize : _normalSize;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
