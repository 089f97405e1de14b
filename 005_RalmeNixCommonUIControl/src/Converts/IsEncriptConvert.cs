/*
 * Turns a bound value into a bool. It returns true for any non-empty string other than "1", and
 * false for null, non-string, empty or "1" input.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.Converts
{
    public class IsEncriptConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return false;
            var str = value as string;
            if (null != str && !string.IsNullOrEmpty(str) && str != "1")//1是文件下载编号，不符合任何类型
            {
                //所有加密文件返回都是"",所以如果返回有值肯定是加密资源
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

    }

}
