/*
 * Normalises question objects in place between the editor's XAML form and the HTML form used for
 * saving. ConvertToStandardFormat turns title, note, options and, for typelevels 4 and 5, answers
 * from XAML into HTML, removes the QuestionFlag.INPUT marker and optionally rescales images; for
 * typelevels 6 and 7 it applies the same steps to each child question. For typelevels 4 and 5 it
 * also turns [space=...] image placeholders in the title into #BLANK# markers and then evens out
 * their spacing. ConvertToFlowDocumentFormat goes the other way. SetQuestionItemEmpty and
 * SetQuestuionRowlable derive the string flags itemEmpty and rowlable before saving.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using System;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
using System.Linq;
using System.Text.RegularExpressions;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    public class QuestionConvertUtils
    {
        /// <summary>
        /// 把XAML转成HTML标准格式
        /// </summary>
        /// <param name="qs"></param>
        public static void ConvertToStandardFormat(Questionlist qs, bool isImageSizeConvert = false)
        {
            // The image service is fetched on every call, but it is used only when
            // isImageSizeConvert is true.
            var imageService = BusinessFactory.GetInstance().GetImageService();
            qs.title = XamlToHtmlConverter.ConvertXamlToHtml(qs.title);
            qs.note = XamlToHtmlConverter.ConvertXamlToHtml(qs.note);
            // INPUT removal runs after the XAML-to-HTML step, and a null or empty result becomes
            // "" so that the later replacements and the regex work on a string.
            qs.note = string.IsNullOrEmpty(qs.note) ? "" : qs.note.Replace(QuestionFlag.INPUT, "");
            qs.title = string.IsNullOrEmpty(qs.title) ? "" : qs.title.Replace(QuestionFlag.INPUT, "");
            if (isImageSizeConvert)
            {
                qs.title = imageService.ImageSizeConvert(qs.title);
                qs.note = imageService.ImageSizeConvert(qs.note);
            }
            // For typelevel "3" the option list is left untouched; every other typelevel has its
            // options converted.
            if (qs.typelevel != "3")
            {
                if (qs.itemlist != null && qs.itemlist.Count > 0)
                {
                    foreach (var item in qs.itemlist)
                    {
                        item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                        // An option whose HTML is only "<br>" is stored as empty, so
                        // SetQuestionItemEmpty treats it as having no content.
                        item.content = item.content == "<br>" ? "" : item.content;
                        if (isImageSizeConvert)
                        {
                            item.content = imageService.ImageSizeConvert(item.content);
                        }
                    }
                }
            }
            if (qs.typelevel == "4" || qs.typelevel == "5")
            {
                if (qs.answerlist != null && qs.answerlist.Count > 0)
                {
                    foreach (var item in qs.answerlist)
                    {
                        item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                        if (item.content != null && qs.typelevel == "4")
                        {
                            // TrimStart and TrimEnd with an empty char array trim white-space.
                            // Only typelevel 4 answers are trimmed, and the trim runs before the
                            // "<br>" check, so " <br> " becomes empty here but not for typelevel
                            // 5.
                            item.content = item.content.TrimStart(new char[] { }).TrimEnd(new char[] { });
                        }
                        item.content = item.content == "<br>" ? "" : item.content;
                        if (isImageSizeConvert)
                        {
                            item.content = imageService.ImageSizeConvert(item.content);
                        }
                    }
                }
                // Order matters: the placeholder images must first become #BLANK# markers before
                // ConvertBlankTitle can normalise the spacing between them.
                qs.title = ReplaceTitleBlank(qs.title);
                qs.title = ConvertBlankTitle(qs.title);
            }
            if (qs.typelevel == "6" || qs.typelevel == "7")
            {
                if (qs.childquestionlist != null && qs.childquestionlist.Any())
                {
                    foreach (var child in qs.childquestionlist)
                    {
                        // Children are formatted with the same image-size flag as the parent;
                        // child questions have no nested children of their own.
                        ChildQuestionStandarFormat(child, isImageSizeConvert);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the parent steps for one child question, but the child itemlist and answerlist
        /// are arrays, so Length is checked instead of Count.
        /// </summary>
        private static void ChildQuestionStandarFormat(Childquestionlist child, bool isImageSizeConvert = false)
        {
            var imageService = BusinessFactory.GetInstance().GetImageService();
            child.title = XamlToHtmlConverter.ConvertXamlToHtml(child.title);
            child.note = XamlToHtmlConverter.ConvertXamlToHtml(child.note);
            child.note = string.IsNullOrEmpty(child.note) ? "" : child.note.Replace(QuestionFlag.INPUT, "");
            child.title = string.IsNullOrEmpty(child.title) ? "" : child.title.Replace(QuestionFlag.INPUT, "");
            if (isImageSizeConvert)
            {
                child.title = imageService.ImageSizeConvert(child.title);
                child.note = imageService.ImageSizeConvert(child.note);
            }
            if (child.typelevel != "3")
            {
                if (child.itemlist != null && child.itemlist.Length > 0)
                {
                    foreach (var item in child.itemlist)
                    {
                        item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                        item.content = item.content == "<br>" ? "" : item.content;
                        if (isImageSizeConvert)
                        {
                            item.content = imageService.ImageSizeConvert(item.content);
                        }
                    }
                }
            }
            if (child.typelevel == "4" || child.typelevel == "5")
            {
                if (child.answerlist != null && child.answerlist.Length > 0)
                {
                    foreach (var item in child.answerlist)
                    {
                        item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                        if (item.content != null && child.typelevel == "4")
                        {
                            item.content = item.content.TrimStart(new char[] { }).TrimEnd(new char[] { });
                        }
                        item.content = item.content == "<br>" ? "" : item.content;
                        if (isImageSizeConvert)
                        {
                            item.content = imageService.ImageSizeConvert(item.content);
                        }
                    }
                }
                child.title = ReplaceTitleBlank(child.title);
                child.title = ConvertBlankTitle(child.title);
            }
        }

        /// <summary>
        /// Splits on "#BLANK#" and rebuilds the title so that adjacent markers are separated by a
        /// space. For "a#BLANK##BLANK#b" the parts are ["a","","b"], which rebuild to "a#BLANK#",
        /// then "a#BLANK# #BLANK#", then "a#BLANK# #BLANK#b". Null or empty input gives "".
        /// </summary>
        public static string ConvertBlankTitle(string title)
        {
            if (string.IsNullOrEmpty(title))
                return "";
            var titleBlank = string.Empty;
            var strList = new[]
                              {
                                  "#BLANK#"
                              };
            var titles = title.Split(strList, StringSplitOptions.None);
            if (titles.Length != 0)
            {
                for (var i = 0; i < titles.Length; i++)
                {
                    // A non-first empty part comes from two markers in a row; it adds " #BLANK#"
                    // with a leading space, except when it is the last part, which happens for a
                    // trailing marker.
                    if (i != 0 && string.IsNullOrEmpty(titles[i]))
                    {
                        if (i < titles.Length - 1)
                            titleBlank = titleBlank + titles[i] + " #BLANK#";
                    }
                    else if (i == titles.Length - 1 && !string.IsNullOrEmpty(titles[i]))
                    {
                        // The last part is added without a marker, because Split yields one more
                        // part than there are markers.
                        titleBlank += titles[i];
                    }
                    else
                    {
                        // This branch covers the first part, even when it is empty, so "#BLANK#a"
                        // rebuilds unchanged as "#BLANK#a".
                        if (i < titles.Length - 1)
                            titleBlank = titleBlank + titles[i] + "#BLANK#";
                    }
                }
                return titleBlank;
            }
            return title;
        }

        /// <summary>
        /// Replaces each whole img tag whose code attribute is a bracketed space=... value with
        /// "#BLANK#", matching case-insensitively. A new Regex is built on each call.
        /// </summary>
        static string ReplaceTitleBlank(string content)
        {
            Regex ReplaceTitleBlankReg = new Regex(@"<img[^>]*code=""\[space=[^>]*\]""[^>]*>", RegexOptions.IgnoreCase);
            content = ReplaceTitleBlankReg.Replace(content, "#BLANK#");
            return content;
        }

        /// <summary>
        /// Reverse of ConvertToStandardFormat for display in the editor: answers are converted only
        /// for typelevel 5, not 4, and child questions are not converted here.
        /// </summary>
        public static void ConvertToFlowDocumentFormat(Questionlist qs)
        {
            qs.title = HtmlToXamlConverter.ConvertHtmlToXaml(qs.title, true, false, false, false);
            qs.note = HtmlToXamlConverter.ConvertHtmlToXaml(qs.note, true, false, false, false);
            if (qs.typelevel != "3")
            {
                if (qs.itemlist != null && qs.itemlist.Count > 0)
                {
                    foreach (var item in qs.itemlist)
                    {
                        item.content = HtmlToXamlConverter.ConvertHtmlToXaml(item.content, true, false, false, false);
                    }
                }
            }
            if (qs.typelevel == "5")
            {
                if (qs.answerlist != null && qs.answerlist.Count > 0)
                {
                    foreach (var item in qs.answerlist)
                    {
                        item.content = HtmlToXamlConverter.ConvertHtmlToXaml(item.content, true, false, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// 编辑修改时设置itemEmpty的值
        /// itemEmpty的值为0时，选项内容不为空；itemEmpty的值为1时，选项内容为空
        /// </summary>
        /// <param name="SaveQs"></param>
        public static void SetQuestionItemEmpty(Questionlist SaveQs)
        {
            // itemEmpty is "1" unless at least one option has non-empty content. For example,
            // options "" and "A" give "0". For typelevels 1 and 2, itemlist must be non-null.
            if (SaveQs.typelevel == "1" || SaveQs.typelevel == "2")
            {
                SaveQs.itemEmpty = "1";
                foreach (var item in SaveQs.itemlist)
                {
                    if (!string.IsNullOrEmpty(item.content))
                    {
                        SaveQs.itemEmpty = "0";
                    }
                }
            }
            else if (SaveQs.typelevel == "6" || SaveQs.typelevel == "7")
            {
                // The parent's itemEmpty is set only when there are no children; if children
                // exist, the parent value is left as it was and each child of typelevel 1 or 2
                // gets its own flag.
                if (SaveQs.childquestionlist == null || !SaveQs.childquestionlist.Any())
                {
                    SaveQs.itemEmpty = "0";
                }
                if (SaveQs.childquestionlist != null)
                {
                    foreach (var item in SaveQs.childquestionlist)
                    {
                        if (item.typelevel == "1" || item.typelevel == "2")
                        {
                            item.itemEmpty = "1";
                            foreach (var childitem in item.itemlist)
                            {
                                if (!string.IsNullOrEmpty(childitem.content))
                                {
                                    item.itemEmpty = "0";
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// rowlable defaults to "1", and the first true flag wins in the order Abcd "1", Numeral
        /// "2", RomanNumeral "3". For example, if Numeral and RomanNumeral are both true, the
        /// result is "2".
        /// </summary>
        public static void SetQuestuionRowlable(Questionlist SaveQs)
        {
            if (SaveQs.typelevel == "1" || SaveQs.typelevel == "2")
            {
                SaveQs.rowlable = "1";
                if (SaveQs.rowlableAbcd)
                {
                    SaveQs.rowlable = "1";
                }
                else if (SaveQs.rowlableNumeral)
                {
                    SaveQs.rowlable = "2";
                }
                else if (SaveQs.rowlableRomanNumeral)
                {
                    SaveQs.rowlable = "3";
                }
            }
            else if (SaveQs.typelevel == "6" || SaveQs.typelevel == "7")
            {
                if (SaveQs.childquestionlist == null || !SaveQs.childquestionlist.Any())
                {
                    return;
                }
                // Every child is reset to "1", including children that are not of typelevel 1 or
                // 2; the parent's own rowlable is not touched for typelevels 6 and 7.
                foreach (var cq in SaveQs.childquestionlist)
                {
                    cq.rowlable = "1";
                    if (cq.typelevel == "1" || cq.typelevel == "2")
                    {
                        if (cq.rowlableAbcd)
                        {
                            cq.rowlable = "1";
                        }
                        else if (cq.rowlableNumeral)
                        {
                            cq.rowlable = "2";
                        }
                        else if (cq.rowlableRomanNumeral)
                        {
                            cq.rowlable = "3";
                        }
                    }
                }
            }
        }
    }
}
