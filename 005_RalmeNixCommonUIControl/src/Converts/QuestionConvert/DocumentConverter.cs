/*
 * Converts between a bound string and a FlowDocument in both directions. When the converter
 * parameter parses as true, Convert first treats the string as HTML and turns it into XAML;
 * otherwise the string must already be FlowDocument XAML. Blank content yields null. A failure
 * shows a message box to the user instead of being logged. ConvertBack runs
 * FlowDocumentFlag.RunSetLanguage on the document and returns its XAML text, or "" for anything
 * that is not a FlowDocument.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Documents;

using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.BusinessCommon.MsgBoxService;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class DocumentConverter : System.Windows.Data.IValueConverter
    {
        #region ConverterMethod

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    bool bl = false;
                    // bool.TryParse accepts only "true"/"false" in any case. A parameter such as
                    // "1" leaves bl false, so no HTML conversion happens.
                    if (parameter != null)
                        bool.TryParse(parameter.ToString(), out bl);
                    string content = value.ToString();
                    if (bl)
                        content = HtmlToXamlConverter.ConvertHtmlToXaml(content, true, false, false, false);
                    // The blank check runs after the optional conversion. For whitespace-only text
                    // the method falls through to return null without calling XamlReader.
                    if (!string.IsNullOrEmpty(content.Trim()))
                    {
                        return (FlowDocument)XamlReader.Parse(content);
                    }
                }
                catch (Exception)
                {
                    // Parse errors and a non-FlowDocument root both land here; the prompt has no
                    // timeout, and null is returned afterwards.
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.CommonUIControl_TranslatFailed, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.WithoutTimeout);
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            FlowDocument doc = value as FlowDocument;//如果不知道是什么类型
            if (doc != null)
            {
                // The document is replaced by what RunSetLanguage returns before saving, the same
                // preparation QuestionConvertToEdit.ConvertToString makes.
                doc = QuestionControl.EditHelper.FlowDocumentFlag.RunSetLanguage(doc);
                string result = XamlWriter.Save(doc);

                return result;
            }
            return "";
        }

        #endregion
    }
}
