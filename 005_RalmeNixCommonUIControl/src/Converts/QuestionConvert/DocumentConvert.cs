/*
 * Turns a bound question string into a WPF FlowDocument for display. Convert passes the value
 * through QuestionConvertToEdit.GetImageHttpSrc, which rewrites img tags to server URLs, then
 * through HtmlToXamlConverter, and finally through XamlReader. Any failure along that chain is
 * logged and the binding gets null. ConvertBack does the reverse only as far as serializing: it
 * writes the FlowDocument out as XAML and wraps that text in a one-element string array.
 */
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Documents;
using System.IO;
namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class DocumentConvert : System.Windows.Data.IValueConverter
    {
        #region ConverterMethod

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            { 
                if (value != null)
                {
                    string content = string.Empty;
                    // When the binding supplies UnsetValue, content stays empty, and
                    // GetImageHttpSrc returns "" for it.
                    if (value != System.Windows.DependencyProperty.UnsetValue)
                    {
                        content = value.ToString();
                    }
                    content = QuestionConvertToEdit.GetImageHttpSrc(content);
                    content = HtmlToXamlConverter.ConvertHtmlToXaml(content, true, false, false, false);//拆字转换
                    // If the parsed root is not a FlowDocument, the cast throws; the catch below
                    // logs it and null is returned.
                    return (FlowDocument)XamlReader.Parse(content);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Debug, ex.ToString(), "文档转换错误!", "");
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Input that is not a FlowDocument skips serialization and yields the empty
            // List<string> at the end, not an array.
            FlowDocument doc = value as FlowDocument;//如果不知道是什么类型
            List<string> list = new List<string>();
            if (doc != null)
            {
                MemoryStream ms = new MemoryStream();
                System.Windows.Markup.XamlWriter.Save(doc, ms);
                StreamReader sr = new StreamReader(ms);
                // XamlWriter.Save leaves the stream positioned at its end, so it is rewound before
                // ReadToEnd; without this the text would be empty.
                ms.Position = 0;
                string text = sr.ReadToEnd();
                sr.Close();
                list.Add(text);
                return list.ToArray();
            } 
            return list;
        }

        #endregion
    }
}
