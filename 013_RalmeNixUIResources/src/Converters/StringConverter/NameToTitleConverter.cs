/*
 * Multi-binding converter that builds a title of the form label(id) from a type code in the first
 * value and an id in the second. Six fixed codes map to fixed labels, and an unknown code gives an
 * empty label, so the result is just "(id)". With fewer than two values, or a null first value,
 * both steps are skipped and the result is "()".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace RalmeNix.UIResources.Converters.StringConverter
{
    #region NameToTitleConverter
    /// <summary>
    /// NameToTitleConverter
    /// </summary>
    public class NameToTitleConverter : IMultiValueConverter
    {
        /// <summary>
        /// 重写转换方法
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            string curetType = "";
            if (values.Length >= 2 && values[0] != null)
            {
                // This is a direct cast, so a first value that is not a string throws
                // InvalidCastException instead of being treated as an unknown code.
                string typeCode = (string)values[0];
                if (typeCode == "CNBJTW0100000000005")
                {
                    curetType = "文本";
                }
                else if (typeCode == "CNBJTW0100000000004")
                {
                    curetType = "图片";
                }
                else if (typeCode == "CNBJTW0100000000002")
                {
                    curetType = "影音";
                }
                else if (typeCode == "CNBJTW0100000000003")
                {
                    curetType = "动画";
                }
                else if (typeCode == "CNBJTW0100000009999")
                {
                    curetType = "其他";
                }
                else if (typeCode == "CNBJTW0100000000007")
                {
                    curetType = "超链接";
                }
            }
            // The parentheses are added whether or not a code matched, so the result is never
            // empty.
            curetType += "(";
            // The id step uses the same test as the label step. A null id adds nothing, because
            // string concatenation treats null as empty. Example: "CNBJTW0100000000005" with id
            // "A1" gives "文本(A1)".
            if (values.Length >= 2 && values[0] != null)
            {
                string id = (string)values[1];
                curetType += id;
            }
            curetType += ")";
            return curetType;
        }

        /// <summary>
        /// 转换回值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    #endregion
}
