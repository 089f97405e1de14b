/*
 * Turns a map of Word paragraphs into question objects. Each key is an underscore-separated
 * string: its second field is a style code such as f1, and its third field flags a child
 * paragraph. Start walks the entries in enumeration order. Stem styles create a question and make
 * it current, while option, score, difficulty, analysis and answer styles fill in whichever stem
 * came last. A compound-question style becomes the parent that later flagged stems attach to,
 * instead of the top-level list. BuildAnswer normalises answer text by question type, and
 * AnalyseSpace rewrites blank markers in fill-in stems to #BLANK#, which BuildAnswer later counts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.StringUtils;
using RalmeNix.BusinessCommon;
using IxbeRa.CliperService;

namespace RalmeNix.QuestionImport.Service
{
    public class Convert2QuestionService
    {

        /// <summary>
        /// AnalyseSpace rewrites "[_]" to full-width brackets; SpaceUnderline is the
        /// three-underscore core of the underline-blank pattern.
        /// </summary>
        private const string Space = "[_]";
        private const string SpaceUnderline = "___";

        /// <summary>
        /// Returns only top-level questions; children of a compound question sit in its
        /// TmpChildQuestions. Option, score, difficulty, analysis or answer paragraphs that arrive
        /// before any stem are dropped, because curQuestion is still null.
        /// </summary>
        public static List<GetQuestionDetailResp.Question> Start(Dictionary<string, string> dictionary)
        {
            var questions = new List<GetQuestionDetailResp.Question>();

            // curQuestion is the last stem created, whether top-level or child, and receives every
            // following detail paragraph. curParentQuestion is the last compound question and is
            // never reset, so any flagged stem after a compound attaches to it.
            GetQuestionDetailResp.Question curQuestion = null;
            GetQuestionDetailResp.Question curParentQuestion = null;
            foreach (var kv in dictionary)
            {
                // For a key like "x_f2_1" the style is "f2" and hasBody is true; a key with fewer
                // than three fields makes the indexing throw.
                var styleName = kv.Key.Split('_')[1].Trim();
                var paraText = kv.Value;
                var hasBody = (kv.Key.Split('_')[2].Trim() == "1") ? true : false;

                if (string.IsNullOrEmpty(paraText) || string.IsNullOrEmpty(styleName))
                {
                    continue;
                }

                // f0 paragraphs are skipped outright.
                if (MatchType("F0题型", styleName))
                {
                    continue;
                }

                // f80 is handled exactly like the short-answer style f8.
                if (Equals(styleName, "f80")) styleName = "f8";
                // MatchType takes the label first and the style second, so this test is true only
                // when styleName is exactly "f1". Each branch below tests a distinct code, so at
                // most one branch runs per paragraph.
                if (MatchType("F1填空题", styleName))
                {
                    var question = BuildFillBlank(paraText);
                    // A stem flagged "1" joins the open compound question; otherwise, or before
                    // any compound has appeared, it goes to the top level.
                    if (curParentQuestion != null && hasBody) curParentQuestion.TmpChildQuestions.Add(question);
                    else questions.Add(question);
                    curQuestion = question;
                    continue;
                }

                if (MatchType("F8简答题", styleName))
                {
                    var question = new GetQuestionDetailResp.Question
                    {
                        title = paraText,
                        typelevel = EnumUtils.EnumToString(QuestionLevelEnum.Brief),
                        typelevelname = LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseQuestion
                    };
                    if (curParentQuestion != null && hasBody) curParentQuestion.TmpChildQuestions.Add(question);
                    else questions.Add(question);
                    curQuestion = question;
                    continue;
                }

                if (MatchType("F9判断题", styleName))
                {
                    var question = new GetQuestionDetailResp.Question
                    {
                        title = paraText,
                        typelevel = EnumUtils.EnumToString(QuestionLevelEnum.TrueFalse),
                        typelevelname = LanguageFactory.LanguageKeys.GlobalLanguage_JudgeQuestion
                    };
                    if (curParentQuestion != null && hasBody) curParentQuestion.TmpChildQuestions.Add(question);
                    else questions.Add(question);
                    curQuestion = question;
                    continue;
                }

                // Choice stems always start as single choice; BuildAnswer upgrades them to
                // multiple choice when more than one valid answer letter is found.
                if (MatchType("F2选择题题干", styleName))
                {
                    var question = new GetQuestionDetailResp.Question
                    {
                        title = paraText,
                        typelevel = EnumUtils.EnumToString(QuestionLevelEnum.SingleChoice),
                        typelevelname =
                            LanguageFactory.LanguageKeys.GlobalLanguage_Option
                    };
                    if (curParentQuestion != null && hasBody) curParentQuestion.TmpChildQuestions.Add(question);
                    else questions.Add(question);
                    curQuestion = question;
                    continue;
                }

                // Options are accepted only while the current question is still single choice.
                // Options that arrive with no choice stem yet, or after an answer has upgraded the
                // question to multiple choice, are only logged.
                if (MatchType("F3选项", styleName))
                {
                    if (curQuestion != null && curQuestion.typelevel ==
                        EnumUtils.EnumToString(QuestionLevelEnum.SingleChoice))
                    {
                        // One paragraph may hold several options joined by "@#@"; empty pieces are
                        // dropped.
                        var itemArray = Regex
                            .Split(paraText, "@#@", RegexOptions.IgnoreCase)
                            .Where(o => !string.IsNullOrEmpty(o))
                            .ToList();

                        var itemList = new List<GetQuestionDetailResp.Itemlist>();
                        var itemCount = 0;

                        // Options already present are kept and their numbering continues: with two
                        // existing options, "C@#@D" adds sequence numbers "2" and "3".
                        if (curQuestion.itemlist != null && curQuestion.itemlist.Length > 0)
                        {
                            itemCount = curQuestion.itemlist.Length;
                            itemList.AddRange(curQuestion.itemlist);
                        }

                        for (var i = 0; i < itemArray.Count; i++)
                        {
                            var itemText = itemArray[i];
                            itemList.Add(new GetQuestionDetailResp.Itemlist
                            {
                                content = itemText,
                                sequenceno = (i + itemCount).ToString(CultureInfo.InvariantCulture)
                            });
                        }

                        curQuestion.itemlist = itemList.ToArray();
                    }
                    else
                    {
                        Console.WriteLine("没有找到选择题题干");
                    }
                }

                // A compound question is always top-level, and its child lists start empty. It
                // becomes the parent for later flagged stems but not curQuestion, so detail
                // paragraphs that follow still go to the previous stem.
                if (MatchType("F7综合题", styleName))
                {
                    var question = new GetQuestionDetailResp.Question
                    {
                        title = paraText,
                        typelevel = EnumUtils.EnumToString(QuestionLevelEnum.Compound),
                        typelevelname = LanguageFactory.LanguageKeys.GlobalLanguage_ReadingComprehension,
                        childquestionlist = new System.Collections.ObjectModel.ObservableCollection<GetQuestionDetailResp.Childquestionlist>(),
                        TmpChildQuestions=new List<GetQuestionDetailResp.Question>()
                    };
                    questions.Add(question);
                    curParentQuestion = question;
                    continue;
                }

                if (MatchType("F6分数", styleName))
                {
                    if (curQuestion != null)
                    {
                        // Takes the first number in the text, with at most two decimals: "本题3.5分"
                        // gives 3.5 and "10分" gives 10.
                        var reg = new Regex(@"\d+(\.\d{1,2})?", RegexOptions.Singleline);
                        var mh = reg.Match(paraText);
                        if (mh.Success)
                        {
                            curQuestion.defaultscore = Convert.ToDouble(mh.Value);
                        }
                    }
                }

                if (MatchType("F10难度", styleName))
                {
                    if (curQuestion != null)
                    {
                        // Line breaks are removed before the name is looked up; the degree is
                        // empty when the name is unknown.
                        curQuestion.degreename = GetNoBrContent(paraText);
                        curQuestion.degree = GetDegreeByName(curQuestion.degreename);
                    }
                }

                if (MatchType("F5解析", styleName))
                {
                    if (curQuestion != null)
                    {
                        // A later analysis paragraph replaces an earlier one for the same
                        // question.
                        curQuestion.note = paraText.Trim();
                    }
                }

                if (MatchType("F4答案", styleName))
                {
                    if (curQuestion != null)
                    {
                        // The answer is processed against the question as it is at this moment, so
                        // options must come before the answer for choice indices to be kept.
                        BuildAnswer(curQuestion, paraText);
                    }
                }
            }

            return questions;
        }

        /// <summary>
        /// Rewrites curQuestion.answerlist from the raw answer paragraph and, for some types, also
        /// its type, options or answer split. Choice answers become a comma-separated index list,
        /// true/false answers become "0" or "1", and fill-in answers are spread across the #BLANK#
        /// markers in the title. Other types keep the text as given.
        /// </summary>
        private static void BuildAnswer(GetQuestionDetailResp.Question curQuestion, string answerStr)
        {
            if (curQuestion.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.SingleChoice)
                || curQuestion.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.MutilChoice))
            {
                // Letters become distinct indices, in order of first appearance.
                IEnumerable<int> answerArray = GetAnswers(answerStr);

                var newAnswerStr = "";
                foreach (var ret in answerArray)
                {
                    int optionIndex;
                    // Only indices smaller than the option count survive, and none survive if the
                    // question has no options yet.
                    if (!string.IsNullOrEmpty(ret.ToString(CultureInfo.InvariantCulture))
                        && int.TryParse(ret.ToString(CultureInfo.InvariantCulture), out optionIndex)
                        && curQuestion.itemlist != null && optionIndex < curQuestion.itemlist.Length)
                    {
                        newAnswerStr += ret + ",";
                    }
                }

                // Drops the trailing comma; two or more surviving indices switch the question to
                // multiple choice.
                if (!string.IsNullOrEmpty(newAnswerStr))
                {
                    newAnswerStr = newAnswerStr.Substring(0, newAnswerStr.Length - 1);

                    if (newAnswerStr.Split(',').Length > 1)
                    {
                        curQuestion.typelevel = EnumUtils.EnumToString(QuestionLevelEnum.MutilChoice);
                        curQuestion.typelevelname = LanguageFactory.LanguageKeys.GlobalLanguage_Option;
                        
                    }
                }

                // The answer becomes the index list, which is empty when no letter survived.
                answerStr = newAnswerStr;
            }

            // The answer is first stored as a single entry with sequence "0"; the type-specific
            // steps below start from that entry.
            curQuestion.answerlist = new GetQuestionDetailResp.Answerlist[]
            {
                new GetQuestionDetailResp.Answerlist
                {
                    content = answerStr,
                    sequenceno = "0"
                }
            };

            // True/false questions get fixed options, with correct at "0" and wrong at "1".
            if (curQuestion.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.TrueFalse))
            {
                curQuestion.itemlist = new GetQuestionDetailResp.Itemlist[]
                {
                    new GetQuestionDetailResp.Itemlist { sequenceno = "0", content = LanguageFactory.LanguageKeys.GlobalLanguage_Correct },
                    new GetQuestionDetailResp.Itemlist { sequenceno = "1", content = LanguageFactory.LanguageKeys.GlobalLanguage_Wrong }
                };

                if (!string.IsNullOrEmpty(curQuestion.answerlist[0].content))
                {
                    curQuestion.answerlist[0].content = curQuestion.answerlist[0].content.Trim();
                    // Keywords are counted in the untrimmed raw answer. When both right and wrong
                    // keywords appear, the wrong check runs last and "1" wins; when neither
                    // appears, the trimmed text stays.
                    if (PattCollection.CountContainKeyWord(answerStr, PattCollection.JudgePatt.Right) > 0)
                    {
                        curQuestion.answerlist[0].content = "0";
                    }
                    if (PattCollection.CountContainKeyWord(answerStr, PattCollection.JudgePatt.Wrong) > 0)
                    {
                        curQuestion.answerlist[0].content = "1";
                    }
                }
            }

            if (curQuestion.typelevel == EnumUtils.EnumToString(QuestionLevelEnum.FillBlank))
            {
                // The blank count comes from the #BLANK# markers that AnalyseSpace put in the
                // title; with no markers, the single unsplit answer is kept.
                var regex = new Regex("#BLANK#", RegexOptions.IgnoreCase);
                var matchCount = regex.Matches(curQuestion.title).Count;
                if (matchCount > 0)
                {
                    var list = new List<GetQuestionDetailResp.Answerlist>();
                    // Makes one answer per blank, numbered from "0". Because answerlist has one
                    // entry at this point, only the first blank reuses it and the others start
                    // empty.
                    for (var i = 0; i < matchCount; i++)
                    {
                        if (i < curQuestion.answerlist.Length && curQuestion.answerlist[i] != null)
                        {
                            curQuestion.answerlist[i].sequenceno = i.ToString(CultureInfo.InvariantCulture);
                            list.Add(curQuestion.answerlist[i]);
                        }
                        else
                        {
                            list.Add(new GetQuestionDetailResp.Answerlist
                            {
                                sequenceno = i.ToString(CultureInfo.InvariantCulture),
                                content = string.Empty
                            });
                        }
                    }

                    // ASCII and full-width commas and semicolons, plus the enumeration comma, all
                    // separate per-blank answers.
                    char[] splitChars = { ',', ';', '、', '，', '；' };
                    var fontAnswerContent = list[0].content;

                    fontAnswerContent = SpecialSignConvert.CharsToSign(fontAnswerContent);

                    if (!string.IsNullOrEmpty(fontAnswerContent))
                    {
                        // Parts are assigned to blanks in order. Surplus parts are appended to the
                        // last blank with their separators lost, so "a,b,c" for two blanks gives
                        // "a" and "bc". Fewer parts than blanks leave the later blanks empty.
                        var parts = fontAnswerContent.Split(splitChars);
                        var partLength = parts.Length;
                        if (partLength > 0)
                        {
                            for (var i = 0; i < partLength; i++)
                            {
                                if (i >= matchCount)
                                {
                                    for (var j = i; j < partLength; j++)
                                    {
                                        list[i - 1].content += parts[j];
                                    }
                                    break;
                                }
                                else
                                {
                                    list[i].content = parts[i];
                                }
                            }
                        }
                    }

                    curQuestion.answerlist = list.ToArray();
                }
            }
        }
        /// <summary>
        /// Removes both self-closing br spellings; null or empty input gives an empty string.
        /// </summary>
        private static string GetNoBrContent(string strContent)
        {
            if (string.IsNullOrEmpty(strContent))
            {
                return string.Empty;
            }

            return strContent.Replace("<br/>", "").Replace("<br />", "");
        }
        /// <summary>
        /// Looks the name up among dictionary entries of type QUESTION_DEGREE, ignoring case and
        /// surrounding ASCII spaces, and returns the entry's value. Empty, space-only or unknown
        /// names give an empty string.
        /// </summary>
        public static string GetDegreeByName(string strName)
        {
            if (string.IsNullOrEmpty(strName))
            {
                return string.Empty;
            }
            string strTrimName = strName.Trim(' ');
            if (string.IsNullOrEmpty(strTrimName))
            {
                return string.Empty;
            }

            DictInfo dictInfo = Enumerable.ToArray(Enumerable.Where(
                BusinessLaunchCommonFactory
                .GetInstance()
                .GetDictionaryConstValueService()
                .GetAllDictionary(),
                o => o.dictTypeId == "QUESTION_DEGREE"))
                .FirstOrDefault(o => string.Compare(o.dictName, strTrimName, StringComparison.OrdinalIgnoreCase) == 0);
            if (dictInfo == null)
            {
                return string.Empty;
            }

            return dictInfo.dictValue;
        }


        private static void DealWithMultiAnswerForOneBlank(List<GetQuestionDetailResp.Answerlist> answerList)
        {
            for (var i = 0; i < answerList.Count; i++)
            {
                int index;
                if (answerList[i].content != null && !string.IsNullOrEmpty(answerList[i].content) && answerList[i].content.Contains("\\\\") && int.TryParse(answerList[i].sequenceno, out index))
                {
                    if (index < i)
                    {
                        break;
                    }

                    string[] results = answerList[i].content.Replace("\\\\", ";").Split(';').Where(o => !string.IsNullOrEmpty(o)).ToArray();
                    if (results.Count() >= 2)
                    {
                        answerList[i].content = results[0];
                        for (int j = 1; j < results.Count(); j++)
                        {
                            if (!string.IsNullOrEmpty(results[j]))
                            {
                                answerList.Add(new GetQuestionDetailResp.Answerlist() { content = results[j], sequenceno = answerList[i].sequenceno });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Strips tags, then treats each ASCII letter as an Abcd member name, parsed
        /// case-insensitively. Repeats are skipped, so "A a C" yields two indices. A letter that is
        /// not a member name makes Enum.Parse throw.
        /// </summary>
        private static IEnumerable<int> GetAnswers(string content)
        {
            content = Regex.Replace(content, "<.*?>", "");//去掉所有标签
            var m = Regex.Matches(content, "[A-Za-z]");
            var result = new List<int>();

            foreach (Match token in m)
            {
                var index = (int)Enum.Parse(typeof(Abcd), token.Value, true);

                var has = false;
                foreach (var r in result)
                {
                    if (r == index)
                        has = true;
                }

                if (!has)
                {
                    result.Add(index);
                }
            }
            return result;
        }

        /// <summary>
        /// The pattern is searched in the lowercased first argument, so "F10难度" yields "f10" and
        /// "F2选择题题干" yields "f2". The result is true only when the second argument equals that code
        /// exactly, case included.
        /// </summary>
        private static bool MatchType(string styleName, string text)
        {
            var match = Regex.Match(styleName.ToLower(), @"f\d{1,2}");

            return match.Success && match.Groups[0].Value == text;
        }

        /// <summary>
        /// The stem text goes through AnalyseSpace so its blanks become #BLANK# markers, which
        /// BuildAnswer counts.
        /// </summary>
        private static GetQuestionDetailResp.Question BuildFillBlank(string content)
        {
            var question = new GetQuestionDetailResp.Question
            {
                title = AnalyseSpace(content),
                typelevel = EnumUtils.EnumToString(QuestionLevelEnum.FillBlank),
                typelevelname = LanguageFactory.LanguageKeys.GlobalLanguage_GapFilling
            };
            return question;
        }
        private static string AnalyseSpace(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return string.Empty;
            }

            // "___+" matches three or more underscores, so any such run collapses to "#___#",
            // which the blank pattern below then catches.
            content = Regex.Replace(content, SpaceUnderline + "+", "#" + SpaceUnderline + "#");
            content = content.Replace(Space, "［_］");//防止不规范填空导致的程序出错 20160512
            content = content.Replace('\u00A0', ' ');//防止不规范填空导致的程序出错 20160505
            content = content.Replace('\u3000', ' ');//防止不规范填空导致的程序出错 20160505
            content = content.Replace('\t', ' ');//防止不规范填空导致的程序出错 20160505
            // No-break spaces, ideographic spaces, tabs and vertical tabs become plain spaces, so
            // bracketed blanks written with them still match the space-run pattern.
            content = content.Replace((char)11, ' ');//防止不规范填空导致的程序出错 20160505

            // A blank is either an opening bracket of any listed kind, then three or more spaces
            // or half- or full-width underscores, then any listed closing bracket; or underscores
            // between two "#". For example, "1+1=____" becomes "1+1=#___#" and then "1+1=#BLANK#",
            // and "答案（   ）" becomes "答案#BLANK#".
            var regex = new Regex("[(（\\[［【][ \u3000_＿]{3,}[）)\\]］】]|[#][_＿]+[#]", RegexOptions.IgnoreCase);
            var matchArray = regex.Matches(content);

            foreach (Match match in matchArray)
            {
                string matchString = match.Groups[0].Value;
                // Replace swaps every copy of the matched text, so repeated identical blanks are
                // all converted on the first match.
                content = content.Replace(matchString, "#BLANK#");
            }
            return content;
        }
        
    }
}
