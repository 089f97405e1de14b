using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion;
using QuestionManager = RalmeNix.JsonModel.Question.QuestionManager;
using AddQuestion = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;

namespace RalmeNix.CommonUIControl.Converts.QuestionConvert
{
    /// <summary>
    /// Holds only static conversion methods and no fields, so nothing carries over between calls;
    /// each method returns a new object or collection and reads, but does not modify, the lists of
    /// its argument.
    /// </summary>
    public class QuestionConvertToView
    {
        #region 试题选项
        /// <summary>
        /// 将选择题选项转换为界面元素
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="isAnswerSelect"></param>
        /// <param name="fontSize"></param>
        /// <param name="isTeaching"></param>
        /// <param name="isQuestionSelect"></param>
        /// <param name="IsChangeQuestion"></param>
        /// <param name="IsQuestionDetail"></param>
        /// <param name="IsStudentAnswer"></param>
        /// <returns></returns>
        public static List<ItemModel> ConvertSelectAnswer(QuestionManager.QuestionDetail.GetQuestionDetailResp.Question obj, bool isAnswerSelect,
            string fontSize, bool isTeaching, bool isQuestionSelect, bool IsChangeQuestion = false, bool IsQuestionDetail = false, bool IsStudentAnswer = false)
        {
            // Stays null unless answerlist has a first entry with non-empty content; only that
            // first entry is read, and its content is treated as a comma-separated list of option
            // sequence numbers. When it stays null, no option is marked in the non-student branch
            // below.
            string[] TrueContent = null;//正确答案
            if (obj.answerlist != null && obj.answerlist.Length > 0)
            {
                // For a single-choice or multi-choice key the whole key sits in one string, e.g.
                // "B,D", so later answer entries are never consulted here.
                string TrueContentString = obj.answerlist[0].content;
                if (!string.IsNullOrEmpty(TrueContentString))
                {
                    // Split keeps empty pieces, so a key such as "B,,D" yields three entries, the
                    // middle one empty, which can match only an option whose sequenceno is itself
                    // empty.
                    TrueContent = TrueContentString.Split(',');
                }
            }

            // Same pattern as the key above, but taken from the first entry of the student's
            // MyAnswer; stays null when MyAnswer is null, empty or its first content is empty.
            string[] SelectAnswer = null;//选择的答案
            if (obj.MyAnswer != null && obj.MyAnswer.Count > 0)
            {
                string MyAnswer = obj.MyAnswer[0].content;
                if (!string.IsNullOrEmpty(MyAnswer))
                {
                    SelectAnswer = MyAnswer.Split(',');
                }
            }

            // Always returned even when itemlist is null, so callers receive an empty list rather
            // than null and can bind it directly.
            List<ItemModel> itemDetailList = new List<ItemModel>();
            if (obj.itemlist != null)
            {
                foreach (var item in obj.itemlist)
                {
                    var detailItemSource = new ItemModel();
                    // Every row carries the same fontSize string passed in by the caller; the
                    // value is not parsed here.
                    detailItemSource.fontSize = fontSize;
                    // Only for typelevel "1" or "2" is the row's Type derived, as rowlable minus
                    // one when rowlable parses as an integer, e.g. rowlable "3" gives Type 2. A
                    // non-numeric rowlable, or any other typelevel, leaves Type at the ItemModel
                    // default.
                    if (obj.typelevel == "1" || obj.typelevel == "2")
                    {
                        int rowlableOrder;
                        if (int.TryParse(obj.rowlable, out rowlableOrder))
                        {
                            detailItemSource.Type = rowlableOrder - 1;
                        }
                    }
                    // Index and sequenceno both take the option's sequenceno string, so the row's
                    // position marker is the option label itself, not its place in itemlist.
                    detailItemSource.Index = item.sequenceno;
                    detailItemSource.sequenceno = item.sequenceno;
                    detailItemSource.content = item.content;
                    // The mode flags are copied onto every row unchanged so each row can decide
                    // its own appearance; IsStudentAnswer is stored as
                    // IsPrepareLessonStudentAnswer.
                    detailItemSource.isTeaching = isTeaching;
                    detailItemSource.IsChangeQuestion = IsChangeQuestion;
                    detailItemSource.IsQuestionDetail = IsQuestionDetail;
                    detailItemSource.IsPrepareLessonStudentAnswer = IsStudentAnswer;
                    //检查学生答案选项是否正确
                    if (!IsStudentAnswer)
                    {
                        // Key mode: an option is selected only when isAnswerSelect is true and its
                        // sequenceno equals one key entry exactly, using ordinal string equality,
                        // so " D" with a space would not match "D". With key "B,D" and
                        // isAnswerSelect false, no row is selected at all.
                        if (TrueContent != null)
                        {
                            for (int i = 0; i < TrueContent.Length; i++)
                            {
                                // The loop does not stop at the first match; a duplicated key
                                // entry simply sets IsSelected to true again, which has no further
                                // effect.
                                if (detailItemSource.sequenceno == TrueContent[i] && isAnswerSelect)
                                {
                                    detailItemSource.IsSelected = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Student mode ignores both the key and isAnswerSelect, so the rows
                        // reflect only what the student chose, e.g. a MyAnswer content of "C"
                        // selects only the row whose sequenceno is "C".
                        if (SelectAnswer != null && SelectAnswer.Length > 0)
                        {
                            for (int i = 0; i < SelectAnswer.Length; i++)
                            {
                                if (detailItemSource.sequenceno == SelectAnswer[i])
                                {
                                    detailItemSource.IsSelected = true;
                                }
                            }
                        }
                    }
                    // QuestionsType repeats the question's typelevel on each row, so a row can be
                    // styled without a reference back to the question.
                    detailItemSource.QuestionsType = obj.typelevel;
                    // Rows are added in the order of itemlist, so display order follows the source
                    // array rather than any sort on sequenceno.
                    itemDetailList.Add(detailItemSource);
                }
            }
            // Rows that match nothing keep IsSelected at its default, so the list always has one
            // row per option whether or not any answer was found.
            return itemDetailList;
        }
        #endregion
        /// <summary>
        /// 将选择题答案转换为界面元素
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fontSize"></param>
        /// <param name="isTeaching"></param>
        /// <param name="isQuestionSelect"></param>
        /// <param name="isChangeQuestion"></param>
        /// <param name="isQuestionDetail"></param>
        /// <param name="isStudentAnswer"></param>
        /// <returns></returns>
        public static ItemModel ConvertAnswer(QuestionManager.QuestionDetail.GetQuestionDetailResp.Question obj, string fontSize,
            bool isTeaching, bool isQuestionSelect = false, bool isChangeQuestion = false, bool isQuestionDetail = false, bool isStudentAnswer = false)
        {
            // Always returns a new ItemModel; when the chosen source list is null or empty the
            // model keeps all its defaults, so callers get an empty row rather than null.
            ItemModel itemAnswer = new ItemModel();
            // The student branch reads the first MyAnswer entry and sets
            // IsPrepareLessonStudentAnswer to true; the key branch below reads the first
            // answerlist entry and leaves that flag at its default. Later entries of either list
            // are not read.
            if (isStudentAnswer)
            {
                if (obj.MyAnswer != null && obj.MyAnswer.Count > 0)
                {
                    itemAnswer.fontSize = fontSize;
                    itemAnswer.isTeaching = isTeaching;
                    itemAnswer.content = obj.MyAnswer[0].content;
                    itemAnswer.IsChangeQuestion = isChangeQuestion;
                    itemAnswer.IsQuestionDetail = isQuestionDetail;
                    itemAnswer.IsPrepareLessonStudentAnswer = true;
                    // The answer row always gets sequenceno "0" in both branches, which keeps it
                    // apart from the option rows built by ConvertSelectAnswer that carry the
                    // option labels.
                    itemAnswer.sequenceno = "0";
                }
            }
            else
            {
                // No fallback to the key happens in student mode: a student with no MyAnswer gets
                // an empty row even when answerlist has content.
                if (obj.answerlist!=null && obj.answerlist.Length>0)
                {
                    itemAnswer.fontSize = fontSize;
                    itemAnswer.isTeaching = isTeaching;
                    itemAnswer.content = obj.answerlist[0].content;
                    itemAnswer.IsChangeQuestion = isChangeQuestion;
                    itemAnswer.IsQuestionDetail = isQuestionDetail;
                    itemAnswer.sequenceno = "0";
                }
            }
            // isQuestionSelect is accepted but the result is built without reference to it.
            return itemAnswer;
        }



        /// <summary>
        /// 将产生的填空题文本转换成相应的试题内容与试题答案
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="title"></param>
        /// <param name="IsAnswerSelect"></param>
        /// <param name="IsStudentAnswer"></param>
        /// <returns></returns>
        public static List<string> ConvertTitle(QuestionManager.QuestionDetail.GetQuestionDetailResp.Question obj, string title, bool IsAnswerSelect,
            bool IsStudentAnswer = false)
        {
            //将返回的数据集转换为相应的填空题的试题内容与答案
            string blankanswer = "";
            // Both branches walk answerlist once, fill the first remaining #BLANK# of title for
            // each distinct sequenceno, and append one line per blank to blankanswer. They differ
            // in the text used: here the student's MyAnswer entry at the same index j, in the else
            // branch the key content with same-numbered entries merged.
            if (IsStudentAnswer)
            {
                if (obj.answerlist != null && obj.answerlist.Length > 0)
                {
                    // Set of sequence numbers already handled, kept as one comma-delimited string.
                    // The seed ",," means every stored number follows at least one comma, so a
                    // stored number is found at an index above zero and the > 0 test means already
                    // present; e.g. after blank "1" the string is ",,1," and searching ",1,"
                    // returns 1.
                    string alreadyDowan = ",,";
                    // i counts distinct blanks and supplies the "(i) " numbering, while j indexes
                    // answerlist and, in this branch, MyAnswer as well.
                    int i = 0;
                    for (int j = 0; j < obj.answerlist.Length; j++)
                    {
                        //说明已经遍历过此填空,做下一个处理
                        if (alreadyDowan.IndexOf("," + obj.answerlist[j].sequenceno + ",", StringComparison.Ordinal) > 0)
                        {
                            // Skipping here keeps i from advancing for a repeated sequence number,
                            // so the numbering counts blanks, not answer entries.
                            continue;
                        }
                        // i advances before the placeholder check, so a blank processed after the
                        // title has run out of #BLANK# markers still uses up a number.
                        i++;
                        // Only the first remaining placeholder is taken; the rebuilt title below
                        // no longer contains it, so successive blanks fill placeholders from left
                        // to right.
                        int StringIndex = title.IndexOf("#BLANK#", StringComparison.Ordinal);
                        if (StringIndex >= 0)
                        {
                            //如果不想有残余的填空符号则应该在试题的标题为空的情况下默认添加下划线来显示。
                            string _Answer = "";
                            // The student's answer is matched to the blank by position j, not by
                            // sequenceno; when MyAnswer has fewer than j + 1 entries the blank is
                            // shown as unanswered with an empty string.
                            if (obj.MyAnswer != null && obj.MyAnswer.Count >= j + 1)
                            {
                                _Answer = obj.MyAnswer[j].content;
                            }
                            // In this branch only the current entry is recorded, because student
                            // answers are not merged across entries with the same sequence number
                            // as the key branch does.
                            alreadyDowan += obj.answerlist[j].sequenceno + ",";
                            // Image sources in the answer HTML are passed through
                            // QuestionConvertToEdit.GetImageHttpSrc before the text is used for
                            // either output.
                            _Answer = QuestionConvertToEdit.GetImageHttpSrc(_Answer);
                            // Underline tags are stripped when the closing tag is missing or sits
                            // at position 0; e.g. "<u>x</u>" keeps both tags because its closing
                            // tag is at index 4, while "<u>x" becomes "x".
                            if (_Answer.IndexOf("</u>", StringComparison.Ordinal) < 1)
                            {
                                _Answer = _Answer.Replace("<u>", "").Replace("</u>", "");
                            }
                            // Numbering rule for student answers: with MyAnswer null or holding
                            // more than two entries every line is prefixed "(i) "; with none or
                            // one entry, or two entries sharing a sequenceno, lines are
                            // unprefixed; with exactly two entries of different sequenceno they
                            // are prefixed. Each line ends with <br/>.
                            if (obj.MyAnswer != null && obj.MyAnswer.Count <= 2)
                            {
                                if (obj.MyAnswer != null && obj.MyAnswer.Count == 2 &&
                                    obj.MyAnswer[0].sequenceno != obj.MyAnswer[1].sequenceno)
                                {
                                    // e.g. two answers for blanks "1" and "2" give "(1)
                                    // first<br/>(2) second<br/>" in blankanswer.
                                    blankanswer += "(" + i + ") " + _Answer + "<br/>";
                                }
                                else
                                {
                                    blankanswer += _Answer + "<br/>";
                                }
                            }
                            else
                            {
                                blankanswer += "(" + i + ") " + _Answer + "<br/>";
                            }
                            // blankanswer has already taken the HTML text, so only the copy placed
                            // into the title is converted to XAML; the two outputs therefore use
                            // different markup.
                            _Answer = HtmlToXamlConverter.ConvertHtmlToXaml(_Answer, false, false, false, false);
                            //将首尾标签去掉
                            var replaceEnd = "</Paragraph></Section>";
                            // The converter wraps its output in a Section and a Paragraph; the
                            // literals below match those wrappers exactly, including the xml:space
                            // attribute and the presentation namespace, so a change in the
                            // converter's output format would stop them from being removed.
                            var replaceStart =
                                "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>";
                            var replaceStart2 = "</Section>";
                            //兼容脸盆三引号下缺少<Paragraph>标签问题
                            var replaceStart3 =
                                "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
                            // Removing the wrappers leaves an inline fragment that can sit inside
                            // a Span. Order matters: the opener with <Paragraph> is removed before
                            // the bare Section opener, which is its prefix, and
                            // </Paragraph></Section> before </Section>; done the other way round,
                            // a stray <Paragraph> or </Paragraph> would be left inside the title.
                            _Answer =
                                _Answer.Replace(replaceStart, "")
                                    .Replace(replaceEnd, "")
                                    .Replace(replaceStart2, "")
                                    .Replace(replaceStart3, "");
                            // With IsAnswerSelect true the answer is shown inside the coloured
                            // Span, and an empty answer becomes an underscore run with a leading
                            // space; with it false every blank becomes the same underscore run,
                            // hiding the answer. The colour is a fixed ARGB literal.
                            if (IsAnswerSelect)
                            {
                                //将相应的标题
                                if (string.IsNullOrEmpty(_Answer))
                                {
                                    // The title is rebuilt as the text before the placeholder, the
                                    // Span, and the text after the seven-character "#BLANK#"
                                    // marker, so exactly one placeholder is consumed per blank.
                                    title = title.Substring(0, StringIndex) + "<Span Foreground=\"#FFF8780D\"> _______</Span>" +
                                            title.Substring(StringIndex + "#BLANK#".Length);
                                }
                                else
                                {
                                    title = title.Substring(0, StringIndex) + "<Span Foreground=\"#FFF8780D\">" + _Answer + "</Span>" +
                                            title.Substring(StringIndex + "#BLANK#".Length);
                                }
                            }
                            else
                            {
                                // Hidden-answer mode still consumes the placeholder and still adds
                                // a line to blankanswer above, so blankanswer holds the answers
                                // even when the title shows only underscores.
                                title = title.Substring(0, StringIndex) + "<Span Foreground=\"#FFF8780D\">_______</Span>" +
                                        title.Substring(StringIndex + "#BLANK#".Length);
                            }
                        }
                    }
                }
                // Any #BLANKSPLIT# marker in this branch comes from the answer content itself,
                // since this branch never joins entries; each marker becomes three spaces in
                // blankanswer only.
                if (blankanswer.Contains("#BLANKSPLIT#"))//对学生答案的处理
                {
                    blankanswer = blankanswer.Replace("#BLANKSPLIT#", "   ");
                }
            }
            else
            {
                // Key branch: answers come from answerlist content, and several entries with the
                // same sequenceno are treated as alternative answers for one blank.
                if (obj.answerlist != null && obj.answerlist.Length > 0)
                {
                    // Same comma-delimited bookkeeping as in the student branch, but here numbers
                    // are also added for merged later entries so the outer loop skips them.
                    string alreadyDowan = ",,";
                    int i = 0;
                    for (int j = 0; j < obj.answerlist.Length; j++)
                    {
                        //说明已经遍历过此填空,做下一个处理
                        if (alreadyDowan.IndexOf("," + obj.answerlist[j].sequenceno + ",", StringComparison.Ordinal) > 0)
                        {
                            continue;
                        }
                        // The counter advances once per distinct sequenceno that reaches this
                        // point, giving blank numbers 1, 2, 3 in order of first appearance in
                        // answerlist.
                        i++;
                        int StringIndex = title.IndexOf("#BLANK#", StringComparison.Ordinal);
                        if (StringIndex >= 0)
                        {
                            //如果不想有残余的填空符号则应该在试题的标题为空的情况下默认添加下划线来显示。
                            string _Answer = obj.answerlist[j].content;
                            // Merges every later entry with the same sequenceno into this blank,
                            // joined by #BLANKSPLIT#. Worked example with entries (1,"a"),
                            // (1,"b"), (2,"c"): j=0 yields "a#BLANKSPLIT#b" and alreadyDowan
                            // becomes ",,1,1,"; j=1 is skipped because ",1," is found at index 1;
                            // j=2 yields "c" as blank 2.
                            for (int k = j + 1; k < obj.answerlist.Length; k++)
                            {
                                if (obj.answerlist[j].sequenceno == obj.answerlist[k].sequenceno)
                                {
                                    _Answer = _Answer + "#BLANKSPLIT#" + obj.answerlist[k].content;
                                    alreadyDowan += obj.answerlist[k].sequenceno + ",";
                                }
                            }
                            // The current number is recorded after the merge loop; the merge may
                            // already have added it, which leaves a duplicate entry in the string
                            // but does not change the lookup result.
                            alreadyDowan += obj.answerlist[j].sequenceno + ",";
                            _Answer = QuestionConvertToEdit.GetImageHttpSrc(_Answer);
                            if (_Answer.IndexOf("</u>", StringComparison.Ordinal) < 1)
                            {
                                _Answer = _Answer.Replace("<u>", "").Replace("</u>", "");
                            }
                            // Numbering rule for the key: with two or fewer answer entries, lines
                            // are prefixed only when there are exactly two entries with different
                            // sequenceno; with more than two entries every line is prefixed. The
                            // count is of raw entries, so the three entries in the example above
                            // still number their two blanks.
                            if (obj.answerlist.Length <= 2)
                            {
                                if (obj.answerlist.Length == 2 && obj.answerlist[0].sequenceno != obj.answerlist[1].sequenceno)
                                {
                                    // Continuing the example, blankanswer becomes "(1)
                                    // a#BLANKSPLIT#b<br/>(2) c<br/>" before the marker replacement
                                    // at the end of the branch, ignoring any change
                                    // GetImageHttpSrc makes to the text.
                                    blankanswer += "(" + i + ") " + _Answer + "<br/>";
                                }
                                else
                                {
                                    blankanswer += _Answer + "<br/>";
                                }
                            }
                            else
                            {
                                blankanswer += "(" + i + ") " + _Answer + "<br/>";
                            }

                            // As in the student branch, only the title copy is converted to XAML;
                            // blankanswer keeps the HTML form with its <br/> separators.
                            _Answer = HtmlToXamlConverter.ConvertHtmlToXaml(_Answer, false, false, false, false);
                            //将首尾标签去掉
                            var replaceEnd = "</Paragraph></Section>";
                            var replaceStart =
                                "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>";
                            // This branch removes only the Section and Paragraph opener and its
                            // matching closer, so converter output without a Paragraph keeps its
                            // Section tags inside the Span.
                            _Answer = _Answer.Replace(replaceStart, "").Replace(replaceEnd, "");
                            // Unlike the student branch there is no empty-answer underscore here:
                            // an empty key entry gives an empty Span when answers are shown.
                            if (IsAnswerSelect)
                            {
                                //将相应的标题
                                title = title.Substring(0, StringIndex) + "<Span Foreground=\"#FFF8780D\">" + _Answer + "</Span>" +
                                        title.Substring(StringIndex + "#BLANK#".Length);
                            }
                            else
                            {
                                // Hidden-answer mode replaces the placeholder with the same
                                // underscore run the student branch uses, keeping both branches'
                                // titles alike when answers are hidden.
                                title = title.Substring(0, StringIndex) + "<Span Foreground=\"#FFF8780D\">_______</Span>" +
                                        title.Substring(StringIndex + "#BLANK#".Length);
                            }
                        }
                    }
                }
                // Turns merged alternatives into three-space gaps, so the example becomes "(1) a
                // b<br/>(2) c<br/>". The title was built before this step and is not changed here.
                if (blankanswer.Contains("#BLANKSPLIT#"))
                {
                    blankanswer = blankanswer.Replace("#BLANKSPLIT#", "   ");
                }
            }

            // The result always has two entries in fixed order: index 0 is the filled title and
            // index 1 is the answer text, which is empty when answerlist is null or empty; callers
            // read them by position.
            List<string> returnList = new List<string>();
            returnList.Add(title);
            returnList.Add(blankanswer);
            return returnList;
        }

        #region 便利转换
        /// <summary>
        /// 试题添加的子题集合转换为新建试题集合
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public static List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist> ConvertQuestionAddDetailToQuestion(
            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist qs)
        {
            // Turns each child of qs into its own Questionlist; qs's own fields are not copied
            // into the result. The list is empty, not null, when qs has no children, and children
            // keep their source order.
            List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist> listQuestion =
                new List<AddQuestion.GetQuestionAddReq.Questionlist>();
            if (qs.childquestionlist != null)
            {
                foreach (var item in qs.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist question = new
                        AddQuestion.GetQuestionAddReq.Questionlist();
                    // Scalar fields are copied one by one; any field not listed here keeps the
                    // Questionlist default on the new object.
                    question.title = item.title;
                    question.typelevel = item.typelevel;
                    question.typelevelName = item.typelevelName;
                    question.numprow = item.numprow;
                    question.note = item.note;
                    question.defaultscore = item.defaultscore;
                    question.typelevellabelid = item.typelevellabelid;
                    question.typelevellabelname = item.typelevellabelname;
                    question.isautomark = item.isautomark;
                    question.itemEmpty = item.itemEmpty;
                    question.rowlable = item.rowlable;
                    question.sequenceRelated = item.sequenceRelated;
                    // Always set to a new collection, even when the child has none; each entry is
                    // rebuilt from Text and Other, so adding to or removing from this list does
                    // not change the child's list.
                    question.QuestionTypeLevelList = new ObservableCollection<ComboBoxItemcs>();
                    if (item.QuestionTypeLevelList != null && item.QuestionTypeLevelList.Count > 0)
                    {
                        foreach (var typeLevel in item.QuestionTypeLevelList)
                        {
                            ComboBoxItemcs comboBoxItem = new ComboBoxItemcs(typeLevel.Text,typeLevel.Other);
                            question.QuestionTypeLevelList.Add(comboBoxItem);
                        }
                    }
                    // The child stores options as an array, checked with Length, and they are
                    // copied into a new ObservableCollection with sequenceno, content and colNo
                    // only. When the child has no options, itemlist keeps the Questionlist
                    // default.
                    if (item.itemlist != null && item.itemlist.Length>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                        foreach (var option in item.itemlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                            newItem.sequenceno = option.sequenceno;
                            newItem.content = option.content;
                            newItem.colNo = option.colNo;
                            itemlist.Add(newItem);
                        }
                        question.itemlist = itemlist;
                    }
                    // Answers are copied from the child's array into a new List, carrying
                    // sequenceno, score and content for each entry.
                    if (item.answerlist != null && item.answerlist.Length > 0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                            new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                        foreach (var answer in item.answerlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist newAnswer = 
                                new AddQuestion.GetQuestionAddReq.Answerlist();
                            newAnswer.sequenceno = answer.sequenceno;
                            newAnswer.score = answer.score;
                            newAnswer.content = answer.content;
                            answerlist.Add(newAnswer);
                        }
                        question.answerlist = answerlist;
                    }
                    // Note files carry filename, localpath, islocalfile, size and type; the paths
                    // are copied unchanged, with no URL stripping.
                    if (item.noteFileList != null && item.noteFileList.Count>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                            notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                        foreach (var noteFile in item.noteFileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                                new AddQuestion.GetQuestionAddReq.NoteFileList();
                            newNote.filename = noteFile.filename;
                            newNote.localpath = noteFile.localpath;
                            newNote.islocalfile = noteFile.islocalfile;
                            newNote.size = noteFile.size;
                            newNote.type = noteFile.type;
                            notefilelist.Add(newNote);
                        }
                        question.noteFileList = notefilelist;
                    }

                    // Attached files are copied with the same five fields as note files above,
                    // into a separate new collection.
                    if (item.filelist != null && item.filelist.Count>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                            FileList =
                                new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                        foreach (var file in item.filelist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                                new AddQuestion.GetQuestionAddReq.Filelist();
                            newNote.filename = file.filename;
                            newNote.localpath = file.localpath;
                            newNote.size = file.size;
                            newNote.islocalfile = file.islocalfile;
                            newNote.type = file.type;
                            FileList.Add(newNote);
                        }
                        question.filelist = FileList;
                    }
                    // The question is added whatever its lists contained, so a child with no
                    // options, answers or files still produces one entry.
                    listQuestion.Add(question);
                }
            }
            return listQuestion;
        }

        /// <summary>
        /// 试题添加子题转换为子题
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist
            ConvertQuestionToQuestionChild(RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist qs)
        {
            // Reverse of the method above for a single question: options and answers are produced
            // as arrays via ToArray, while note files and files stay ObservableCollections,
            // matching the shapes the Childquestionlist fields are given here.
            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist question = new
                    AddQuestion.GetQuestionAddReq.Childquestionlist();
            question.title = qs.title;
            question.typelevel = qs.typelevel;
            question.numprow = qs.numprow;
            question.note = qs.note;
            question.defaultscore = qs.defaultscore;
            question.typelevellabelid = qs.typelevellabelid;
            question.typelevellabelname = qs.typelevellabelname;
            question.isautomark = qs.isautomark;
            question.rowlable = qs.rowlable;
            question.rowlableAbcd = qs.rowlableAbcd;
            question.rowlableNumeral = qs.rowlableNumeral;
            question.rowlableRomanNumeral = qs.rowlableRomanNumeral;
            question.itemEmpty = qs.itemEmpty;
            // QuestionTypeLevelList is assigned directly rather than rebuilt entry by entry as
            // ConvertQuestionAddDetailToQuestion does, so both objects refer to the same list
            // object.
            question.QuestionTypeLevelList = qs.QuestionTypeLevelList;
            question.sequenceRelated = qs.sequenceRelated;
            // Options here also carry height and width, unlike the conversion in
            // ConvertQuestionAddDetailToQuestion, which copies only sequenceno, content and colNo.
            if (qs.itemlist != null && qs.itemlist.Count>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                foreach (var option in qs.itemlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                    newItem.sequenceno = option.sequenceno;
                    newItem.content = option.content;
                    newItem.colNo = option.colNo;
                    newItem.height = option.height;
                    newItem.width = option.width;
                    itemlist.Add(newItem);
                }
                // The collection is only a staging area; the child stores a snapshot array, so
                // later edits to the new collection would not reach the child.
                question.itemlist = itemlist.ToArray();
            }
            // Note files carry isCanDelete and isPlayState in addition to the path and size
            // fields; when the source has none, the child's noteFileList keeps its default.
            if (qs.noteFileList != null && qs.noteFileList.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                    notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                foreach (var noteFile in qs.noteFileList)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                        new AddQuestion.GetQuestionAddReq.NoteFileList();
                    newNote.filename = noteFile.filename;
                    newNote.isCanDelete = noteFile.isCanDelete;//此处因为目前只有主观试题有图片和附件所有先添加这个字段
                    newNote.isPlayState = noteFile.isPlayState;
                    newNote.islocalfile = noteFile.islocalfile;
                    newNote.localpath = noteFile.localpath;
                    newNote.size = noteFile.size;
                    newNote.type = noteFile.type;
                    notefilelist.Add(newNote);
                }
                question.noteFileList = notefilelist;
            }
            // Answers are gathered into a List and stored as an array, the same shape the child's
            // answerlist has when read in ConvertQuestionAddDetailToQuestion.
            if (qs.answerlist != null && qs.answerlist.Count > 0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                    new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                foreach (var answer in qs.answerlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist newAnswer = 
                        new AddQuestion.GetQuestionAddReq.Answerlist();
                    newAnswer.sequenceno = answer.sequenceno;
                    newAnswer.score = answer.score;
                    newAnswer.content = answer.content;
                    answerlist.Add(newAnswer);
                }
                question.answerlist = answerlist.ToArray();
            }
            // Attached files carry the same seven fields as note files, copied unchanged into a
            // new collection.
            if (qs.filelist != null && qs.filelist.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                    filelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                foreach (var file in qs.filelist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                        new AddQuestion.GetQuestionAddReq.Filelist();
                    newNote.filename = file.filename;
                    newNote.isCanDelete = file.isCanDelete;//此处因为目前只有主观试题有图片和附件所有先添加这个字段
                    newNote.isPlayState = file.isPlayState;
                    newNote.islocalfile = file.islocalfile;
                    newNote.localpath = file.localpath;
                    newNote.size = file.size;
                    newNote.type = file.type;
                    filelist.Add(newNote);
                }
                question.filelist = filelist;
            }
            return question;
        }

        /// <summary>
        /// 将复制的试题详细添加到子题集合中
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static AddQuestion.GetQuestionAddReq.Questionlist CopyQuestionDetail(
            AddQuestion.GetQuestionAddReq.Questionlist detail)
        {
            // Builds a new Questionlist from detail, rebuilding options, answers, files, note
            // files, children and knowledge points so the copy can be edited without adding to or
            // removing from the source lists. QuestionTypeLevelList, for the question and for each
            // child, is assigned directly and so shared.
            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist question = new
                    AddQuestion.GetQuestionAddReq.Questionlist();
            #region 基本信息
            question.questionId = detail.questionId;
            question.questioncode = detail.questioncode;
            question.title = detail.title;
            question.creator = detail.creator;
            question.typelevel = detail.typelevel;
            question.typelevelName = detail.typelevelName;
            question.typelevellabelid = detail.typelevellabelid;
            question.typelevellabelname = detail.typelevellabelname;
            question.sequenceRelated = detail.sequenceRelated;
            // The label id and name just copied are overridden from the selected combo item when
            // it is a ComboBoxItemcs with a non-null Value, e.g. Value 12 gives id "12". If the
            // selection is not a ComboBoxItemcs, including null, both are cleared to ""; if it is
            // one but Value is null, the copied values stay.
            if (detail.SelectCmbBoxItem is ComboBoxItemcs)
            {
                if ((detail.SelectCmbBoxItem as ComboBoxItemcs).Value != null)
                {
                    question.typelevellabelid = (detail.SelectCmbBoxItem as ComboBoxItemcs).Value.ToString();
                    question.typelevellabelname = (detail.SelectCmbBoxItem as ComboBoxItemcs).Text;
                }
            }
            else
            {
                question.typelevellabelid = "";
                question.typelevellabelname = "";
            }
            question.degree = detail.degree;
            question.term = detail.term;
            question.subjectid = detail.subjectid;
            question.studylevelid = detail.studylevelid;
            question.status = detail.status;
            question.sourceid = detail.sourceid;
            question.sharerange = detail.sharerange;
            // A null or empty sharerange defaults to "2", so the copy always carries some share
            // range.
            if (string.IsNullOrEmpty(question.sharerange))
            {
                question.sharerange = "2";
            }
            question.paragraphid = detail.paragraphid;
            question.numprow = detail.numprow;
            question.note = detail.note;
            question.keyword = detail.keyword;
            question.grade = detail.grade;
            question.editiontypeid = detail.editiontypeid;
            // degree is assigned a second time from the same source field, so the value is the
            // same as the earlier assignment.
            question.degree = detail.degree;
            question.defaultscore = detail.defaultscore;
            question.discrimination = detail.discrimination;
            // Only null becomes "0"; an empty string is kept as it is.
            question.isautomark = detail.isautomark==null?"0":detail.isautomark;
            question.rowlable = detail.rowlable;
            question.rowlableAbcd = detail.rowlableAbcd;
            question.rowlableNumeral = detail.rowlableNumeral;
            question.rowlableRomanNumeral = detail.rowlableRomanNumeral;
            question.itemEmpty = detail.itemEmpty;
            question.background = detail.background;
            question.QuestionTypeLevelList = detail.QuestionTypeLevelList;
            question.cycleNum = detail.cycleNum;
            question.CycleNumSetting = detail.CycleNumSetting;
            // When the cycle setting is off, cycleNum is forced to "0" whatever count was copied,
            // so the copy never carries a count with the setting disabled.
            // ConvertQuestionDetailToQuestionAdd keeps the same pairing from the other side.
            if (question.CycleNumSetting == false)
            {
                question.cycleNum = "0";
            }
            #endregion
            #region 选项
            // Options are copied into a new collection with sequenceno, content, colNo, height and
            // width; when detail has none, itemlist keeps the new object's default.
            if (detail.itemlist != null && detail.itemlist.Count>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                foreach (var option in detail.itemlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                    newItem.sequenceno = option.sequenceno;
                    newItem.content = option.content;
                    newItem.colNo = option.colNo;
                    newItem.height = option.height;
                    newItem.width = option.width;
                    itemlist.Add(newItem);
                }
                question.itemlist = itemlist;
            }
            #endregion
            #region 答案
            // Answers are copied into a new List carrying sequenceno, score and content for each
            // entry.
            if (detail.answerlist != null && detail.answerlist.Count > 0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                    new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                foreach (var answer in detail.answerlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist newAnswer = 
                        new AddQuestion.GetQuestionAddReq.Answerlist();
                    newAnswer.sequenceno = answer.sequenceno;
                    newAnswer.score = answer.score;
                    newAnswer.content = answer.content;
                    answerlist.Add(newAnswer);
                }
                question.answerlist = answerlist;
            }
            #endregion
            #region 文件
            // Attached files here carry only filename, localpath, size and type; other file fields
            // stay at their defaults on the copy.
            if (detail.filelist != null && detail.filelist.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                    filelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                foreach (var file in detail.filelist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                        new AddQuestion.GetQuestionAddReq.Filelist();
                    newNote.filename = file.filename;
                    newNote.localpath = file.localpath;
                    newNote.size = file.size;
                    newNote.type = file.type;
                    filelist.Add(newNote);
                }
                question.filelist = filelist;
            }
            // Note files carry isCanDelete, isPlayState and islocalfile as well as the path
            // fields, so their state flags survive the copy.
            if (detail.noteFileList != null && detail.noteFileList.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                    notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                foreach (var noteFile in detail.noteFileList)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                        new AddQuestion.GetQuestionAddReq.NoteFileList();
                    newNote.filename = noteFile.filename;
                    newNote.isCanDelete = noteFile.isCanDelete;//此处因为目前只有主观试题有图片和附件所有先添加这个字段
                    newNote.isPlayState = noteFile.isPlayState;
                    newNote.islocalfile = noteFile.islocalfile;
                    newNote.localpath = noteFile.localpath;
                    newNote.size = noteFile.size;
                    newNote.type = noteFile.type;
                    notefilelist.Add(newNote);
                }
                question.noteFileList = notefilelist;
            } 
            #endregion
            #region 子题
            // Each child is rebuilt with options and answers as arrays and file lists as new
            // collections; child note files and files carry only filename, localpath, size and
            // type.
            if (detail.childquestionlist != null && detail.childquestionlist.Length > 0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist>
                    childQuestionlist =
                    new List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist>();
                foreach (var item in detail.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist child = 
                        new RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist();
                    // Child scalars are copied one by one; fields not listed here keep the
                    // Childquestionlist default on the copied child.
                    child.title = item.title;
                    child.typelevel = item.typelevel;
                    child.numprow = item.numprow;
                    child.note = item.note;
                    child.defaultscore = item.defaultscore;
                    child.isautomark = item.isautomark;
                    child.typelevellabelid = item.typelevellabelid;
                    child.rowlable= item.rowlable;
                    child.rowlableAbcd = item.rowlableAbcd;
                    child.rowlableNumeral = item.rowlableNumeral;
                    child.rowlableRomanNumeral = item.rowlableRomanNumeral;
                    child.QuestionTypeLevelList = item.QuestionTypeLevelList;
                    child.sequenceRelated = item.sequenceRelated;
                    if (item.itemlist != null && item.itemlist.Length>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                        foreach (var option in item.itemlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                            newItem.sequenceno = option.sequenceno;
                            newItem.content = option.content;
                            newItem.colNo = option.colNo;
                            newItem.height = option.height;
                            newItem.width = option.width;
                            itemlist.Add(newItem);
                        }
                        child.itemlist = itemlist.ToArray();
                    }
                    if (item.answerlist != null && item.answerlist.Length > 0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                            new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                        foreach (var answer in item.answerlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist newAnswer = 
                                new AddQuestion.GetQuestionAddReq.Answerlist();
                            newAnswer.sequenceno = answer.sequenceno;
                            newAnswer.score = answer.score;
                            newAnswer.content = answer.content;
                            answerlist.Add(newAnswer);
                        }
                        child.answerlist = answerlist.ToArray();
                    }
                    if (item.noteFileList != null && item.noteFileList.Count > 0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                            notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                        foreach (var noteFile in item.noteFileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                                new AddQuestion.GetQuestionAddReq.NoteFileList();
                            newNote.filename = noteFile.filename;
                            newNote.localpath = noteFile.localpath;
                            newNote.size = noteFile.size;
                            newNote.type = noteFile.type;
                            notefilelist.Add(newNote);
                        }
                        child.noteFileList = notefilelist;
                    }
                    if (item.filelist != null && item.filelist.Count > 0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                            filelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                        foreach (var file in item.filelist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                                new AddQuestion.GetQuestionAddReq.Filelist();
                            newNote.filename = file.filename;
                            newNote.localpath = file.localpath;
                            newNote.size = file.size;
                            newNote.type = file.type;
                            filelist.Add(newNote);
                        }
                        child.filelist = filelist;
                    }
                    childQuestionlist.Add(child);
                }
                question.childquestionlist = childQuestionlist.ToArray();
            } 
            #endregion
            #region 知识点集合
            // Knowledge points are rebuilt with id and name only, into a new collection; when the
            // source is empty, knowledgelist keeps its default.
            if (CollectionUtils.IsNotEmpty(detail.knowledgelist))
            {
                var knowledges = new ObservableCollection<Knowledgelist>();
                foreach (var knowledgelist in detail.knowledgelist)
                {
                    var knowledge = new Knowledgelist
                    {
                        knowledgeId = knowledgelist.knowledgeId,
                        knowledgeName = knowledgelist.knowledgeName
                    };
                    knowledges.Add(knowledge);
                }
                question.knowledgelist = knowledges;
            }
            #endregion
            // The returned object is independent of detail except for the lists assigned directly
            // above.
            return question;
        }

        /// <summary>
        /// 将试题详细转换为试题添加
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist
            ConvertQuestionDetailToQuestionAdd(RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question detail)
        {
            // Maps a question detail response onto an add-request Questionlist, used here as an
            // editable form. Options and answers are always non-null afterwards, and file paths
            // are rewritten by the server-URL rule below.
            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist question = new
                    AddQuestion.GetQuestionAddReq.Questionlist();
            question.questionId = detail.questionid;
            question.title = detail.title;
            question.typelevel = detail.typelevel;
            question.typelevellabelid = detail.typelevellabelid;
            question.typelevelName = detail.typelevelname;
            question.typelevellabelname = detail.typelevellabelname;
            question.term = detail.term;
            question.subjectid = detail.subjectid;
            question.studylevelid = detail.studylevelid;
            question.status = detail.status;
            question.statusname = detail.statusname;
            question.sourceid = detail.sourceid;
            question.sharerange = detail.sharerange;
            question.paragraphid = detail.paragraphid;
            question.numprow = detail.numprow;
            question.note = detail.note;
            question.keyword = detail.keyword;
            question.grade = detail.grade;
            question.editiontypeid = detail.editiontypeid;
            question.degree = detail.degree;
            // The response holds a numeric score, turned into the form's string field with
            // ToString, so the text follows the current culture's number format.
            question.defaultscore = detail.defaultscore.ToString();
            question.discrimination = detail.discrimination;
            question.isautomark = detail.isautomark;
            question.rowlable = detail.rowlable;
            question.background = detail.background;
            question.questioncode = detail.questioncode;

            // version is set only when the text is non-empty and parses as a double under the
            // current culture, e.g. "1.5" gives 1.5 where '.' is the decimal separator; anything
            // else leaves the Questionlist default.
            if (!string.IsNullOrEmpty(detail.version))
            {
                double version;
                var result = Double.TryParse(detail.version, out version);
                if (result)
                {
                    question.version = version;
                }
            }

            // A positive cycleNum becomes its string form with CycleNumSetting true; zero or a
            // negative value becomes "0" with the setting false.
            if (detail.cycleNum > 0)
            {
                question.cycleNum = detail.cycleNum.ToString();
                question.CycleNumSetting = true;
            }
            else
            {
                question.cycleNum = "0";
                question.CycleNumSetting = false;
            }

            question.sequenceRelated = detail.sequenceRelated;
            question.creator = detail.creator;

            // itemlist is always set, to an empty collection when the response has no options, so
            // it is never null after this call; options carry sequenceno, content and colNo only.
            if (detail.itemlist != null && detail.itemlist.Length>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                foreach (var option in detail.itemlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                    newItem.sequenceno = option.sequenceno;
                    newItem.content = option.content;
                    newItem.colNo = option.colNo;
                    itemlist.Add(newItem);
                }
                question.itemlist = itemlist;
            }
            else
            {
                question.itemlist =
                    new ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist>();
            }

            // answerlist is likewise always set, empty when the response has none.
            if (detail.answerlist != null && detail.answerlist.Length>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                    new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                foreach (var item in detail.answerlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist detailAnswer = new
                        AddQuestion.GetQuestionAddReq.Answerlist();
                    detailAnswer.sequenceno = item.sequenceno;
                    detailAnswer.score = item.score;
                    detailAnswer.content = item.content;
                    answerlist.Add(detailAnswer);
                }
                question.answerlist = answerlist;
            }
            else
            {
                question.answerlist = new List<AddQuestion.GetQuestionAddReq.Answerlist>();
            }

            if (detail.filelist != null && detail.filelist.Count>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                    filelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                foreach (var file in detail.filelist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                        new AddQuestion.GetQuestionAddReq.Filelist();
                    newNote.filename = file.filename;
                    // islocalfile becomes true only when localpath is an absolute URI that does
                    // not contain DlsRedirectURL; otherwise it keeps the Filelist default.
                    // localpath must be non-null, since Contains and Replace are called on it.
                    if (UriHelper.IsAbsoluteUri(file.localpath))
                    {
                        if (!file.localpath.Contains(ServerUriService.DlsRedirectURL))
                        {
                            //在此处如果包含dls+重定向Url说明文件存储在备课系统服务器上
                            newNote.islocalfile = true;//文件存储在云端
                        }
                    }
                    // Every occurrence of DlsRedirectURL is removed from the stored path, e.g.
                    // DlsRedirectURL followed by "a/b.png" becomes "a/b.png"; paths without it are
                    // kept as they are.
                    newNote.localpath = file.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                    newNote.size = file.size;
                    newNote.type = file.type;
                    //备课文件来源标识，默认为0，指本地文件，1代表已购文件，2代表新备教材文件,3 各科资源文件include
                    newNote.fileSourceFlag = file.fileSourceFlag;
                    // fileSourceFlag and streamPath are carried only for top-level files; note
                    // files and child files below do not copy them.
                    newNote.streamPath = file.streamPath;
                    filelist.Add(newNote);
                }
                question.filelist = filelist;
            }

            if (detail.noteFileList != null && detail.noteFileList.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                    notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                foreach (var noteFile in detail.noteFileList)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                        new AddQuestion.GetQuestionAddReq.NoteFileList();
                    // Note files use the same absolute-URI and DlsRedirectURL test for
                    // islocalfile, and the same prefix removal on localpath.
                    if (UriHelper.IsAbsoluteUri(noteFile.localpath))
                    {
                        if (!noteFile.localpath.Contains(ServerUriService.DlsRedirectURL))
                        {
                            //在此处如果包含dls+重定向Url说明文件存储在备课系统服务器上
                            newNote.islocalfile = true;//文件存储在云端
                        }
                    }
                    newNote.filename = noteFile.filename;
                    newNote.localpath = noteFile.localpath.Replace(ServerUriService.DlsRedirectURL, ""); 
                    newNote.size = noteFile.size;
                    newNote.type = noteFile.type;
                    notefilelist.Add(newNote);
                }
                question.noteFileList = notefilelist;
            }

            // Children are rebuilt with the score turned into text, isAutoMark read into
            // isautomark, and options and answers set to empty arrays when absent, so neither is
            // null on any child.
            if (detail.childquestionlist != null && detail.childquestionlist.Count>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist>
                    childQuestionlist =
                    new List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist>();
                foreach (var item in detail.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist child = new
                        AddQuestion.GetQuestionAddReq.Childquestionlist();
                    child.title = item.title;
                    child.typelevel = item.typelevel;
                    child.typelevelName = item.typelevelname;
                    child.numprow = item.numprow;
                    child.note = item.note;
                    child.defaultscore = item.defaultscore.ToString();
                    child.isautomark = item.isAutoMark;
                    child.typelevellabelid = item.typelevellabelid;
                    child.typelevellabelname = item.typelevellabelname;
                    child.rowlable = item.rowlable;
                    child.itemEmpty = item.itemEmpty;
                    child.sequenceRelated = item.sequenceRelated;
                    if (item.itemlist!=null && item.itemlist.Length>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist> itemlist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Itemlist>();
                        foreach (var option in item.itemlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist newItem = new AddQuestion.GetQuestionAddReq.Itemlist();
                            newItem.sequenceno = option.sequenceno;
                            newItem.content = option.content;
                            newItem.colNo = option.colNo;
                            itemlist.Add(newItem);
                        }
                        child.itemlist = itemlist.ToArray();
                    }
                    else
                    {
                        child.itemlist = new RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist[0];
                    }
                    if (item.answerlist != null && item.answerlist.Length>0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist> answerlist =
                            new List<AddQuestion.GetQuestionAddReq.Answerlist>();
                        foreach (var answer in item.answerlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist newAnswer = new
                                AddQuestion.GetQuestionAddReq.Answerlist();
                            newAnswer.sequenceno = answer.sequenceno;
                            newAnswer.score = answer.score;
                            newAnswer.content = answer.content;
                            answerlist.Add(newAnswer);
                        }
                        child.answerlist = answerlist.ToArray();
                    }
                    else
                    {
                        child.answerlist = new AddQuestion.GetQuestionAddReq.Answerlist[0];
                    }
                    if (item.noteFileList != null && item.noteFileList.Count>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList>
                            notefilelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.NoteFileList>();
                        foreach (var noteFile in item.noteFileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList newNote =
                                new AddQuestion.GetQuestionAddReq.NoteFileList();
                            // Child note files and files use the same islocalfile rule and
                            // DlsRedirectURL removal as the top-level lists; child files are read
                            // from fileList.
                            if (UriHelper.IsAbsoluteUri(noteFile.localpath))
                            {
                                if (!noteFile.localpath.Contains(ServerUriService.DlsRedirectURL))
                                {
                                    //在此处如果包含dls+重定向Url说明文件存储在备课系统服务器上
                                    newNote.islocalfile = true;//文件存储在云端
                                }
                            }
                            newNote.filename = noteFile.filename;
                            newNote.localpath = noteFile.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                            newNote.size = noteFile.size;
                            newNote.type = noteFile.type;
                            notefilelist.Add(newNote);
                        }
                        child.noteFileList = notefilelist;
                    }
                    if (item.fileList != null && item.fileList.Count > 0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist>
                            filelist = new ObservableCollection<AddQuestion.GetQuestionAddReq.Filelist>();
                        foreach (var file in item.fileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist newNote =
                                new AddQuestion.GetQuestionAddReq.Filelist();
                            if (UriHelper.IsAbsoluteUri(file.localpath))
                            {
                                if (!file.localpath.Contains(ServerUriService.DlsRedirectURL))
                                {
                                    //在此处如果包含dls+重定向Url说明文件存储在备课系统服务器上
                                    newNote.islocalfile = true;//文件存储在云端
                                }
                            }
                            newNote.filename = file.filename;
                            newNote.localpath = file.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                            newNote.size = file.size;
                            newNote.type = file.type;
                            filelist.Add(newNote);
                        }
                        child.filelist = filelist;
                    }
                    childQuestionlist.Add(child);
                }
                question.childquestionlist = childQuestionlist.ToArray();
            }
            #region 知识点集合
            // Knowledge points carry id and name, rebuilt into a new collection; when the response
            // has none, knowledgelist keeps its default.
            if (CollectionUtils.IsNotEmpty(detail.knowledgelist))
            {
                var knowledges = new ObservableCollection<Knowledgelist>();
                foreach (var knowledgelist in detail.knowledgelist)
                {
                    var knowledge = new Knowledgelist
                    {
                        knowledgeId = knowledgelist.knowledgeId,
                        knowledgeName = knowledgelist.knowledgeName
                    };
                    knowledges.Add(knowledge);
                }
                question.knowledgelist = knowledges;
            }
            #endregion
            // Every teaching material gets a non-null chapterlist, empty when the source has no
            // chapters; names come from the response's lowercase name fields.
            if (detail.teachingmateriallist != null && detail.teachingmateriallist.Count > 0)
            {
                question.teachingmateriallist =
                    new List<AddQuestion.GetQuestionAddReq.TeachingMaterialInfo>();
                foreach (var teachingMaterial in detail.teachingmateriallist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo
                        newTameshiInfo =
                            new RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo();
                    newTameshiInfo.teachingmaterialid = teachingMaterial.teachingmaterialid;
                    newTameshiInfo.teachingmaterialName = teachingMaterial.teachingmaterialname;
                    newTameshiInfo.chapterlist =
                    new List<AddQuestion.GetQuestionAddReq.ChapterInfo>();
                    if (teachingMaterial.chapterlist != null && teachingMaterial.chapterlist.Count > 0)
                    {
                        foreach (var chapter in teachingMaterial.chapterlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.ChapterInfo chapterInfo =
                            new AddQuestion.GetQuestionAddReq.ChapterInfo();
                            chapterInfo.chapterid = chapter.chapterid;
                            chapterInfo.chapterName = chapter.chaptername;
                            newTameshiInfo.chapterlist.Add(chapterInfo);
                        }
                    }
                    question.teachingmateriallist.Add(newTameshiInfo);
                }
            }

            return question;
        }

