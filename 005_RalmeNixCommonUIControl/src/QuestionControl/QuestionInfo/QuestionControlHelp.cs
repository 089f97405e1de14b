/*
 * Prepares question data for display: it turns the "#BLANK#" markers in a question title into
 * underlined XAML spans, adds a top margin to image tags, and formats the reference answers as
 * text. The spans can be left empty or filled with the student's answers, judge icons and
 * per-blank scores. Answers are grouped by sequenceno; each distinct value is one blank, numbered
 * in order of first appearance, and each blank takes the leftmost remaining marker. GetBlankScore
 * splits the question's default score over those same groups, and the answer-mode title conversion
 * reads both MyAnswer and that score list by blank number. Both title conversions rewrite
 * question.TitleContent in place; the answer-mode one ends by calling SetImageMargin, while
 * QuestionAnswerConvert only returns a string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
    /// <summary>
    /// Has only static methods and no fields, so each call works solely on the question object
    /// passed in.
    /// </summary>
    public class QuestionControlHelp
    {
        /// <summary>
        /// Uses an ordinal comparison against three fixed subject ids; null or any other id gives
        /// false.
        /// </summary>
        public static bool IsEnglishSubject(string subjectId)
        {
            return string.Equals(subjectId, "100000000003") || string.Equals(subjectId, "110000000003") || string.Equals(subjectId, "120000000003");
        }


        /// <summary>
        /// Layout-only variant: each blank gets an empty underline span and no answer text is
        /// written into the title. Markers are replaced left to right, one per distinct sequenceno,
        /// so markers beyond that count stay in the title; with no answers every marker is
        /// replaced.
        /// </summary>
        public static void BlankQuestionTitleConvert(GetQuestionDetailResp.Question question)
        {
            string result = "";

            if (question.answerlist != null && question.answerlist.Length != 0)
            {
                // Holds the sequenceno values already handled, as a comma-delimited list. The
                // leading ",," means a real hit such as ",5," in ",,3,5," is found at index 3,
                // never at 0, so the "> 0" test recognises it.
                string splitstr = ",,";
                int count = 0;
               
                for (int i = 0; i < question.answerlist.Length; i++)
                {

                    if (splitstr.IndexOf("," + question.answerlist[i].sequenceno + ",", StringComparison.Ordinal) > 0)
                        continue;

                    // count is the 1-based blank number and rises once per distinct sequenceno.
                    count++;
                    int indx = question.TitleContent.IndexOf("#BLANK#", StringComparison.Ordinal);
                    // Once the title has no markers left, the remaining answers are skipped
                    // without being recorded.
                    if (indx < 0) continue;
                    string blankAnswer = question.answerlist[i].content;

                    // Later answers sharing this sequenceno belong to the same blank. They are
                    // joined with #BLANKSPLIT# and recorded in splitstr so that the outer loop
                    // skips them.
                    for (int j = i + 1; j < question.answerlist.Length; j++)
                    {
                        if (question.answerlist[i].sequenceno != question.answerlist[j].sequenceno)
                            continue;

                        blankAnswer = blankAnswer + "#BLANKSPLIT#" + question.answerlist[j].content;
                        splitstr = splitstr + question.answerlist[j].sequenceno + ",";
                    }
                    splitstr = splitstr + question.answerlist[i].sequenceno + ",";
                    
                    blankAnswer = QuestionConvertToEdit.GetImageHttpSrc(blankAnswer);
                    // When "</u>" is absent or sits at position 0, any stray underline tags are
                    // removed from the answer text.
                    if (blankAnswer.IndexOf("</u>", StringComparison.Ordinal) < 1)
                    {
                        blankAnswer = blankAnswer.Replace("<u>", "").Replace("</u>", "");
                    }
                    if (question.answerlist.Length <= 2)
                    {
                        if ((question.answerlist.Length == 2)
                            && (question.answerlist[0].sequenceno != question.answerlist[1].sequenceno))
                        {
                            // 两个小空，一个大空 排版处理
                            result = result + "(" + count + ") " + blankAnswer + "<br/>";
                        }
                        else
                        {
                             result = result + blankAnswer + "<br/>"; 
                        }
                       
                    }
                    else
                    {
                         result = result + "(" + count + ") " + blankAnswer + "<br/>"; 
                    }
                   
                    blankAnswer = HtmlToXamlConverter.ConvertHtmlToXaml(blankAnswer, false);
                    blankAnswer = blankAnswer.Replace("<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>", "").Replace("</Paragraph></Section>", "");

                    // Only the first remaining marker is replaced, so the next group takes the
                    // next marker.
                    question.TitleContent = question.TitleContent.Substring(0, indx) + "<Span Foreground=\"#1563a6\" BaselineAlignment=\"Baseline\">__________ </Span>" + question.TitleContent.Substring(indx + "#BLANK#".Length);
                }
            }
            else
            {
                // With no answers, the loop keeps replacing the first marker until IndexOf reports
                // that none are left.
                while (true)
                {
                    int indx = question.TitleContent.IndexOf("#BLANK#", StringComparison.Ordinal);
                    if (indx < 0) break;
                    question.TitleContent = question.TitleContent.Substring(0, indx) + "<Span Foreground=\"#1563a6\" BaselineAlignment=\"Baseline\">__________ </Span>" + question.TitleContent.Substring(indx + "#BLANK#".Length);
                }
            }

            if (question.TitleContent.Contains("#BLANKSPLIT#"))
            {
                question.TitleContent = question.TitleContent.Replace("#BLANKSPLIT#", "   ");
            }
        }


        /// <summary>
        /// Answer-mode variant, which leaves the question unchanged when isAnswerSelect is false.
        /// Each blank's marker becomes an underlined span holding the student's answer from
        /// MyAnswer. For typelevel "4" the span also gets a judge icon and "scored / available"
        /// text; isHideMasktScoreCtrl removes only the score text.
        /// </summary>
        public static void BlankQuestionTitleConvert(GetQuestionDetailResp.Question question, bool isAnswerSelect, bool isHideMasktScoreCtrl = false)
        {
            string result = "";

            
            if (isAnswerSelect)
            { 
                if (question.answerlist != null && question.answerlist.Length != 0)
                {
                string splitstr = ",,";
                int count = 0;

                //计算小空和大空的错位值 加入到count中
                int numCount = 0;
                // numCount counts the extra answers beyond the first in each group. Example:
                // sequenceno values 1, 1, 2 form groups of sizes 2 and 1, giving numCount 1.
                IGrouping<string, GetQuestionDetailResp.Answerlist>[] groups = question.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                if (groups.Any())
                {
                    foreach (var item in groups)
                    {
                        List<GetQuestionDetailResp.Answerlist> answerlists = question.answerlist.Where(o => o.sequenceno == item.Key).ToList();
                        if(answerlists.Any())
                            numCount += answerlists.Count - 1;
                    }
                }

                // Available scores per blank, in group order, so scoreList[count - 1] belongs to
                // the blank being built.
                List<string> scoreList = GetBlankScore(question);
                for (int i = 0; i < question.answerlist.Length; i++)
                {

                    // There is no inner merge loop here. A repeated sequenceno is skipped because
                    // splitstr already holds it after its first answer.
                    if (splitstr.IndexOf("," + question.answerlist[i].sequenceno + ",", StringComparison.Ordinal) > 0)
                        continue;

                    count++;

                    int indx = question.TitleContent.IndexOf("#BLANK#", StringComparison.Ordinal);
                    if (indx < 0)
                        continue;

                    string blankAnswer = "";
                        string tmpScoreStr = "";
                    // MyAnswer is read by blank number, not by answerlist position. Example with
                    // sequenceno 1, 1, 2 and two MyAnswer entries: i=0, count=1 passes (2+1-1 >=
                    // 0, 2 > 0) and takes MyAnswer[0]; i=1 is skipped as a repeat; i=2, count=2
                    // passes (2 >= 2, 2 > 1) and takes MyAnswer[1]. A blank with no matching entry
                    // stays empty.
                    if (question.MyAnswer != null&&(question.MyAnswer.Count + numCount - 1  >= i && question.MyAnswer.Count > count - 1))
                    {
                        blankAnswer = question.MyAnswer[count - 1].content;
                        string answerResult =  question.MyAnswer[count - 1].result;
                            // The icon defaults to the mistake image and switches to the right
                            // image only when result is "2". An empty result shows no icon and no
                            // score.
                            if (question.typelevel == "4" && !string.IsNullOrEmpty(answerResult))
                            {
                                // 显示正确或错误的图标
                                string iconPath = SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/QuestionImage/Buttons/mistake.png";
                                if (!string.IsNullOrEmpty(question.MyAnswer[count - 1].result) &&
                                    question.MyAnswer[count - 1].result == "2")
                                {
                                    iconPath = SystemConstValue.CURRENT_PATH_RIGHT +
                                             "Themes/Images/QuestionImage/Buttons/right.png";
                                }

                                blankAnswer = blankAnswer + "  <img src=\"" + iconPath +
                                            "\" type=\"Judge\"  code=\"\"  /> ";

                                if (scoreList != null && scoreList.Count > 0)
                                {
                                    // Shows the student's score against this blank's share from
                                    // GetBlankScore.
                                    tmpScoreStr = string.Format(" ({0}分 / {1}分) ", question.MyAnswer[count - 1].score, scoreList[count - 1]);
                                }
                            }
                    }

                        //没有作答默认错误
                    if ((question.MyAnswer == null || question.MyAnswer.Count <= 0) && question.typelevel == "4")
                    {
                        string iconPath = SystemConstValue.CURRENT_PATH_RIGHT +
                                        "Themes/Images/QuestionImage/Buttons/mistake.png";
                        blankAnswer = blankAnswer + "     <img src=\"" + iconPath +
                                   "\" type=\"Judge\"  code=\"\" /> ";

                        if (scoreList != null && scoreList.Count > 0)
                        {
                            // The unanswered blank is shown as scoring "0" against its share.
                            tmpScoreStr = string.Format(" ({0}分 / {1}分) ", "0", scoreList[count - 1]);
                        }
                    }

                    // The sequenceno is recorded only after the marker check, so a group counts as
                    // handled only once a marker has been used for it.
                    splitstr = splitstr + question.answerlist[i].sequenceno + ",";


                    blankAnswer = QuestionConvertToEdit.GetImageHttpSrc(blankAnswer);
                    // Applies the same underline-tag cleanup as the layout-only overload.
                    if (blankAnswer.IndexOf("</u>", StringComparison.Ordinal) < 1)
                    {
                        blankAnswer = blankAnswer.Replace("<u>", "").Replace("</u>", "");
                    }

                    // result is a list of the answers, used below only to decide whether
                    // #BLANKSPLIT# in the title gets replaced. Entries get an "(n) " prefix unless
                    // MyAnswer has at most two entries that are not two different blanks. A null
                    // MyAnswer falls to the numbered branch.
                    if (question.MyAnswer != null && question.MyAnswer.Count <= 2)
                    {
                        if ((question.MyAnswer != null && question.MyAnswer.Count == 2)
                            && (question.MyAnswer[0].sequenceno != question.MyAnswer[1].sequenceno))
                        {
                            // 两个小空，一个大空 排版处理
                            result = result + "(" + count + ") " + blankAnswer + "<br/>";
                        }
                        else
                        {
                            result = result + blankAnswer + "<br/>";
                        }

                    }
                    else
                    {

                        result = result + "(" + count + ") " + blankAnswer + "<br/>";
                    }


                    // The converter's output is stripped of its Section and Paragraph wrappers so
                    // that the answer can sit inline inside the Span below.
                    blankAnswer = HtmlToXamlConverter.ConvertHtmlToXaml(blankAnswer, false);
                    blankAnswer =
                        blankAnswer.Replace(
                            "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>",
                            "")
                            .Replace("</Paragraph></Section>", "")
                            .Replace("</Section>", "")
                            .Replace( "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" , "");
                    if (isHideMasktScoreCtrl)
                    {
                        tmpScoreStr = "";
                    }

                    // An empty answer still yields an underlined span, carrying only the score
                    // text, so the blank stays visible.
                    if (string.IsNullOrEmpty(blankAnswer))
                    {
                        question.TitleContent = question.TitleContent.Substring(0, indx) + "<Span Foreground=\"#1563a6\" BaselineAlignment=\"Baseline\"><Span.TextDecorations><TextDecoration Location =\"Underline\"  PenOffset=\"2\"/></Span.TextDecorations >       <Span Foreground=\"#ca6333\">" + tmpScoreStr + "</Span></Span>" +
                                            question.TitleContent.Substring(indx + "#BLANK#".Length);
                    }
                    else
                    {
                        // The answer text and the score text go into separately coloured inner
                        // spans under one shared underline.
                        question.TitleContent = question.TitleContent.Substring(0, indx) + "   <Span Foreground=\"#1563a6\" BaselineAlignment=\"Baseline\"><Span.TextDecorations><TextDecoration Location =\"Underline\"  PenOffset=\"2\"/></Span.TextDecorations ><Span Foreground=\"#333333\">   " + blankAnswer + "</Span><Span Foreground=\"#ca6333\">" + tmpScoreStr + "</Span> </Span>" +
                                            question.TitleContent.Substring(indx + "#BLANK#".Length);
                    }

                    }
                }

                // result can hold #BLANKSPLIT# only when a MyAnswer content carried it; only in
                // that case are the title's copies shown as three spaces.
                if (result.Contains("#BLANKSPLIT#"))
                {
                    question.TitleContent = question.TitleContent.Replace("#BLANKSPLIT#", "   ");
                }

                //ctrl+c，ctrl+v之后会出现图片和题目贴在一起的问题，给图片加上边距
                SetImageMargin(question);
            }
        }

        /// <summary>
        /// Rewrites each "&lt;Image ...&gt;" tag in the title so that its attributes are
        /// double-quoted and it ends with a 4-unit top margin and "/&gt;". Example: &lt;Image
        /// Source='a.png' Width="20"&gt; becomes &lt;Image  Source="a.png" Width="20"
        /// Margin="0,4,0,0" /&gt;. Titles without "&lt;Image" are left alone.
        /// </summary>
        public static void SetImageMargin(GetQuestionDetailResp.Question question)
        {
            if (string.IsNullOrEmpty(question.TitleContent) ||
                !question.TitleContent.Contains("<Image")) return;
            // The lazy pattern stops at the first ">", so each match is one opening tag on a
            // single line.
            Regex reg = new Regex(@"<Image.+?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);//创建正则表达式
            MatchCollection matches = reg.Matches(question.TitleContent);
            if (matches.Count <= 0) return;
            foreach (Match m in matches)
            {
                string imageTag = m.Groups[0].Value;

                string newImageTag = "<Image ";
                if (string.IsNullOrEmpty(imageTag)) continue;

                // Group 1 is the attribute name, and group 3 is the value up to the next quote of
                // either kind.
                MatchCollection attributeMatches = Regex.Matches(imageTag, @"([^\s=]+)=(""|')(.*?)(""|')");

                foreach (Match match in attributeMatches)
                {
                    newImageTag += " " + match.Groups[1].Value + "=\"" + match.Groups[3].Value + "\"";
                }

                newImageTag += " Margin=\"0,4,0,0\" />";

                // Replace swaps every identical copy of the tag, so a later match of the same text
                // finds nothing left to change.
                question.TitleContent = question.TitleContent.Replace(imageTag, newImageTag);
            }
        }

        /// <summary>
        /// Turns the reference answers into display text. For typelevel other than "4", each answer
        /// becomes one item and items are joined by "，". Typelevel "4" groups answers by sequenceno
        /// and brackets each blank in 【】. An empty typelevel or no answers gives an empty string.
        /// </summary>
        public static string QuestionAnswerConvert(GetQuestionDetailResp.Question obj)
        {
            if (string.IsNullOrEmpty(obj.typelevel)) return "";

            var typeLevel = obj.typelevel;
            var isChoiceType = typeLevel.Equals("1") || typeLevel.Equals("2") || typeLevel.Equals("3");

            if (obj.answerlist == null || obj.answerlist.Length == 0) return string.Empty;
            if (typeLevel != "4")
            {
                var answerList = obj.answerlist;
                var stb = new StringBuilder();
                foreach (var answer in answerList)
                {
                    var answers = new StringBuilder();
                    if (isChoiceType)
                    {
                        // Choice contents are comma-separated option indexes; empty items are
                        // ignored.
                        var stArray = answer.content.Split(',').ToList();

                        foreach (var st in stArray)
                        {
                            if (st.Trim().Length <= 0) continue;
                            // For typelevel "3" each item becomes an image: "0" gives the right
                            // icon and any other value the mistake icon.
                            if (typeLevel == "3")
                            {
                                if (st == "0")
                                {
                                    string iconPath = AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\right.png";
                                    answers.Append("<img src=\"" + iconPath + "\" Code=\"\" />,");
                                }
                                else
                                {
                                    string iconPath = AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\Buttons\\mistake.png";
                                    answers.Append("<img src=\"" + iconPath + "\" Code=\"\" />,");
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (typeLevel == "2")
                                    {

                                        // rowlable selects the label style. "2" shows the index
                                        // plus one, "3" shows the name Enum.Parse gives for that
                                        // value in RomanNumeral, and "1" or any other value uses
                                        // Abcd the same way. Typelevel "2" separates labels with
                                        // "、" and the others use ",". Example: typelevel "1",
                                        // rowlable "2" and content "0,2" give "1,3".
                                        switch (obj.rowlable)
                                        {
                                            case "1":
                                                answers.Append(Enum.Parse(typeof(Abcd), st) + "、");
                                                break;
                                            case "2":
                                                answers.Append((Convert.ToInt32(st) + 1) + "、");
                                                break;
                                            case "3":
                                                answers.Append(Enum.Parse(typeof(RomanNumeral), st) + "、");
                                                break;
                                            default:
                                                answers.Append(Enum.Parse(typeof(Abcd), st) + "、");
                                                break;
                                        }

                                    }
                                    else
                                    {
                                        switch (obj.rowlable)
                                        {
                                            case "1":
                                                answers.Append(Enum.Parse(typeof(Abcd), st) + ",");
                                                break;
                                            case "2":
                                                answers.Append((Convert.ToInt32(st) + 1) + ",");
                                                break;
                                            case "3":
                                                answers.Append(Enum.Parse(typeof(RomanNumeral), st) + ",");
                                                break;
                                            default:
                                                answers.Append(Enum.Parse(typeof(Abcd), st) + ",");
                                                break;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(ex.Message, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, ShowModes.Warning);
                                    // An item that cannot be parsed shows a warning box and ends
                                    // the whole conversion, returning just that raw item.
                                    return st;
                                }
                            }
                        }
                        var answersText = answers.ToString();
                        if (answersText.Length > 0)
                        {
                            // Drops the separator after the last label before the answer is added
                            // with "，".
                            answersText = answersText.Substring(0, answersText.Length - 1);
                            stb.Append(answersText + "，");
                        }
                    }
                    else
                    {
                        stb.Append(answer.content + "，");
                    }
                }
                var answerStr = stb.ToString();
                if (answerStr.Length > 0)
                {
                    // Removes the final "，".
                    answerStr = answerStr.Substring(0, answerStr.Length - 1);
                }
                // Typelevel "3" output skips GetImageHttpSrc; every other non-"4" result is passed
                // through it.
                if (typeLevel == "3")
                {
                    return answerStr;
                }
               
                return QuestionConvertToEdit.GetImageHttpSrc(answerStr);

            }
            else
            {
                var answerList = obj.answerlist;
                var answerStr = new StringBuilder();
                if (answerList == null)
                {
                    return answerStr.ToString();
                }

                //计算大空 
                IGrouping<string, GetQuestionDetailResp.Answerlist>[] groups =
                    answerList.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
                // Groups keep the order in which each sequenceno first appears. Example: contents
                // a and b with sequenceno 1 and c with sequenceno 2 end as "【 【a】， 【b】】，【c】".
                if (groups.Any())
                {
                    foreach (var item in groups)
                    {
                      List<GetQuestionDetailResp.Answerlist> answerlists =  answerList.Where(o => o.sequenceno == item.Key).ToList();
                      if (answerlists.Count > 0)
                      {
                          answerStr.Append("【");
                          foreach (GetQuestionDetailResp.Answerlist answerlist in answerlists)
                          {
                              if (answerlists.Count > 1)
                              {
                                  answerStr.Append(" 【");
                              }

                              answerStr.Append(answerlist.content);

                              if (answerlists.Count > 1)
                              {
                                  answerStr.Append("】，");
                              }
                          }

                          // For groups with more than one answer, this removes the "，" after the
                          // last inner bracket so that the group closes as "】】".
                          if (answerStr.ToString().Length > 0 && answerlists.Count > 1)
                          {
                              var answerText = answerStr.ToString();
                              answerText = answerText.Substring(0, answerText.Length - 1);
                              answerStr = new StringBuilder(answerText);
                          }
                         
                          answerStr.Append("】，");
                      }
                     
                    }
                }

                //字符串拼接完成 去掉最后一个逗号

                var answer = answerStr.ToString();
                if (answer.Length > 0)
                {
                    // Removes the "，" after the final group.
                    answer = answer.Substring(0, answer.Length - 1);
                }

                return QuestionConvertToEdit.GetImageHttpSrc(answer);

            }
        }

        /// <summary>
        /// Splits defaultscore over the blanks (the distinct sequenceno values) in first-appearance
        /// order and returns the shares as invariant-culture strings. A null answerlist gives null
        /// rather than an empty list.
        /// </summary>
        public static List<string> GetBlankScore(GetQuestionDetailResp.Question qs)
        {
            List<string> scoreList = new List<string>();
            if (qs.answerlist == null)
            {
                return null;
            }
            IGrouping<string, GetQuestionDetailResp.Answerlist>[] groups = qs.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();

            #region 显示每空分数
            double ave = qs.defaultscore / groups.Count();

            // The average is rounded to one decimal, with midpoints going to even. The last blank
            // takes the remainder so that the shares add back to defaultscore. Example: an average
            // of 3.333… becomes 3.3, so with three blanks the first two get 3.3 and the last gets
            // defaultscore minus 6.6.
            ave = Math.Round(ave, 1);

            for (int i = 0; i < groups.Count(); i++)
            {
                if ((i + 1) == groups.Count())
                {
                    scoreList.Add((qs.defaultscore - ave * (groups.Count() - 1)).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    scoreList.Add(ave.ToString(CultureInfo.InvariantCulture));
                }
            }

            #endregion 

            return scoreList;
        }

    }
}
