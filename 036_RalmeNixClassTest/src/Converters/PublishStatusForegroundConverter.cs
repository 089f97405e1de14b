/*
 * Converts a TeachTaskPublishStatus bound value into display values for WPF bindings. Three
 * converters turn the status into a SolidColorBrush for text, border or background. Two converters
 * turn it into Visibility and are inverses of each other. Every converter reads the status the
 * same way: a null or DependencyProperty.UnsetValue input falls back to the enum's default value
 * rather than failing. Only the Convert direction is meaningful.
 */
using AddinService.Enum.TeachTask;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalmeNix.ClassTest.Converters
{
    /// <summary>
    /// 获取任务状态对应前台显示颜色转换器
    /// </summary>
    public class PublishStatusForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Starts from the enum's zero value so that a missing or unset binding still produces
            // a status to switch on.
            var s = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                // Any non-null value that is not a boxed TeachTaskPublishStatus (or its underlying
                // integer) throws InvalidCastException here.
                s = (TeachTaskPublishStatus)value;
            }

            // Any status not matched below keeps this opaque white.
            string colorString = "#FFFFFF";
            switch (s)
            {
                case TeachTaskPublishStatus.NotSubmited:
                    colorString = "#E68D57";
                    break;
                case TeachTaskPublishStatus.IsPublishing:
                    colorString = "#4497DF";
                    break;
                case TeachTaskPublishStatus.Published:
                    colorString = "#32AD4E";
                    break;
                case TeachTaskPublishStatus.IsExpired:
                    colorString = "#898D8E";
                    break;
            }

            // The hex string is parsed on every call, so a new brush is created each time. If
            // parsing yields null, the original input value is handed back instead.
            var color = ColorConverter.ConvertFromString(colorString);
            if (color != null)
                return new SolidColorBrush((Color)color);

            return value;
        }

        /// <summary>
        /// Returns null instead of throwing, so a two-way binding that writes back receives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// 获取任务状态对应边框显示颜色转换器
    /// </summary>
    public class PublishStatusBordBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same input handling as the foreground converter: null or UnsetValue becomes the
            // enum's default value.
            var s = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                s = (TeachTaskPublishStatus)value;
            }

            // These border colours are the same RGB values the background converter uses, with
            // full opacity.
            string colorString = "#FFFFFF";
            switch (s)
            {
                case TeachTaskPublishStatus.NotSubmited:
                    colorString = "#EFB25B";
                    break;
                case TeachTaskPublishStatus.IsPublishing:
                    colorString = "#7FBDE9";
                    break;
                case TeachTaskPublishStatus.Published:
                    colorString = "#77C46D";
                    break;
                case TeachTaskPublishStatus.IsExpired:
                    colorString = "#A5B7C7";
                    break;
            }

            var color = ColorConverter.ConvertFromString(colorString);
            if (color != null)
                return new SolidColorBrush((Color)color);

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// 获取任务状态对应背景显示颜色转换器
    /// </summary>
    public class PublishStatusBackgroundConverter : IValueConverter
    {
        /// <summary>
        /// Produces a translucent fill for each status.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                s = (TeachTaskPublishStatus)value;
            }

            // In ARGB form the leading 3F is the alpha byte, 63 of 255 or about 25% opacity. The
            // tint therefore shows through to whatever lies beneath, unlike the opaque foreground
            // and border brushes.
            string colorString = "#3FFFFFFF";

            switch (s)
            {
                case TeachTaskPublishStatus.NotSubmited:
                    colorString = "#3FEFB25B";
                    break;
                case TeachTaskPublishStatus.IsPublishing:
                    colorString = "#3F7FBDE9";
                    break;
                case TeachTaskPublishStatus.Published:
                    colorString = "#3F77C46D";
                    break;
                case TeachTaskPublishStatus.IsExpired:
                    colorString = "#3FA5B7C7";
                    break;
            }

            var color = ColorConverter.ConvertFromString(colorString);
            if (color != null)
                return new SolidColorBrush((Color)color);

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// 任务状态转可见
    /// </summary>
    public class TaskStatusToVisibleConverters : IValueConverter
    {
        /// <summary>
        /// Only Published gives Visible. Every other status, including the default used for null
        /// input, gives Collapsed.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                s = (TeachTaskPublishStatus)value;
            }

            return s == TeachTaskPublishStatus.Published ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Unlike the brush converters, writing back throws, so these must only be used in one-way
        /// bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 任务状态转折叠
    /// </summary>
    public class TaskStatusToCollapsedConverters : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                s = (TeachTaskPublishStatus)value;
            }

            // Exact inverse of TaskStatusToVisibleConverters: Published is hidden and everything
            // else is shown.
            return s == TeachTaskPublishStatus.Published ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
