/*
 * Checks game-exercise content against the rules of a game template before it is accepted.
 * Question types and item layouts are matched to QuestionRule entries by type, and a null or empty
 * rule list means no restriction at all. Text of stems, items and notes is limited in length and
 * may not contain tables, line breaks, images, or font, italic and underline markup. A paper
 * selection must consist of exactly one template whose question ids match the displayed questions
 * in order. All methods are static, keep no state and report only a bool, leaving messages to the
 * caller.
 */
namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    using AddinService.Enum.Question;
    using RalmeNix.Paper.Model;
    using MelroRex.LaunchUtils;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
    using QuestionRule = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule;

    /// <summary>
    /// 游戏概览试题设置校验
    /// </summary>
    internal class GameExerciseValidate
    {
        /// <summary>
        /// 验证考试类型
        /// </summary>
        /// <param name="questionType">试题类型</param>
        /// <param name="ruleList">类型规则表</param>
        /// <returns>true:符合规则 | false:不符合规则</returns>
        public static bool ValidateQuestionType(string questionType, List<QuestionRule> ruleList)
        {
            // With no rules to check against, every type is accepted.
            if (ruleList == null || ruleList.Count <= 0)
            {
                return true;
            }
            // Otherwise the type must appear in at least one rule; a type missing from a non-empty
            // list is rejected.
            var ruls = ruleList.Where(o => o.questionType == questionType).ToList();//符合规则的
            if (ruls.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证试题项
        /// </summary>
        /// <param name="question">试题</param>
        /// <param name="ruleList">类型规则表</param>
        /// <returns>true:符合规则 | false:不符合规则</returns>
        public static bool ValidateQuestion(Question question, List<QuestionRule> ruleList)
        {
            if (ruleList == null || ruleList.Count <= 0)
            {
                return true;
            }
            // Only the first matching rule, rul[0], supplies the limits below; later rules for the
            // same type have no effect.
            var rul = ruleList.Where(o => o.questionType == question.typelevel).ToList();//符合规则的
            if (rul.Count <= 0)
            {
                return false;
            }

            // A question with no item list passes once its type is allowed.
            if (question.itemlist != null)
            {
                if (question.typelevel == MelroRex.LaunchUtils.EnumUtils.EnumToString(QuestionTypeLevelEnum.transform))//换位样式
                {
                    // For the transform style, items are grouped by colNo, one group per column.
                    var itemColNos = question.itemlist.GroupBy(o => o.colNo).ToList();
                    if (!string.IsNullOrEmpty(rul[0].columnCount))
                    {
                        // A columnCount of 0 means no limit. For example, items in columns 1, 1, 2
                        // and 3 form three groups, so a limit of "2" rejects the question.
                        int count = Convert.ToInt32(rul[0].columnCount);//最大列数
                        if (count != 0 && itemColNos.Count > count)//最大列数不符合要求
                        {
                            return false;
                        }
                    }

                    // Each column is checked on its own against itemCount. For example, with
                    // itemCount "2", columns holding 2 and 3 items fail on the second column.
                    foreach (var item in itemColNos)
                    {
                        var ts = question.itemlist.Where(o => o.colNo == item.Key).ToList();
                        if (!string.IsNullOrEmpty(rul[0].itemCount))
                        {
                            int count = Convert.ToInt32(rul[0].itemCount); //条目数量
                            if (count != 0 && count < ts.Count)
                            {
                                return false;
                            }
                        }
                    }

                }
                else//非换位样式
                {
                    // Other styles limit the total number of items, again with 0 meaning
                    // unlimited: 5 items against itemCount "4" fail.
                    if (!string.IsNullOrEmpty(rul[0].itemCount))
                    {
                        int count = Convert.ToInt32(rul[0].itemCount); //条目数量
                        if (count != 0 && question.itemlist.Length > count)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 验证试题所有项的内容
        /// </summary>
        /// <param name="questionContent">内容</param>
        /// <param name="isItem">是否条目</param>
        /// <returns>true:符合规则 | false:不符合规则</returns>
        public static bool ValidateTableOrImageOrFont(string questionContent, bool isItem,bool isNote = false)
        {
            // Surrounding whitespace is removed first, so content made only of spaces counts as
            // empty.
            questionContent = questionContent.TrimStart().TrimEnd();
            // Empty content is invalid for stems and items, but acceptable for a note, which may
            // be left blank; in that case the checks below are skipped.
            if (string.IsNullOrEmpty(questionContent) && !isNote)
            {
                return false;
            }
            if (string.IsNullOrEmpty(questionContent) && isNote)
            {
                return true;
            }
            //1.0版本：题干：200字符内、备注：50字符内
            if (isItem)
            {
                // isItem takes precedence over isNote, and both items and notes are capped at 50
                // characters, everything else at 200. A 51-character item fails, while the same
                // text as a stem passes.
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

            //匹配<table>
            if (questionContent.IndexOf("<table>", StringComparison.Ordinal) != -1)
            {
                return false;
            }

            //回车格式化
            if (questionContent.IndexOf("<br>", StringComparison.Ordinal) != -1)
            {
                return false;
            }

            //正则表达式匹配图片(<img[^>]+>)
            Regex imgRegex = new Regex("<img[^>]+>", RegexOptions.IgnoreCase);
            // These tag regexes ignore case, so "<IMG src=x>" is caught, whereas the <table> and
            // <br> checks above are exact-case ordinal searches.
            if (imgRegex.Matches(questionContent).Count > 0)
            {
                return false;
            }

            //正则表达式匹配font
            Regex fontRegex = new Regex("<font[\\s\\S]*?>([\\s\\S]*?)</font>", RegexOptions.IgnoreCase);
            // The font pattern needs a closing </font>; an opening tag on its own does not match.
            if (fontRegex.Matches(questionContent).Count > 0)
            {
                return false;
            }

            //正则表达式匹配<i>([\s\S]*?)</i>
            Regex iRegex = new Regex("<i>([\\s\\S]*?)</i>", RegexOptions.IgnoreCase);
            // The italic and underline patterns match only bare <i> and <u> tags that have a
            // closing tag, so "<i>x</i>" is rejected.
            if (iRegex.Matches(questionContent).Count > 0)
            {
                return false;
            }

            //正则表达式匹配<u>([\s\S]*?)</u>
            Regex uRegex = new Regex("<u>([\\s\\S]*?)</u>", RegexOptions.IgnoreCase);
            if (uRegex.Matches(questionContent).Count > 0)
            {
                return false;
            }

            // Content passes only after clearing the length limit and every markup check.
            return true;
        }

        /// <summary>
        /// Valid only when exactly one template paper is selected, the displayed questions match
        /// its QuestionIdList in count, and each question's questionid equals the id at the same
        /// index. For example, ids [a, b] against questions [b, a] fail on order even though the
        /// sets are equal.
        /// </summary>
        public static bool ValidateSelectPaper(ObservableCollection<GameTemplateIncludePaper> gameTemplateIncludePapers, ObservableCollection<Question> displayQuestions)
        {
            if (gameTemplateIncludePapers.Count != 1)//只能有一个游戏模板
            {
                return false;
            }
            if (displayQuestions.Count != gameTemplateIncludePapers[0].QuestionIdList.Count)//试题数量对不上
            {
                return false;
            }
            if (displayQuestions.Where((t, i) => gameTemplateIncludePapers[0].QuestionIdList[i] != t.questionid).Any())//试题序列id不全
            {
                return false;
            }
            return true;
        }
    }
}
