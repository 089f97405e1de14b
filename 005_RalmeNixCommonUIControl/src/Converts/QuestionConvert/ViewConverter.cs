/*
 * Multi-value binding converter that builds a FlowDocument from bound content. values[0] supplies
 * the text and values[1] the editor flag. The text goes through
 * QuestionConvertToEdit.GetImageHttpSrc, then HtmlToXamlConverter, then XamlReader.Parse. Any
 * exception is logged and yields null. ConvertBack serialises a FlowDocument back to XAML with
 * XamlWriter.
 */
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class ViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter,
           CultureInfo culture)
        {
            try
            {
                if (values != null)
                {
                    var xaml = string.Empty;
                    // A null or unset first value leaves xaml as an empty string, which still goes
                    // through the whole conversion.
                    if (values[0] != null && (!values[0].Equals(DependencyProperty.UnsetValue)))
                    {
                        xaml = values[0].ToString();
                    }
                    var iseditor = false;
                    // The editor flag is read only when a ConverterParameter is set; values[1]
                    // must then exist and be a bool, otherwise the exception is caught below and
                    // null is returned.
                    if (parameter != null && (!values[1].Equals(DependencyProperty.UnsetValue)))
                    {
                        iseditor = (bool) values[1];
                    }
                    var html = QuestionConvertToEdit.GetImageHttpSrc(xaml);                    
                    html = HtmlToXamlConverter.ConvertHtmlToXaml(html, true, iseditor,false, false);
                    // The cast throws if the parsed root is not a FlowDocument, which also ends in
                    // the logged null result.
                    return (FlowDocument)XamlReader.Parse(html);
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.ToString(), "文档转换错误!");
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
           CultureInfo culture)
        {

            FlowDocument res = value as FlowDocument;
            var outputreslist = new List<string>();
            if (res != null)
            {
                Stream stream = new MemoryStream();
                XamlWriter.Save(res, stream);
                StreamReader sr = new StreamReader(stream);
                // XamlWriter leaves the stream positioned at its end, so it is rewound; without
                // this, ReadToEnd would return an empty string.
                stream.Position = 0;
                string savedContent = sr.ReadToEnd();
                sr.Close();
                outputreslist.Add(savedContent);
                return outputreslist.ToArray();
            }
            else
            {
                // A null or non-FlowDocument value yields an empty array rather than null.
                return outputreslist.ToArray();
            }
        }
    }
}
