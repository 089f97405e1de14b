/*
 * Multi-value WPF binding converter that turns two bound strings, an epub chapter's relative path
 * and a book id, into a server URI by passing both to ServerUriService.GetServerEpubUri. It
 * returns null whenever either value is missing, unset or empty, and ConvertBack just returns
 * null.
 */
using System;
using System.Windows.Data;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Converts.Path
{
    /// <summary>
    /// epub书电子书资源路径转换器（按照章节相对路径and bookid组合）
    /// </summary>
    public class EpubBookPathConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // WPF passes DependencyProperty.UnsetValue while a source binding has not resolved; in
            // that case, or with fewer than two values, the method falls through to the silent
            // null at the end without logging.
            if (values != null && values.Length >= 2 && values[0] != null && values[1] != null && !System.Windows.DependencyProperty.UnsetValue.Equals(values[0])
                && !System.Windows.DependencyProperty.UnsetValue.Equals(values[1]))
            {
                var bookpath = values[0] as string; //epub书相对路径（如：/data/filerepository/ox/20140723/20140723120902339/v35/ write something in book/2.xhtm ）
                var bookid = values[1] as string;   //epub书id
                // The "as string" casts yield null for non-string values, so a bound value of
                // another type is logged here as an error just like an empty one.
                if (string.IsNullOrEmpty(bookpath) || string.IsNullOrEmpty(bookid))
                {
                    Log.Write(Log.LogType.Error, "EpubBookPathConvert relativePath or bookid is null");
                    return null;
                }
                else
                {
                    // The id goes first and the path second, the reverse of the binding order.
                    return ServerUriService.GetServerEpubUri(bookid, bookpath);
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
