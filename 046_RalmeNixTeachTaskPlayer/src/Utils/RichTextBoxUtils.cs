/*
 * Converts task text between XAML and HTML. XTextToText removes the localized input-prompt text,
 * turns XAML that contains a FlowDocument into HTML, and then passes the result through the image
 * service's SaveImageList. TextToXText converts HTML back to XAML. Both methods return an empty
 * string for null or empty input.
 */
using AddinService.Interface.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.TeachTaskPlayer.Service;
using MelroRex.LaunchUtils;
using System;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RalmeNix.TeachTaskPlayer.Utils
{
    public static class RichTextBoxUtils
    {
        public static string XTextToText(this string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            //删除内容中的输入提示文字
            if (!string.IsNullOrEmpty(content))
            {
                content = content.Replace(LanguageFactory.GetStringByKey("GlobalLanguage_PleaseInput"), "");
            }
            var imageService = BusinessFactory.GetInstance().GetImageService();
            string returnContent = content;
            try
            {
                if (content.Contains("FlowDocument"))
                {
                    // Conversion runs only when the text contains FlowDocument. Any other text
                    // goes to SaveImageList with only the prompt text removed.
                    returnContent = CommonUIControl.QuestionControl.XamlHtmlConvert.XamlToHtmlConverter.ConvertXamlToHtml(content);
                }
                returnContent = imageService.SaveImageList(returnContent);
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the method returns the stage it had
                // reached: either the converted HTML before SaveImageList, or the input with the
                // prompt text removed.
                Log.Write(Log.LogType.Error, e.Message, e.StackTrace, "");
            }
            return returnContent;
        }

        public static string TextToXText(this string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }
            return CommonUIControl.QuestionControl.XamlHtmlConvert.HtmlToXamlConverter.ConvertHtmlToXaml(content, true, false, false, false);
        }
    }
}
