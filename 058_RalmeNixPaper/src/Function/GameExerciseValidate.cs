/*
 * Static checks for game exercises against a game template. They test whether a question type is
 * allowed by the template's rules and whether a question's option counts fit the matching rule's
 * column and item limits. They also test whether a text fragment fits a length limit and is free
 * of table, line-break, image, font, italic and underline markup, and whether a custom paper
 * selection matches the single template paper question for question and in order. The methods
 * share no state and each returns true when the input passes; a null or empty rule list counts as
 * no restriction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum.Question;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Model;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;

namespace RalmeNix.Paper.Function
{
    public class GameExerciseValidate
    {
        /// <summary>
        /// 验证试卷中是否无题型以及导入某题型正确性
        ///  单独使用：判断试卷中是否无题型：与导入某题型正确性双重判断
        /// </summary>
        /// <param name="questionType"> 试卷或导入题型</param>
        /// <param name="ruleList">规则</param>
        public static bool ValidateQuestionType(string questionType, List<GetGameTemplateRsp.QuestionRule> ruleList)
        {
            // With no template rules there is nothing to restrict, so every type is accepted.
            if (ruleList == null || ruleList.Count <= 0)
            {
                return true;
            }
            // Only the presence of a rule with a matching questionType matters here; its column
            // and item limits are checked in ValidateQuestion.
            if ((from o in ruleList
                 where o.questionType == questionType
                 select o).ToList().Count <= 0)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 验证题的添加和导入
        /// </summary>
        public static bool ValidateQuestion(GetQuestionDetailResp.Question question, List<GetGameTemplateRsp.QuestionRule> ruleList)
        {
            if (ruleList == null || ruleList.Count <= 0)
            {
                return true;
            }

            // Rules are matched on the question's typelevel; if several rules share that type,
            // only the first one (rule[0]) is applied below.
            var rule = (from o in ruleList
                        where o.questionType == question.typelevel
                        select o).ToList();

            if (rule.Count <= 0)
            {
                return false;
            }

            //只有当选项存在时判断选项的正确性
            if (question.itemlist != null)
            {
                // Listening-select options are laid out in columns identified by colNo, so both
                // limits apply per column; every other type gets only a total option limit.
                if (question.typelevel == (QuestionTypeLevelEnum.ListeningSelect).EnumToString())
                {
                    //选项按照列号分组
                    var itemnGroup = (from o in question.itemlist
                                      select o.colNo).GroupBy(o => o).ToList();

                    if (!string.IsNullOrEmpty(rule[0].columnCount))
                    {
                        var columnCount = Convert.ToInt32(rule[0].columnCount);
                        // A limit of zero means unlimited; for example columnCount 2 with options
                        // in columns 1, 2 and 3 gives 3 > 2 and is rejected.
                        if (columnCount != 0)
                        {
                            if (itemnGroup.Count > columnCount)
                            {
                                return false;
                            }
                        }
                    }

                    foreach (var item in itemnGroup)
                    {
                        //条件的筛选
                        var list =
                            (from o in question.itemlist
                             where o.colNo == item.Key
                             select o).ToList();

                        //每列选项数量限制
                        if (!string.IsNullOrEmpty(rule[0].itemCount))
                        {
                            var itemCount = Convert.ToInt32(rule[0].itemCount);
                            if (itemCount != 0)
                            {
                                // For example itemCount 4 and a column holding 5 options fails,
                                // even if every other column is within the limit.
                                if (itemCount < list.Count)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                else
                {
                    if (!string.IsNullOrEmpty(rule[0].itemCount))
                    {
                        // Here itemCount caps the total option count of the question, with zero
                        // again meaning no limit.
                        var itemCount = Convert.ToInt32(rule[0].itemCount);
                        if (itemCount != 0)
                        {
                            if (question.itemlist.Length > itemCount)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 验证文本长度以及是否包含表格、换行、图片或格式标签
        /// </summary>
        /// <param name="questionContent">文本字符</param>
        /// <param name="isItem">选项 boolean</param>
        /// <param name="isNote">注解 boolean</param>
        public static bool ValidateTableOrImageOrFont(string questionContent, bool isItem, bool isNote = false)
        {
            // Surrounding whitespace is removed first, so it counts neither toward emptiness nor
            // toward the length limits.
            questionContent = questionContent.TrimStart().TrimEnd();
            // Empty text is rejected for a stem or an option but accepted for a note, which is
            // optional.
            if (string.IsNullOrEmpty(questionContent) && !isNote)
            {
                return false;
            }


            if (string.IsNullOrEmpty(questionContent) && isNote)
            {
                return true;
            }

            // Limits after trimming: 50 characters for an option or a note, 200 for anything else;
            // if both flags are set, the option branch decides.
            if (isItem)
            {
                if (questionContent.Length > 50)
                {
                    return false;
                }
            }
            else if (isNote)
            {
                if (questionContent.Length > 50)
                {
                    return false;
                }
            }
            else
            {
                if (questionContent.Length > 200)
                {
                    return false;
                }
            }

            //table
            if (questionContent.IndexOf("<table>", StringComparison.Ordinal) != -1)
            {
                // The <table> and <br> tests are exact, case-sensitive substring matches, unlike
                // the regular expressions below, which ignore case.
                return false;
            }

            //换行符
            if (questionContent.IndexOf("<br>", StringComparison.Ordinal) != -1)
            {
                return false;
            }

            // Matches any img tag that carries at least one character after "<img", so an image
            // anywhere in the text rejects it.
            var regex = new Regex(@"<img[^>]+>", RegexOptions.IgnoreCase);
            if (regex.Matches(questionContent).Count > 0)
            {
                return false;
            }

            // The font, i and u patterns need an opening and a closing tag; the lazy groups stop
            // at the first closing tag.
            var regex1 = new Regex(@"<font[\s\S]*?>([\s\S]*?)</font>", RegexOptions.IgnoreCase);
            if (regex1.Matches(questionContent).Count > 0)
            {
                return false;
            }

            var regex2 = new Regex(@"<i>([\s\S]*?)</i>", RegexOptions.IgnoreCase);
            if (regex2.Matches(questionContent).Count > 0)
            {
                return false;
            }

            var regex3 = new Regex(@"<u>([\s\S]*?)</u>", RegexOptions.IgnoreCase);
            if (regex3.Matches(questionContent).Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 智能模板下自定义组卷验证
        /// </summary>
        public static bool ValidateSelectPaper(ObservableCollection<GameTemplateIncludePaper> gameTemplateIncludePapers,
            ObservableCollection<GetQuestionDetailResp.Question> displayQuestions)
        {
            // A custom selection is valid only against exactly one included template paper.
            if (gameTemplateIncludePapers.Count != 1)
            {
                return false;
            }

            if (displayQuestions.Count != gameTemplateIncludePapers[0].QuestionIdList.Count)
            {
                return false;
            }

            // Comparison is by position, so the same questions in a different order fail;
            // displayed ids [a, b] against template [b, a] return false.
            if (displayQuestions.Where((t, i) => gameTemplateIncludePapers[0].QuestionIdList[i] != t.questionid).Any())
            {
                return false;
            }

            return true;
        }
    }
}
