/*
 * Checks a question before it is published and collects every problem as a localized message
 * instead of stopping at the first one. QuestionDetailValidation is the entry point: it checks the
 * share range, stage and subject, then passes the question to ValidateBase. For compound questions
 * and answer groups, it also converts each child to a standalone Question with
 * ConvertQuestionAddDetailToQuestion and validates each child with a numbered prefix. ValidateBase
 * measures content with ComputeContentLength and AnalysisTable and checks table cells with
 * ValidateTd. An empty returned list means no check failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Text.RegularExpressions;
using System.Globalization;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using HtmlService = RalmeNix.BusinessCommon.HtmlService;

namespace RalmeNix.Paper.Service
{
    /// <summary>
    /// Stateless static helpers; the only side effect is ValidateBase writing cycleNum back onto
    /// the question it checks.
    /// </summary>
    public class PublishPaperValidation
    {
        #region 校验公开大题
        /// <summary>
        /// 校验公开大题
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public static List<string> QuestionDetailValidation(Question qs)
        {
            // Messages are appended in check order, so the caller sees the parent's own problems
            // first and then the problems of each child in child order.
            List<string> alertMessage = new List<string>();
            if (string.IsNullOrEmpty(qs.sharerange))
            {
                alertMessage.Add(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_QuestionShare);// "题库共享范围不能为空,请重新选择！");
            }
            #region paragraphid 学段ID
            if (string.IsNullOrEmpty(qs.paragraphid))
            {
                alertMessage.Add(Language.LanguageFactory.LanguageKeys.Paper_PleaseAddStage);
            }
            #endregion
            #region subjectid 学科ID
            if (string.IsNullOrEmpty(qs.subjectid))
            {
                alertMessage.Add(Language.LanguageFactory.LanguageKeys.Paper_PleaseAddSubject);
            }
            #endregion
            // Compound questions and answer groups are validated in two layers: the parent's
            // shared fields first, then each child as its own question.
            if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.复合题) || qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.答题题组)) // "复合题或答题题组"
            {
                // validateItem is false here, so the parent's own options and answers are not
                // checked; for these types they belong to the children.
                foreach (string s in ValidateBase(qs, false, false, -1))
                {
                    alertMessage.Add(s);
                }

                // This only adds a message; the conversion below returns an empty list in the same
                // case, so no child checks run.
                if (qs.childquestionlist == null || qs.childquestionlist.Count < 1)
                {
                    alertMessage.Add(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SubQuestionNull);// "子小题不能为空，请添加");
                }

                List<Question> questions = ConvertQuestionAddDetailToQuestion(qs);
                if (questions.Count > 0)
                {
                    // Child numbers start at 1 and go into the message prefix, so the second
                    // child's messages begin with the prefix built from index 2.
                    int index = 1;
                    foreach (Question q in questions)
                    {
                        foreach (string s in ValidateBase(q, true, true, index))
                        {
                            alertMessage.Add(s);
                        }
                        index = index + 1;
                    }
                }
            }
            else
            {
                // Ordinary questions are checked in full, including options and answers, without a
                // child prefix.
                foreach (string s in ValidateBase(qs, true, false, -1))
                {
                    alertMessage.Add(s);
                }                
            }
            return alertMessage;
        }

        /// <summary>
        /// Runs every field check for one question and returns its messages; validateItem turns on
        /// the option and answer checks, and isChild with childIndex adds the numbered prefix. One
        /// early return exists, in the 文本题 answer branch.
        /// </summary>
        public static List<string> ValidateBase(Question qs, bool validateItem, bool isChild, int childIndex)
        {            
            List<string> alertMessage = new List<string>();

            // Empty for parent questions, so every "strPre +" below leaves parent messages
            // unchanged.
            string strPre=string.Empty;
            if (isChild)
            {
                strPre = string.Format("{0}{1}{2}", GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Di, childIndex, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SubQestion);
            }

            // Accepts one or two digits with up to two decimals, or exactly 100 or 0: "5", "99.99"
            // and "100" pass, while "100.5", "12.345" and "101" fail.
            string subScore = @"^(\d{1,2}(\.\d{1,2})?|100|0)$";
            #region typelevellabelid 题型慧语ID
            if (string.IsNullOrEmpty(qs.typelevellabelid))
            {
                if (isChild)
                {
                    // The missing-type message uses its own format string with a {0} slot, so the
                    // prefix is trimmed at its last colon before being inserted instead of being
                    // put in front.
                    string strPre1 = strPre;
                    if (strPre1.LastIndexOf(":", StringComparison.Ordinal) != 0)
                    {
                        strPre1 = strPre1.Remove(strPre1.LastIndexOf(":", StringComparison.Ordinal));
                    }
                    string s = string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_No1QuestionType"), strPre1);
                    alertMessage.Add(s);
                }
                else
                {
                    alertMessage.Add(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_PleaseSelectQuestionType);
                }
            }
            #endregion

            //附件解析数量限制            
            int attachLimitNormalRes = BusinessFactory.GetInstance().GetGlobalConfigService().AttachLimitNormalRes;
            // Attachment and analysis-file limits share one value from the global config; 复合题
            // parents are exempt from the attachment limit but not from the analysis-file limit.
            if (qs.typelevel != EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.复合题) && qs.filelist != null && qs.filelist.Count > attachLimitNormalRes)
            {
                string s = string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Question1AnnexOnlyChoose"), attachLimitNormalRes);
                alertMessage.Add(strPre + s);
            }
            if (qs.noteFileList != null && qs.noteFileList.Count > attachLimitNormalRes)
            {
                string s = string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_AnnexResolutionSelect"), attachLimitNormalRes);
                alertMessage.Add(strPre + s);
            }

            #region 判断是否设置了播放循环次数
            // Only applies when a 复合题 has cycle playback turned on; it needs at least one
            // attachment and a repeat count from 1 to 100.
            if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.复合题) && qs.CycleNumSetting)
            {
                if (qs.filelist == null || qs.filelist.Count <= 0)
                {
                    alertMessage.Add(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_AddVideoFirst"));
                }
                int number;
                // When parsing fails, number stays 0, so the range check below also adds its
                // 1-to-100 message.
                if (!int.TryParse(qs.tempCycleNum.ToString(CultureInfo.InvariantCulture), out number))
                {
                    alertMessage.Add(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_InputAgain"));
                }
                if (number <= 0 || number > 100)
                {
                    alertMessage.Add(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Play1To100"));
                }
                else
                {
                    // Validation writes back here: a count in range is copied from tempCycleNum
                    // into cycleNum on the question passed in.
                    qs.cycleNum = number;
                }
            }
            #endregion

            #region title 试题题干
            // A title is required for every parent, but only for child questions of the blank or
            // 文本题 types; other children may have an empty title.
            if (!isChild || qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.BlankQuestion) || qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.文本题))
            {
                // A title that equals the INPUT placeholder flag counts as empty.
                if (StringUtils.IsEmpty(qs.title) || qs.title == HtmlService.QuestionFlag.INPUT)
                {
                    alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Note3);// "没有输入题干或者是解析长度超过最大容量");
                }
            }
            #endregion
            #region 题干长度不能超过10000
            // The length limit applies to every question, child or parent; ComputeContentLength
            // counts each image as one character and adds table cells by their text.
            if (ComputeContentLength(qs.title) > 10000)
            {
                alertMessage.Add(string.Format(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_LengthOverRange, 10000));
            }
            #endregion
            #region 校验td
            // Fails when any table cell in the title holds more than 200 characters after tags are
            // removed.
            if (!ValidateTd(qs.title))
            {
                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UnitLengthOverRange);// "表格单元格内容不能大于200个字符");
            }
            #endregion
            #region note 试题解析
            // The analysis text has the same 10000 limit as the title, measured the same way.
            if (ComputeContentLength(qs.note) > 10000)
            {
                alertMessage.Add(string.Format(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseLengthOverRange, 10000));
            }
            #endregion

            #region 校验主观题
            // Subjective questions get a tighter 1000 limit on the trimmed title, on top of the
            // 10000 limit above.
            if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.Subjective))
            {
                // A null title counts as an empty string in this block. The general title check above
                // only adds a message; it does not stop the run.
                if (ComputeContentLength((qs.title ?? string.Empty).TrimStart().TrimEnd()) > 1000)
                {
                    alertMessage.Add(string.Format(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_LengthOverRange, 1000));
                }
                // For the three listed subject ids, the title must be plain text in a limited
                // character set; any other subject instead needs an attachment.
                if (qs.subjectid == "100000000003" || qs.subjectid == "110000000003" || qs.subjectid == "120000000003")
                {
                    // Fails when the title contains any img, font, i or u tag.
                    if (!ValidateFontOrUnderline(qs.title ?? string.Empty, strPre, false))
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ImagesFont);
                    }
                    if (StringUtils.IsChineseLetter(qs.title))
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_pleaseChinese);
                    }
                    string str = qs.title ?? string.Empty;
                    // Entities are converted first, then brackets, backslashes, hyphens and spaces
                    // are removed, so "Hello, world!" becomes "Hello,world!" and passes the
                    // pattern below.
                    str = StringUtils.SpecialSignConvert.CharsToSign(str).Replace("[","").Replace("]", "").Replace("\\", "").Replace("-","").Replace(" ","");
                    // What remains may hold only ASCII letters, digits and the listed punctuation;
                    // any other character, such as a leftover tag's slash or a non-Latin letter,
                    // adds the message.
                    Regex regex = new Regex("^[a-zA-Z0-9,(){}<>\\.\\:'?!\"]*$", RegexOptions.Compiled);
                    if (!regex.IsMatch(str))
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_pleaseSpecial);
                    }
                }
                else
                {
                    // For other subjects, a subjective question must carry at least one
                    // attachment.
                    if (qs.filelist == null||qs.filelist.Count<=0)
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.GetStringByKey("Paper_AlertMsg105"));
                    }
                }
            }            
            #endregion

            #region 解析td
            // Analysis table cells get the same 200-character cell limit as the title.
            if (!ValidateTd(qs.note))
            {
                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseUnitLengthOverRange);
            }
            #endregion

            // The score is printed with the local decimal separator and then normalized to "." so
            // the pattern works under any culture.
            if (!Regex.IsMatch(qs.defaultscore.ToString().Replace(StringUtils.GetLocalSdecimal(), "."), subScore))
            {
                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Note4);// "父试题统一赋分只能是0至100分之间,并且小数点后只能保留两位哟！");
            }
            #region itemList 试题选项列表
            if (validateItem)
            {
                // Sort questions need at least one option, and every option must be non-empty, at
                // most 1000 long and within the cell limit.
                if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.排序题)) // "排序题"
                {
                    if (qs.itemlist == null || qs.itemlist.Length < 1)
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_InsertQuestion);
                    }
                    else
                    {
                        foreach (Itemlist list in qs.itemlist)
                        {
                            // The INPUT placeholder counts as an empty option, as it does for the
                            // title.
                            if (StringUtils.IsEmpty(list.content) || list.content == HtmlService.QuestionFlag.INPUT)
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ContentNull);// "没有输入试题选项或者是题干长度超过最大容量");
                            }
                            if (ComputeContentLength(list.content) > 1000)
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OptionLengthOverRange);// "试题选项内容过大，应小于1000宽字符");
                            }
                            if (!ValidateTd(list.content))
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OptionUnitLengthOverRange);// "选项表格单元格内容不能大于200个字母");
                            }
                        }
                    }
                }
                // Single- and multiple-choice questions need at least one option, but an option
                // here is not checked for emptiness, only for length and cell size.
                if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.SingQuestion) || qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.MultipleQuestion)) // "单选题 || 多选题"
                {
                    if (qs.itemlist == null || qs.itemlist.Length < 1)
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_PleaseAddOptions);
                    }
                    else
                    {
                        foreach (Itemlist list in qs.itemlist)
                        {
                            if (ComputeContentLength(list.content) > 1000)
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OptionLengthOverRange);// "试题选项内容过大，应小于1000宽字符";
                            }
                            if (!ValidateTd(list.content))
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OptionContentTooLong);// "选项表格单元格内容不能大于200个字母";
                            }
                        }
                    }
                }
                #endregion

                #region answerlist 答案
                // Every type except 文本题 and subjective questions must have at least one non-empty
                // answer.
                if ((qs.typelevel != EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.文本题)&& qs.typelevel != EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.Subjective)  ))
                {
                    if (qs.answerlist == null || qs.answerlist.Length < 1)
                    {
                        alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_NeedAnswer);// "应至少包含一个答案");
                    }
                    // When the list is null, only the message above is added and the per-answer
                    // checks are skipped.
                    if (qs.answerlist != null)
                        foreach (Answerlist list in qs.answerlist)
                        {
                            if (StringUtils.IsEmpty(list.content) || list.content == HtmlService.QuestionFlag.INPUT)
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerNull);// "答案没有输入");
                            }
                            // With automatic marking on, a blank answer must be a single line, so
                            // any "<br>" in it is rejected.
                            if (qs.isautomark == "1" && qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.BlankQuestion)) // "自动批阅且填空题"
                            {
                                if (list.content != null && list.content.IndexOf("<br>", StringComparison.Ordinal) != -1)
                                {
                                    alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Note5);// "答案不能有换行，请重新输入");
                                }
                            }
                            // Blank answers are limited to 500 counted characters; answers of
                            // every other type in this branch are limited to 5000.
                            if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.BlankQuestion)) // "填空题"
                            {
                                if (ComputeContentLength(list.content) > 500)
                                {
                                    alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerLengthOverRange);// "答案内容过大，不能大于500宽字符");
                                }
                            }
                            else
                            {
                                if (ComputeContentLength(list.content) > 5000)
                                {
                                    alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerLengthOverRange);// "答案内容过大，不能大于5000宽字符");
                                }
                            }
                            if (!ValidateTd(list.content))
                            {
                                alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerUnitLengthOverRange);// "答案表格单元格内容不能大于200个字符");
                            }
                        }
                }
                else if (qs.typelevel == EnumUtils.EnumToString(AddinService.Enum.Question.QuestionTypeLevelEnum.文本题)) // "文本题"
                {
                    // For 文本题 answers are optional: a missing list returns at once with the
                    // messages gathered so far.
                    if (qs.answerlist == null || qs.answerlist.Length < 1)
                    {
                        return alertMessage;
                    }
                    foreach (Answerlist list in qs.answerlist)
                    {
                        if (StringUtils.IsEmpty(list.content) || list.content == HtmlService.QuestionFlag.INPUT)
                        {
                            // The first empty answer ends validation, so answers after it are not
                            // checked.
                            return alertMessage;
                        }
                        // Text answers that are present are limited to 10000 counted characters.
                        if (ComputeContentLength(list.content) > 10000)
                        {
                            alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerLengthOverRange);
                        }
                        if (!ValidateTd(list.content))
                        {
                            alertMessage.Add(strPre + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerUnitLengthOverRange);// "答案表格单元格内容不能大于200个字符");
                        }
                    }
                }
            }
            #endregion
            // Reached by every path except the two early returns in the 文本题 branch.
            return alertMessage;
        }

        public static bool ValidateFontOrUnderline(string item, string msgPrefix, bool isErrorMessageShow=true)
        {
            // Returns false at the first kind of markup found, checking images, then font, then
            // italic, then underline.
            Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            MatchCollection mc = reg.Matches(item);
            if (mc.Count > 0)
            {
                return false;
            }
            // The font pattern matches an opening font tag with any attributes, up to the nearest
            // closing tag.
            Regex reg1 = new Regex("<font[\\s\\S]*?>([\\s\\S]*?)</font>", RegexOptions.IgnoreCase);
            MatchCollection mc1 = reg1.Matches(item);
            if (mc1.Count > 0)
            {
                return false;
            }
            Regex reg2 = new Regex("<i>([\\s\\S]*?)</i>", RegexOptions.IgnoreCase);
            MatchCollection mc2 = reg2.Matches(item);
            if (mc2.Count > 0)
            {
                return false;
            }
            Regex reg3 = new Regex("<u>([\\s\\S]*?)</u>", RegexOptions.IgnoreCase);
            MatchCollection mc3 = reg3.Matches(item);
            if (mc3.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true for null or empty content and for content without a lowercase
        /// "&lt;table&gt;"; otherwise it returns false as soon as one cell is over 200 characters.
        /// </summary>
        public static bool ValidateTd(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return true;
            }
            // This test is ordinal and case-sensitive, while the cell pattern below ignores case,
            // so "<TABLE>" content skips the cell check.
            if (content.IndexOf("<table>", StringComparison.Ordinal) < 0)
            {
                return true;
            }
            // Each match includes its own td tags; they are stripped together with all other tags
            // below.
            MatchCollection tableTd = Regex.Matches(content, "<td>([\\s\\S]*?)</td>", RegexOptions.IgnoreCase);
            if (tableTd.Count < 1)
            {
                return true;
            }
            foreach (var s1 in tableTd)
            {
                string s = s1.ToString();
                // Tags and #BLANK# markers are removed from each cell, and entities are converted,
                // before the cell is measured. So "<td><b>a&amp;b</b></td>" counts as 3 characters
                // if CharsToSign turns &amp; into &.
                if (Regex.Replace(s, "<.*?>", "").Replace("#BLANK#", "").CharsToSign().Length > 200)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 计算题干的长度
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static int ComputeContentLength(string content)
        {
            // The count is the table total from AnalysisTable plus the text left after markup is
            // removed, plus one for each image outside tables. For example, "ab<br><img src=x>c"
            // gives "abc", length 3, plus 1 image, for a total of 4.
            int result = 0;
            if (content == null)
            {
                return result;
            }
            // Tables are counted cell by cell first and then removed, so their markup never adds
            // to the plain-text length.
            Regex regStart = new Regex("<Table>([\\s\\S]*?)</Table>", RegexOptions.IgnoreCase);
            MatchCollection result1 = regStart.Matches(content);
            foreach (var match in result1)
            {
                result = result + (AnalysisTable(match.ToString()));
            }
            content = Regex.Replace(content, "<Table>([\\s\\S]*?)</Table>", "", RegexOptions.IgnoreCase);


            // Images are counted before they are removed; each adds exactly one to the result.
            Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            MatchCollection mc = reg.Matches(content);
            content = Regex.Replace(content, "<img[^>]+>", "", RegexOptions.IgnoreCase);

            // Font, italic and underline tags are unwrapped and their inner text is kept; any
            // other tag, such as "<b>", stays and its characters are counted.
            content = Regex.Replace(content, "<font[\\s\\S]*?>([\\s\\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, "<i>([\\s\\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
            content = Regex.Replace(content, "<u>([\\s\\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
            content = content.Replace("<br>", "");
            content = content.Replace("#BLANK#", "");
            // Entities are converted after all removals, so an entity counts as the length of the
            // converted text.
            content = content.CharsToSign();
            result = result + content.Length + mc.Count;
            return result;
        }

        /// <summary>
        /// Counts a table's size as the sum, over its td cells, of text length plus one per image;
        /// a table with no td cells counts as 1.
        /// </summary>
        public static int AnalysisTable(string tableContent)
        {
            int result = 0;

            MatchCollection tableTd = Regex.Matches(tableContent, "<td>([\\s\\S]*?)</td>", RegexOptions.IgnoreCase);
            if (tableTd.Count < 1)
            {
                // An empty table still counts as one character, so it is never free.
                result = 1;
                return result;
            }
            foreach (var item in tableTd)
            {
                // Text outside td cells, for example in th or tr tags, is not counted at all.
                string t = item.ToString();
                Regex reg = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
                MatchCollection mc = reg.Matches(t);
                // Unlike ComputeContentLength, this method neither removes #BLANK# markers nor
                // converts entities, so both count at their raw length inside cells.
                t = Regex.Replace(t, "<img[^>]+>", "", RegexOptions.IgnoreCase);
                t = Regex.Replace(t, "<td>([\\s\\S]*?)</td>", "$1", RegexOptions.IgnoreCase);
                t = Regex.Replace(t, "<font[\\s\\S]*?>([\\s\\S]*?)</font>", "$1", RegexOptions.IgnoreCase);
                t = Regex.Replace(t, "<i>([\\s\\S]*?)</i>", "$1", RegexOptions.IgnoreCase);
                t = Regex.Replace(t, "<u>([\\s\\S]*?)</u>", "$1", RegexOptions.IgnoreCase);
                t = t.Replace("<br>", "");
                // For example, cells "ab" and one holding only an image give 2 + 1 = 3.
                result = result + (mc.Count + t.Length);
            }
            return result;
        }


        /// <summary>
        /// Builds a standalone Question from each child so ValidateBase can check children with the
        /// same rules as top-level questions. It returns an empty list when there are no children.
        /// </summary>
        public static List<Question> ConvertQuestionAddDetailToQuestion(Question qs)
        {
            List<Question> result = new List<Question>();
            if (qs.childquestionlist!=null&&qs.childquestionlist.Count>0)
            {
                foreach (var childItem in qs.childquestionlist)
                {
                    // Only the fields set below are carried over; others, such as subjectid and
                    // sharerange, keep whatever a new Question holds.
                    Question q = new Question();
                    q.title = childItem.title;
                    q.typelevel = childItem.typelevel;
                    q.typelevellabelname = childItem.typelevelname;
                    q.numprow = childItem.numprow;
                    q.note = childItem.note;
                    q.defaultscore = childItem.defaultscore;
                    q.typelevellabelid = childItem.typelevellabelid;
                    q.typelevellabelname = childItem.typelevellabelname;
                    q.isautomark = childItem.isAutoMark;
                    q.itemEmpty = childItem.itemEmpty;
                    q.rowlable = childItem.rowlable;
                    #region itemList 试题选项列表
                    // Each option is rebuilt as a new Itemlist with only sequence number, content
                    // and column number, and options keep their order.
                    if (childItem.itemlist != null && childItem.itemlist.Length > 0)
                    {
                        ObservableCollection<Itemlist> itemlistList = new ObservableCollection<Itemlist>();
                        foreach (Itemlist itemlist in childItem.itemlist)
                        {
                            Itemlist newItem = new Itemlist();
                            newItem.sequenceno = itemlist.sequenceno;
                            newItem.content = itemlist.content;
                            newItem.colNo = itemlist.colNo;
                            itemlistList.Add(newItem);
                        }
                        // The child's option list stays null when the source has none, which
                        // ValidateBase reports as missing options for sort and choice types.
                        q.itemlist = itemlistList.ToArray();
                    }
                    #endregion
                    #region answerlist 答案
                    // Answers keep sequence number, score and content; an empty source leaves
                    // answerlist null, which counts as having no answers.
                    if (childItem.answerlist != null && childItem.answerlist.Length > 0)
                    {
                        List<Answerlist> answerList = new List<Answerlist>();
                        foreach (var itemlist in childItem.answerlist)
                        {
                            Answerlist newItem = new Answerlist();
                            newItem.sequenceno = itemlist.sequenceno;
                            newItem.score = itemlist.score;
                            newItem.content = itemlist.content;
                            answerList.Add(newItem);
                        }
                        q.answerlist = answerList.ToArray();
                    }
                    #endregion
                    #region noteFileList 解析图文件
                    // Analysis files are copied field by field so the child's analysis-file limit
                    // can be checked.
                    if (childItem.noteFileList != null && childItem.noteFileList.Count > 0)
                    {
                        ObservableCollection<NoteFileList> NoteFileList = new ObservableCollection<NoteFileList>();
                        foreach (var itemlist in childItem.noteFileList)
                        {
                            NoteFileList newItem = new NoteFileList();
                            newItem.filename = itemlist.filename;
                            newItem.localpath = itemlist.localpath;
                            newItem.size = itemlist.size;
                            newItem.type = itemlist.type;
                            NoteFileList.Add(newItem);
                        }
                        q.noteFileList = NoteFileList.ToList();
                    }
                    #endregion

                    #region fileList 附件
                    // Attachments are copied the same way; for child questions, ValidateBase
                    // checks them against the attachment limit and, for subjective children, uses
                    // them as the required attachment.
                    if (childItem.fileList != null && childItem.fileList.Count > 0)
                    {
                        ObservableCollection<Filelist> fileLists = new ObservableCollection<Filelist>();
                        foreach (var itemlist in childItem.fileList)
                        {
                            Filelist newItem = new Filelist();
                            newItem.filename = itemlist.filename;
                            newItem.localpath = itemlist.localpath;
                            newItem.size = itemlist.size;
                            newItem.type = itemlist.type;
                            fileLists.Add(newItem);
                        }
                        q.filelist = fileLists.ToList();
                    }
                    #endregion
                    // Children are added in source order, which sets the index used in their
                    // message prefixes.
                    result.Add(q);
                }
            }
            return result;
        }

        #endregion
    }
}