        /// <summary>
        /// 试题添加转换为试题编辑
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static ModifyQuestionReq.Question ConvertQuestionAddToQuestionEdit(AddQuestion.GetQuestionAddReq.Questionlist detail)
        {
            // Maps the add-form Questionlist onto a modify request. Options, answers and files
            // become arrays; knowledge points keep only their ids, and top-level file paths are
            // passed unchanged.
            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Question question = new
                    ModifyQuestionReq.Question();
            question.title = detail.title;
            question.questionCode = detail.questioncode;
            question.typelevel = detail.typelevel;
            question.typelevellabelid = detail.typelevellabelid;
            question.typelevellabelname = detail.typelevellabelname;
            question.term = detail.term;
            question.subjectid = detail.subjectid;
            question.studylevelid = detail.studylevelid;
            question.status = detail.status;
            question.sourceid = detail.sourceid;
            question.shareRange = detail.sharerange;
            question.paragraphid = detail.paragraphid;
            question.numprow = detail.numprow;
            question.note = detail.note;
            question.keyword = detail.keyword;
            question.grade = detail.grade;
            question.editiontypeid = detail.editiontypeid;
            question.degree = detail.degree;
            // Double.Parse uses the current culture and throws when defaultscore is null or not a
            // number, e.g. "2.5" gives 2.5 but "" throws; the same holds for each child's score
            // below.
            question.defaultscore = Double.Parse(detail.defaultscore);
            question.discrimination = detail.discrimination;
            // teachingmateriallist is assigned directly, so the request and the form share one
            // list object.
            question.teachingmateriallist = detail.teachingmateriallist;
            question.isautomark = detail.isautomark;
            question.rowlable = detail.rowlable;
            question.itemEmpty = detail.itemEmpty;
            question.background = detail.background;
            question.creatorId = detail.creatorId;
            question.CreatorName = detail.CreatorName;
            // cycleNum is passed as it stands in the form; CycleNumSetting is not consulted here.
            question.cycleNum = detail.cycleNum;
            question.sequenceRelated = detail.sequenceRelated;
            // Options carry width and height along with sequenceno, content and colNo, and are
            // stored as an array.
            if (detail.itemlist != null && detail.itemlist.Count>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist> itemlist = new ObservableCollection<ModifyQuestionReq.Itemlist>();
                foreach (var option in detail.itemlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist newItem = new
                        ModifyQuestionReq.Itemlist();
                    newItem.sequenceno = option.sequenceno;
                    newItem.content = option.content;
                    newItem.colNo = option.colNo;
                    newItem.width = option.width;
                    newItem.height = option.height;
                    itemlist.Add(newItem);
                }
                question.itemlist = itemlist.ToArray();
            }
            if (detail.answerlist != null && detail.answerlist.Count>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist> answerlist =
                    new List<ModifyQuestionReq.Answerlist>();
                foreach (var item in detail.answerlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist detailAnswer = new
                        ModifyQuestionReq.Answerlist();
                    detailAnswer.sequenceno = item.sequenceno;
                    detailAnswer.score = item.score;
                    detailAnswer.content = item.content;
                    answerlist.Add(detailAnswer);
                }
                question.answerlist = answerlist.ToArray();
            }
            // Top-level files keep their localpath unchanged and carry fileSourceFlag; child files
            // below instead have ApacheUrl removed from their paths.
            if (detail.filelist != null && detail.filelist.Count > 0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist>
                    filelist = new List<ModifyQuestionReq.Filelist>();
                foreach (var file in detail.filelist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist newNote =
                        new ModifyQuestionReq.Filelist();
                    newNote.filename = file.filename;
                    newNote.localpath = file.localpath;
                    newNote.size = file.size;
                    newNote.type = file.type;
                    //备课文件来源标识，默认为0，指本地文件，1代表已购文件，2代表新备教材文件,3 各科资源文件include
                    newNote.fileSourceFlag = file.fileSourceFlag;
                    filelist.Add(newNote);
                }
                question.filelist = filelist.ToArray();
            }
            if (detail.childquestionlist != null && detail.childquestionlist.Length>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Childquestionlist>
                    childQuestionlist =
                    new List<ModifyQuestionReq.Childquestionlist>();
                foreach (var item in detail.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Childquestionlist child = new
                        ModifyQuestionReq.Childquestionlist();

                    child.title = item.title;
                    child.typelevel = item.typelevel;
                    child.numprow = item.numprow;
                    child.note = item.note;
                    child.defaultscore = double.Parse(item.defaultscore);
                    child.isautomark = item.isautomark;
                    child.typelevellabelid = item.typelevellabelid;
                    // The child's label name is stored in offLineTypelevellabelname, not in a
                    // field of the same name.
                    child.offLineTypelevellabelname = item.typelevellabelname;
                    child.rowlable = item.rowlable;
                    child.itemEmpty = item.itemEmpty;
                    child.sequenceRelated = item.sequenceRelated;
                    if (item.itemlist!=null && item.itemlist.Length>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist> itemlist = new ObservableCollection<ModifyQuestionReq.Itemlist>();
                        foreach (var option in item.itemlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist newItem = 
                                new ModifyQuestionReq.Itemlist();
                            newItem.sequenceno = option.sequenceno;
                            newItem.content = option.content;
                            newItem.colNo = option.colNo;
                            newItem.height = option.height;
                            newItem.width = option.width;
                            itemlist.Add(newItem);
                        }
                        child.itemlist = itemlist.ToArray();
                    }
                    if (item.answerlist != null && item.answerlist.Length>0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist> answerlist =
                            new List<ModifyQuestionReq.Answerlist>();
                        foreach (var answer in item.answerlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist newAnswer = new
                                ModifyQuestionReq.Answerlist();
                            newAnswer.sequenceno = answer.sequenceno;
                            newAnswer.score = answer.score;
                            newAnswer.content = answer.content;
                            answerlist.Add(newAnswer);
                        }
                        child.answerlist = answerlist.ToArray();
                    }
                    if (item.noteFileList != null && item.noteFileList.Count > 0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList>
                            notefilelist = new ObservableCollection<ModifyQuestionReq.NoteFileList>();
                        foreach (var noteFile in item.noteFileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList newNote =
                                new ModifyQuestionReq.NoteFileList();
                            newNote.filename = noteFile.filename;
                            // Child paths have every ApacheUrl occurrence removed, not
                            // DlsRedirectURL as in the detail-based converters; localpath must be
                            // non-null since Replace is called on it.
                            newNote.localpath = noteFile.localpath.Replace(ServerUriService.ApacheUrl, "");
                            newNote.size = noteFile.size;
                            newNote.type = noteFile.type;
                            notefilelist.Add(newNote);
                        }
                        child.noteFileList = notefilelist;
                    }
                    if (item.filelist != null && item.filelist.Count > 0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist>
                            filelist = new List<ModifyQuestionReq.Filelist>();
                        foreach (var file in item.filelist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist newNote =
                                new ModifyQuestionReq.Filelist();
                            newNote.filename = file.filename;
                            newNote.localpath = file.localpath.Replace(ServerUriService.ApacheUrl, "");
                            newNote.size = file.size;
                            newNote.type = file.type;
                            filelist.Add(newNote);
                        }
                        child.filelist = filelist;
                    }
                    childQuestionlist.Add(child);
                }
                question.childquestionlist = childQuestionlist.ToArray();
            }
            // Only knowledgeId is carried; the knowledge name is left unset on the request
            // entries.
            if (CollectionUtils.IsNotEmpty(detail.knowledgelist))
            {
                var knowledgelists = new List<Knowledgelist>();
                foreach (var item in detail.knowledgelist)
                {
                    Knowledgelist knowledgelist = new Knowledgelist
                    {
                        knowledgeId =item.knowledgeId
                        
                    };
                    knowledgelists.Add(knowledgelist);
                }
                question.knowledgelist = knowledgelists.ToObservableCollection();
            }
            // Top-level note files are handled last, with paths unchanged and only filename,
            // localpath, size and type copied.
            if (detail.noteFileList != null && detail.noteFileList.Count > 0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList>
                    notefilelist = new ObservableCollection<ModifyQuestionReq.NoteFileList>();
                foreach (var noteFile in detail.noteFileList)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList newNote =
                        new ModifyQuestionReq.NoteFileList();
                    newNote.filename = noteFile.filename;
                    newNote.localpath = noteFile.localpath;
                    newNote.size = noteFile.size;
                    newNote.type = noteFile.type;
                    notefilelist.Add(newNote);
                }
                question.noteFileList = notefilelist;
            }
            return question;
        }

