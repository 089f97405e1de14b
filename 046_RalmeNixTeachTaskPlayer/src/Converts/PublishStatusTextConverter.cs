/*
 * Maps a TeachTaskPublishStatus to display values through four single-value converters: a text
 * label, a foreground brush, a border brush and a background brush. Each treats a null or unset
 * input as the enum's default zero value. The text converter asks the language service for the
 * current language and uses English enum text for anything but zh_CN. The three brush converters
 * each keep their own status-to-color table, with white as the fallback for any status outside the
 * four listed cases.
 */
using System;
using System.Windows.Data;
using AddinService.Enum.TeachTask;
using RalmeNix.BusinessCommon;
using AddinService.Enum;
using MelroRex.LaunchUtils;
using System.Windows;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.TeachTaskPlayer.Converts
{
    /// <summary>
    /// 发布状态文本转换器
    /// </summary>
    public class PublishStatusTextConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeachTaskPublishStatus status = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                // This is a direct unboxing cast, so the binding source has to supply a
                // TeachTaskPublishStatus value.
                status = (TeachTaskPublishStatus)value;
            }
            // The language is read on every conversion, so a label switches language only when its
            // binding is evaluated again.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != LanguageType.zh_CN)
            {
                // Any language other than zh_CN, not only English, gets the English enum text.
                return EnumUtils.EnumToEnglishString(status);
            }
            return EnumUtils.EnumToString(status);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// 发布状态前景色转换器
    /// </summary>
    public class PublishStatusForegroundConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeachTaskPublishStatus status = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                // Uses the same unboxing and default handling as the text converter above.
                status = (TeachTaskPublishStatus)value;
            }
            // Six-digit hex strings parse as fully opaque colors, and a status that matches no
            // case keeps this white.
            string colorstr = "#FFFFFF";
            switch (status)
            {
                case TeachTaskPublishStatus.CLASS:
                    colorstr = "#E68D57";
                    break;
                case TeachTaskPublishStatus.EVALUATE:
                    colorstr = "#4497DF";
                    break;
                case TeachTaskPublishStatus.Finished:
                    colorstr = "#32AD4E";
                    break;
                case TeachTaskPublishStatus.PREPARE:
                    colorstr = "#898D8E";
                    break;
            }
            // Each call builds a new SolidColorBrush from whichever string the switch left in
            // colorstr.
            object colorobj = System.Windows.Media.ColorConverter.ConvertFromString(colorstr);
            if (colorobj != null)
            {
                return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)colorobj);
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// 发布状态边框色转换器
    /// </summary>
    public class PublishStatusBordBrushConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeachTaskPublishStatus status = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                status = (TeachTaskPublishStatus)value;
            }
            // The border table covers the same four statuses as the foreground table but uses its
            // own colors, with white again for any other status.
            string colorstr = "#FFFFFF";
            switch (status)
            {
                case TeachTaskPublishStatus.CLASS:
                    colorstr = "#EFB25B";
                    break;
                case TeachTaskPublishStatus.EVALUATE:
                    colorstr = "#7FBDE9";
                    break;
                case TeachTaskPublishStatus.Finished:
                    colorstr = "#77C46D";
                    break;
                case TeachTaskPublishStatus.PREPARE:
                    colorstr = "#A5B7C7";
                    break;
            }
            object colorobj = System.Windows.Media.ColorConverter.ConvertFromString(colorstr);
            if (colorobj != null)
            {
                return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)colorobj);
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// 发布状态背景色转换器
    /// </summary>
    public class PublishStatusBackgroundConverter : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TeachTaskPublishStatus status = default(TeachTaskPublishStatus);
            if (value != null && value != DependencyProperty.UnsetValue)
            {
                status = (TeachTaskPublishStatus)value;
            }
            // Eight-digit strings are ARGB. The leading 3F alpha is 63 of 255, about a quarter
            // opacity, so each status gets a translucent version of its border color. For example,
            // CLASS gives #3FEFB25B, which is the border color EFB25B at that alpha.
            string colorstr = "#3FFFFFFF";
            switch (status)
            {
                case TeachTaskPublishStatus.CLASS:
                    colorstr = "#3FEFB25B";
                    break;
                case TeachTaskPublishStatus.EVALUATE:
                    colorstr = "#3F7FBDE9";
                    break;
                case TeachTaskPublishStatus.Finished:
                    colorstr = "#3F77C46D";
                    break;
                case TeachTaskPublishStatus.PREPARE:
                    colorstr = "#3FA5B7C7";
                    break;
            }
            // As in the other brush converters, a fresh brush is created on every call.
            object colorobj = System.Windows.Media.ColorConverter.ConvertFromString(colorstr);
            if (colorobj != null)
            {
                return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)colorobj);
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
