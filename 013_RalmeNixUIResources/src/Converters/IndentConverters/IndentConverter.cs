/*
 * Two converters that build a Thickness with only a left value, to indent tree view rows by
 * nesting level. IndentConverter takes the TreeViewItem itself and gets its level from the
 * GetDepth extension. TreeviewMarginConverter takes the depth as any value whose text parses to an
 * integer. Both read their spacing from properties set where the converter is declared in XAML.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalmeNix.UIResources.Converters.SizeConverters;

namespace RalmeNix.UIResources.Converters.IndentConverters
{
    /// <summary>
    /// IndentConverter
    /// </summary>
    [ValueConversion(typeof(TreeViewItem), typeof(Thickness))]
    public sealed class IndentConverter : IValueConverter
    {
        /// <summary>
        /// Width added for each nesting level.
        /// </summary>
        public double Indent { get; set; }
        /// <summary>
        /// Fixed offset added at every level, including depth 0.
        /// </summary>
        public double MarginLeft { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TreeViewItem item = value as TreeViewItem;
            if (item == null)
            {
                return new Thickness(0);
            }
            // Example: MarginLeft 5, Indent 19 and depth 2 give a left margin of 5 + 19 × 2 = 43.
            return new Thickness(MarginLeft + Indent * item.GetDepth(), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object();
        }

        #endregion
    }


    /// <summary>
    /// TreeviewMarginConverter
    /// </summary>
    [ValueConversion(typeof(TreeViewItem), typeof(Thickness))]
    public sealed class TreeviewMarginConverter : IValueConverter
    {
        public double FirstMarginLeft { get; set; }
        public double MarginLeft { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int deth = 0;
            // UnsetValue shows up while a binding is not yet resolved; it and null leave deth at
            // 0.
            if (value != null && !value.Equals(DependencyProperty.UnsetValue))
            {
                // A failed parse also leaves deth at 0, because TryParse sets its out value to 0.
                int.TryParse(value.ToString(), out deth);
            }
            // Depth 0 uses FirstMarginLeft alone. Deeper levels scale MarginLeft with no base
            // offset, e.g. MarginLeft 12 at depth 3 gives 36.
            if (deth == 0)
            {
                return new Thickness(FirstMarginLeft, 0, 0, 0);
            }
            return new Thickness(MarginLeft * deth, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new object();
        }

        #endregion
    }
}