        /// <summary>
        /// 将试题详细转换为编辑试题
        /// </summary>
        /// <param name="detail"></param>
        /// <returns></returns>
        public static ModifyQuestionReq.Question ConvertQuestionDetailToQuestionModify(RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question detail)
        {
            // Maps a detail response straight onto a modify request without the add-form step;
            // questionid is carried and the numeric defaultscore is assigned without parsing.
            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Question question = new
                    ModifyQuestionReq.Question();
            question.questionid = detail.questionid;
            question.questionCode = detail.questioncode;
            question.title = detail.title;
            question.typelevel = detail.typelevel;
            question.typelevellabelid = detail.typelevellabelid;
            question.typelevellabelname = detail.typelevellabelname;
            question.term = detail.term;
            question.subjectid = detail.subjectid;
            question.studylevelid = detail.studylevelid;
            question.status = detail.status;
            question.sourceid = detail.sourceid;
            question.sharerange = detail.sharerange;
            question.paragraphid = detail.paragraphid;
            question.numprow = detail.numprow;
            question.note = detail.note;
            question.keyword = detail.keyword;
            question.grade = detail.grade;
            question.editiontypeid = detail.editiontypeid;
            question.degree = detail.degree;
            question.defaultscore = detail.defaultscore;
            question.discrimination = detail.discrimination;
            question.isautomark = detail.isautomark;
            question.rowlable = detail.rowlable;
            question.itemEmpty = detail.itemEmpty;
            question.background = detail.background;
            // Teaching materials are rebuilt, with each chapterlist non-null and empty when the
            // source has no chapters.
            if (detail.teachingmateriallist != null && detail.teachingmateriallist.Count>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo>
                    knowlegelist =
                    new List<AddQuestion.GetQuestionAddReq.TeachingMaterialInfo>();
                foreach (var teachingMaterial in detail.teachingmateriallist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo
                        newTameshiInfo =
                            new RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo();
                    newTameshiInfo.teachingmaterialid = teachingMaterial.teachingmaterialid;
                    newTameshiInfo.teachingmaterialName = teachingMaterial.teachingmaterialname;
                    newTameshiInfo.chapterlist =
                    new List<AddQuestion.GetQuestionAddReq.ChapterInfo>();
                    if (teachingMaterial.chapterlist != null && teachingMaterial.chapterlist.Count > 0)
                    {
                        foreach (var chapter in teachingMaterial.chapterlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.ChapterInfo temp =
                                new AddQuestion.GetQuestionAddReq.ChapterInfo();
                            temp.chapterid = chapter.chapterid;
                            temp.chapterName = chapter.chaptername;
                            newTameshiInfo.chapterlist.Add(temp);
                        }
                    }
                    knowlegelist.Add(newTameshiInfo);
                }
                question.teachingmateriallist = knowlegelist;
            }
            // As in ConvertQuestionAddToQuestionEdit, only knowledgeId is kept for each knowledge
            // point.
            if (CollectionUtils.IsNotEmpty(detail.knowledgelist))
            {
                var knowledgelists = new List<Knowledgelist>();
                foreach (var item in detail.knowledgelist)
                {
                    Knowledgelist knowledgelist = new Knowledgelist
                    {
                        knowledgeId = item.knowledgeId

                    };
                    knowledgelists.Add(knowledgelist);
                }
                question.knowledgelist = knowledgelists.ToObservableCollection();
            }
            // Options carry width and height and end up as an array; when the response has none,
            // itemlist keeps the request default.
            if (detail.itemlist != null && detail.itemlist.Length>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist> itemlist =
                    new ObservableCollection<ModifyQuestionReq.Itemlist>();
                foreach (var option in detail.itemlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist newItem = new
                        ModifyQuestionReq.Itemlist();
                    newItem.sequenceno = option.sequenceno;
                    newItem.content = option.content;
                    newItem.colNo = option.colNo;
                    newItem.width = option.width;
                    newItem.height = option.height;
                    itemlist.Add(newItem);
                }
                question.itemlist = itemlist.ToArray();
            }
            if (detail.answerlist != null && detail.answerlist.Length>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist>
                    answerlist = new List<ModifyQuestionReq.Answerlist>();
                foreach (var item in detail.answerlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist detailAnswer = new
                        ModifyQuestionReq.Answerlist();
                    detailAnswer.sequenceno = item.sequenceno;
                    detailAnswer.score = item.score;
                    detailAnswer.content = item.content;
                    answerlist.Add(detailAnswer);
                }
                question.answerlist = answerlist.ToArray();
            }
            // File paths have every DlsRedirectURL occurrence removed and fileSourceFlag is kept;
            // unlike ConvertQuestionDetailToQuestionAdd, no islocalfile value is set here.
            if (detail.filelist != null && detail.filelist.Count>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist>
                    filelist = new List<ModifyQuestionReq.Filelist>();
                foreach (var file in detail.filelist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist newNote =
                        new ModifyQuestionReq.Filelist();
                    newNote.filename = file.filename;
                    newNote.localpath = file.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                    newNote.size = file.size;
                    newNote.type = file.type;
                    newNote.fileSourceFlag = file.fileSourceFlag;
                    filelist.Add(newNote);
                }
                question.filelist = filelist.ToArray();
            }
            if (detail.noteFileList != null && detail.noteFileList.Count>0)
            {
                ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList>
                    notefilelist = new ObservableCollection<ModifyQuestionReq.NoteFileList>();
                foreach (var noteFile in detail.noteFileList)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList newNote =
                        new ModifyQuestionReq.NoteFileList();
                    newNote.filename = noteFile.filename;
                    newNote.localpath = noteFile.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                    newNote.size = noteFile.size;
                    newNote.type = noteFile.type;
                    notefilelist.Add(newNote);
                }
                question.noteFileList = notefilelist;
            }
            // Children are copied with their numeric score as is; their note file and file paths
            // get the same DlsRedirectURL removal, with child files read from fileList.
            if (detail.childquestionlist != null && detail.childquestionlist.Count>0)
            {
                List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Childquestionlist>
                    childQuestionlist =
                    new List<ModifyQuestionReq.Childquestionlist>();
                foreach (var item in detail.childquestionlist)
                {
                    RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Childquestionlist child = new
                        ModifyQuestionReq.Childquestionlist();
                    child.title = item.title;
                    child.typelevel = item.typelevel;
                    child.numprow = item.numprow;
                    child.note = item.note;
                    child.defaultscore = item.defaultscore;
                    child.isautomark = item.isAutoMark;
                    child.typelevellabelid = item.typelevellabelid;
                    child.rowlable = item.rowlable;
                    child.itemEmpty = item.itemEmpty;
                    if (item.itemlist != null && item.itemlist.Length>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist> itemlist = new ObservableCollection<ModifyQuestionReq.Itemlist>();
                        foreach (var option in item.itemlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Itemlist newItem =
                                new ModifyQuestionReq.Itemlist();
                            newItem.sequenceno = option.sequenceno;
                            newItem.content = option.content;
                            newItem.colNo = option.colNo;
                            newItem.height = option.height;
                            newItem.width = option.width;
                            itemlist.Add(newItem);
                        }
                        child.itemlist = itemlist.ToArray();
                    }
                    if (item.answerlist != null && item.answerlist.Length>0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist> answerlist =
                            new List<ModifyQuestionReq.Answerlist>();
                        foreach (var answer in item.answerlist)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Answerlist newAnswer =
                                new ModifyQuestionReq.Answerlist();
                            newAnswer.sequenceno = answer.sequenceno;
                            newAnswer.score = answer.score;
                            newAnswer.content = answer.content;
                            answerlist.Add(newAnswer);
                        }
                        child.answerlist = answerlist.ToArray();
                    }
                    if (item.noteFileList != null && item.noteFileList.Count>0)
                    {
                        ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList>
                            notefilelist =
                            new ObservableCollection<ModifyQuestionReq.NoteFileList>();
                        foreach (var noteFile in item.noteFileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.NoteFileList newNote =
                                new ModifyQuestionReq.NoteFileList();
                            newNote.filename = noteFile.filename;
                            newNote.localpath = noteFile.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                            newNote.size = noteFile.size;
                            newNote.type = noteFile.type;
                            notefilelist.Add(newNote);
                        }
                        child.noteFileList = notefilelist;
                    }
                    if (item.fileList != null && item.fileList.Count>0)
                    {
                        List<RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist>
                            filelist =new List<ModifyQuestionReq.Filelist>();
                        foreach (var file in item.fileList)
                        {
                            RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion.ModifyQuestionReq.Filelist newNote =
                                new ModifyQuestionReq.Filelist();
                            newNote.filename = file.filename;
                            newNote.localpath = file.localpath.Replace(ServerUriService.DlsRedirectURL, "");
                            newNote.size = file.size;
                            newNote.type = file.type;
                            filelist.Add(newNote);
                        }
                        child.filelist = filelist;
                    }
                    childQuestionlist.Add(child);
                }
                question.childquestionlist = childQuestionlist.ToArray();
            }
            return question;
        }
        #endregion

        #region 子题转换
        /// <summary>
        /// 将子题转换为试题详细集合
        /// </summary>
        /// <param name="childQuestionList">子题集合</param>
        /// <param name="parentQuestionId">父题Id</param>
        /// <returns></returns>
        public static ObservableCollection<QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> ConvertChildQuestion(
            ObservableCollection<QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist> childQuestionList,string parentQuestionId,
            string parentQuestionSequence)
        {
            // Always returns a collection, empty when the input is null or empty, with one
            // question per child in input order.
            ObservableCollection<QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> result = new ObservableCollection<QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            if(childQuestionList != null && childQuestionList.Count>0)
            {
                foreach(var child in childQuestionList)
                {
                    QuestionManager.QuestionDetail.GetQuestionDetailResp.Question question = new QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();
                    // IsChild, ParentQuestionId and ParentQuestionSequence link each result back
                    // to its parent; the child's id becomes questionid.
                    question.IsChild = true;
                    question.ParentQuestionId = parentQuestionId;
                    question.questionid = child.childid;
                    question.title = child.title;
                    question.defaultscore = child.defaultscore;
                    question.note = child.note;
                    question.typelevel = child.typelevel;
                    question.typelevelname = child.typelevelname;
                    question.typelevellabelid = child.typelevellabelid;
                    question.typelevellabelname = child.typelevellabelname;
                    question.wrongNum = child.wrongNum;
                    // Missing counts default to "0" followed by the language's People text, so the
                    // screen always shows a count with its unit.
                    if(string.IsNullOrEmpty(child.wrongNum))
                    {
                        question.wrongNum = "0"+GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_People;
                    }
                    question.rightNum = child.rightNum;
                    if (string.IsNullOrEmpty(child.rightNum))
                    {
                        question.rightNum = "0"+GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_People;
                    }
                    question.unApproved = child.unApproved;
                    question.typelevelname = child.typelevelname;
                    question.isautomark = child.isAutoMark;
                    // questionNumber and questionsequence both take the child's sequenceno.
                    question.questionNumber = child.sequenceno;//子题号默认为试题序号
                    question.questionsequence = child.sequenceno;
                    question.ParentQuestionSequence = parentQuestionSequence;
                    question.degreename = child.degreename;
                    question.rowlable = child.rowlable;
                    question.itemEmpty = child.itemEmpty;
                    question.degreename = child.degreename;
                    question.markResult = child.markResult;//该值可能为空
                    question.sequenceRelated = child.sequenceRelated;//关联试题序号
                    question.isRecommend = child.isRecommend; //是否是推荐试题
                    // markResult "1" sets IsWrongChecked and clears IsRightChecked; any other
                    // non-empty value, e.g. "0", does the reverse. Null or empty clears both and
                    // sets CorrectScores to "", so CorrectScores is copied only when a mark
                    // exists.
                    if (!string.IsNullOrEmpty(child.markResult))
                    {
                        question.IsRightChecked = child.markResult == "1" ? false : true;
                        question.IsWrongChecked = child.markResult == "1" ? true : false;
                        question.CorrectScores = child.CorrectScores;
                    }
                    else
                    {
                        question.IsRightChecked = false;
                        question.IsWrongChecked = false;
                        question.CorrectScores = "";
                    }
                    question.AnswerAndAnalysisCtrlVisibility = child.AnswerAndAnalysisCtrlVisibility;
                    // degreename was assigned twice above from the same field; only a null or
                    // empty value is replaced by the NotHave language text.
                    if (string.IsNullOrEmpty(child.degreename))
                    {
                        question.degreename = CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_NotHave;
                    }
                    question.correctRate = child.correctRate;
                    // A null or empty correctRate is shown as "0%".
                    if (string.IsNullOrEmpty(child.correctRate))
                    {
                        question.correctRate = "0%";
                    }
                    ((QuestionManager.QuestionDetail.GetQuestionDetailResp.QuestionProperty)question).result = child.result;
                    // Set after result, which the statement before is written through a
                    // QuestionProperty cast, so the result member as declared on that type is the
                    // one assigned.
                    question.Score = child.Score;
                    #region 隐式转换试题详细的选项
                    // Options are rebuilt with sequenceno, content, colNo, height and width and
                    // stored as an array.
                    if (child.itemlist != null && child.itemlist.Length>0)
                    {
                        List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist> itemlist =  new List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
                        foreach (var item in child.itemlist)
                        {
                            QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist item2 = new
                                QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
                            item2.sequenceno = item.sequenceno;
                            item2.content = item.content;
                            item2.colNo = item.colNo;
                            item2.height = item.height;
                            item2.width = item.width;
                            itemlist.Add(item2);
                        }
                        question.itemlist = itemlist.ToArray();
                    }
                    #endregion
                    #region 隐式转换附件
                    // Note files and files keep fileId and streamPath along with name, path, size
                    // and type, with paths unchanged.
                    if (child.noteFileList != null && child.noteFileList.Count > 0)
                    {
                        List<QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList> notefileList =
                            new List<QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList>();
                        foreach (var item in child.noteFileList)
                        {
                            QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList note = new
                                QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList();
                            note.fileId = item.fileId;
                            note.filename = item.filename;
                            note.localpath = item.localpath;
                            note.size = item.size;
                            note.streamPath = item.streamPath;
                            note.type = item.type;
                            notefileList.Add(note);
                        }
                        question.noteFileList = notefileList;
                    }
                    #endregion
                    #region 隐式转换文件
                    if (child.fileList != null && child.fileList.Count > 0)
                    {
                        List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist> filelist =
                            new List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist>();
                        foreach (var item in child.fileList)
                        {
                            QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist file = new
                                QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist();
                            file.fileId = item.fileId;
                            file.filename = item.filename;
                            file.localpath = item.localpath;
                            file.size = item.size;
                            file.streamPath = item.streamPath;
                            file.type = item.type;
                            filelist.Add(file);
                        }
                        question.filelist = filelist;
                    }
                    #endregion
                    #region 隐式转换我的答案
                    // The student's answers are copied with their per-answer result, so marking
                    // state survives the conversion.
                    if (child.MyAnswer != null && child.MyAnswer.Count > 0)
                    {
                        List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist> answerlist =
                            new List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                        foreach (var item in child.MyAnswer)
                        {
                            QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist answer = new
                                QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                            answer.sequenceno = item.sequenceno;
                            answer.score = item.score;
                            answer.content = item.content;
                            answer.result = item.result;
                            answerlist.Add(answer);
                        }
                        question.MyAnswer = answerlist;
                    }
                    #endregion
                    #region 隐式转换答案
                    // Key answers carry sequenceno, score and content but no result, unlike
                    // MyAnswer above.
                    if (child.answerlist != null &&child.answerlist.Length>0) {
                        List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist> answerlist =new List<QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                        foreach(var item in child.answerlist) {
                            QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist answer = new
                                QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                            answer.sequenceno = item.sequenceno;
                            answer.score = item.score;
                            answer.content = item.content;
                            answerlist.Add(answer);
                        }
                        question.answerlist = answerlist.ToArray();
                    }
                    #endregion
                    // Lists missing on the child leave the matching question fields at their
                    // defaults, since each list is assigned only when the source is non-empty.
                    result.Add(question);
                }
            }
            return result;
        }
        #endregion
    }
}
