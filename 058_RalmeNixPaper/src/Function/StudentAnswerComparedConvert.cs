/*
 * Turns compared-question results into the forms the question display code uses.
 * ComparedUserResultConvert renders one student's answer as HTML-like text chosen by the type
 * level, and it relies on SingOrMultipleAnswerConvert to turn stored option indexes into labels.
 * The other static methods copy a compared question into a new question-detail object.
 * StudentQuestionConvertDetailQuestion copies the question's own fields and lists, then passes the
 * same question to ChildQuestionConvert for its children. ConnectionStudentAnswerConvert builds a
 * detail object holding only option items, reference answers and the student's answers. Each list
 * is rebuilt element by element into new target objects, a null or empty source list leaves the
 * target unset, and empty score strings become 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using RalmeNix.CommonUIControl.QuestionControl.Core;
using static RalmeNix.JsonModel.Paper.GetComparedQuestionResult.GetComparedQuestionResultResp;
using MelroRex.LaunchUtils;
using AddinService.Enum.Question;

using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// Holds conversion helpers that keep no state of their own; every member except
    /// GetBlankFillingOrShortAnswerConvert is static, so callers use them without constructing the
    /// class.
    /// </summary>
    public class StudentAnswerComparedConvert
    {
        /// <summary>
        /// Line break appended after rendered answers, so that several numbered answers appear on
        /// separate lines when the text is shown as HTML.
        /// </summary>
        public const string StrBr = "<br>";


        /// <summary>
        /// Builds display text for one student's answer from its type level and answer entries.
        /// isAutoMark is passed unchanged to the unzip service. The result starts as the no-answer
        /// language key and stays that way for any type level not matched below, and whenever a
        /// matched case finds nothing it can show.
        /// </summary>
        public static String ComparedUserResultConvert(UserAnswerInfo userAnswer, string isAutoMark)
        {
            var answerString = LanguageKeys.GlobalLanguage_NoAnswer;

            // Only the attachment type level may arrive without an answer list, because its
            // content is read from attachmentList. Every other type returns the no-answer key at
            // once when answerList is null or empty, which also keeps the answerList[0] reads
            // below from failing on those types.
            if (userAnswer.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.Attachment))
            {
                if (userAnswer.answerList == null || userAnswer.answerList.Count <= 0)
                {
                    return answerString;
                }
            }
            // Fetched once per call; the text-type cases below use its GetMyStudentAnswer to turn
            // stored answer content into the text shown for the student.
            var studentPaperResultUnZipService =
                BusinessFactory.GetInstance().GetStudentPaperResultUnZipService();
            switch (userAnswer.typelevel)
            {
                case "1":
                case "2":
                    // Choice answers are stored as a comma list of option indexes and converted to
                    // labels. An empty conversion falls back to the no-answer key; this happens
                    // when the content is empty or the first item fails to parse. The conversion
                    // runs twice, once for the test and once for the value.
                    answerString = !string.IsNullOrEmpty(SingOrMultipleAnswerConvert(userAnswer.answerList[0].content, userAnswer.rowLable))
                                       ? SingOrMultipleAnswerConvert(userAnswer.answerList[0].content, userAnswer.rowLable)
                                       : LanguageKeys.GlobalLanguage_NoAnswer;
                    break;
                case "3":

                    // The first entry's content is shown exactly as stored, with no conversion and
                    // no trailing line break.
                    answerString = userAnswer.answerList[0].content;
                    break;
                case "4":
                    // Cleared so that the numbered parts below can be appended to it.
                    answerString = "";
                    if (userAnswer.answerList != null && userAnswer.answerList.Count > 0)
                    {
                        if (userAnswer.answerList.Count == 1)
                        {
                            var answer = userAnswer.answerList[0];
                            int sNo;
                            // sequenceNo is zero-based and is shown plus one. A failed parse
                            // leaves 0, so "0" and an unreadable value both display as (1).
                            int.TryParse(answer.sequenceNo, out sNo);
                            sNo++;
                            // With a single answer, empty content shows only the no-answer key,
                            // with no number and no line break. Otherwise the text is the number
                            // in brackets, then the converted text, then "<br>"; for sequenceNo
                            // "0" this gives "(1)" followed by the converted text and "<br>".
                            answerString = (string.IsNullOrEmpty(answer.content))
                                       ? LanguageKeys.GlobalLanguage_NoAnswer
                                       : "(" + sNo + ")" + studentPaperResultUnZipService.GetMyStudentAnswer(answer.content, userAnswer.typelevel, isAutoMark, true) + StrBr;
                        }
                        else
                        {
                            // Several answers are joined in list order, not sorted by sequenceNo.
                            // For entries numbered "0" and "1" the text is "(1)" + first + "<br>"
                            // + "(2)" + second + "<br>". An empty entry still gets its number,
                            // followed by the no-answer key.
                            foreach (var answer in userAnswer.answerList)
                            {
                                int sNo;
                                int.TryParse(answer.sequenceNo, out sNo);
                                sNo++;
                                var answerStr = (string.IsNullOrEmpty(answer.content))
                                    ? LanguageKeys.GlobalLanguage_NoAnswer
                                    : studentPaperResultUnZipService.GetMyStudentAnswer(answer.content, userAnswer.typelevel, isAutoMark, true);
                                answerString = answerString + "(" + sNo + ")" + answerStr + StrBr;
                            }
                        }
                    }
                    else
                    {
                        answerString = LanguageKeys.GlobalLanguage_NoAnswer;
                    }
                    break;
                case "5":

                    // Only the first answer entry is converted and shown; any further entries are
                    // ignored.
                    answerString = studentPaperResultUnZipService.GetMyStudentAnswer(userAnswer.answerList[0].content, userAnswer.typelevel, isAutoMark, true) + StrBr;
                    break;
                case "9":
                    // This case reads attachmentList instead of answerList. Only the first
                    // attachment is considered, and only an audio file produces output.
                    if (userAnswer.attachmentList != null && userAnswer.attachmentList.Count > 0)
                    {
                        // Once any attachment exists the result is reset. A first attachment with
                        // an empty or non-audio fileUrl therefore yields an empty string, not the
                        // no-answer key.
                        answerString = "";
                        if (!string.IsNullOrEmpty(userAnswer.attachmentList[0].fileUrl) && FileUtils.IsAudio(userAnswer.attachmentList[0].fileUrl))
                        {
                            // The stored fileUrl is resolved to a server address. That address
                            // goes into the code attribute of an audio icon image whose path is
                            // built from the application's current path.
                            var uri = ServerUriService.GetServerUriByRelativePathOrFileId(userAnswer.attachmentList[0].fileUrl, null);
                            var greenUri = SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/hotAudio.png";
                            answerString = answerString + "<img src=\"" + greenUri + "\" type=\"Audio\"  code=\"" + uri + "\" />";
                        }
                    }
                    break;
            }
            return answerString;
        }

        /// <summary>
        /// 单选,多选题学生答案的转换
        /// </summary>
        /// <param name="answerContent"></param>
        /// <param name="rowLable"></param>
        /// <returns></returns>
        public static String SingOrMultipleAnswerConvert(string answerContent, string rowLable)
        {
            // Each comma-separated stored value becomes a label chosen by rowLable, and the labels
            // are joined with commas. An empty or null content returns an empty string before any
            // parsing.
            var sb = new StringBuilder();
            if (string.IsNullOrEmpty(answerContent))
            {
                return "";
            }


            var answerList = answerContent.Split(',').ToList();

            foreach (var item in answerList)
            {
                // Blank items are skipped, such as the middle of "0,,2" or the end of a trailing
                // comma, so they add neither a label nor a comma.
                if (item.Trim().Length > 0)
                {
                    try
                    {
                        // An empty rowLable is treated as "1". Like "4" and any unlisted value, it
                        // takes the default branch, which parses into the same enum as "4".
                        if (string.IsNullOrEmpty(rowLable))
                        {
                            rowLable = "1";
                        }
                        switch (rowLable)
                        {
                            // Numeric labels: the zero-based index plus one, so "0,2" gives "1,3".
                            // A non-numeric item fails TryParse, leaves k at 0 and shows as 1
                            // instead of throwing.
                            case "2":
                                int k;
                                int.TryParse(item, out k);
                                sb.Append((k + 1) + ",");
                                break;
                            case "3":
                                // Enum.Parse accepts a member name or a numeric string. For a
                                // number, the appended text is the name of the member with that
                                // value, or the number itself when no member has it. Text that is
                                // neither throws and ends the loop through the catch below.
                                sb.Append(Enum.Parse(typeof(RomanNumeral), item) + ",");
                                break;
                            case "4":
                                sb.Append(Enum.Parse(typeof(Abcd), item) + ",");
                                break;
                            default:
                                sb.Append(Enum.Parse(typeof(Abcd), item) + ",");
                                break;
                        }

                    }
                    catch (Exception)
                    {
                        // A parse failure stops the conversion. The method returns the labels
                        // appended before the failing item, as they stand, and drops every later
                        // item.
                        return sb.ToString();
                    }
                }

            }
            var convert = sb.ToString();
            if (convert.Length > 0)
            {
                // Drops the comma appended after the last label; an all-blank content leaves the
                // string empty and skips this step.
                convert = convert.Substring(0, convert.Length - 1);
            }
            return convert;
        }

        /// <summary>
        /// 将学生答案嫁接到试题上
        /// </summary>
        /// <param name="comparedQuestion"></param>
        /// <param name="userAnswer"></param>
        /// <returns></returns>
        public static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question ConnectionStudentAnswerConvert(RalmeNix.JsonModel.Paper.GetComparedQuestionResult.GetComparedQuestionResultResp.Question comparedQuestion, UserAnswerInfo userAnswer)
        {
            // The result carries only itemlist, answerlist and MyAnswer; nothing else on the new
            // question is set here. When the compared question has children, both lists come from
            // the first child only and any other children are ignored.
            var detailQuestion = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();

            if (comparedQuestion.childQuestionList != null && comparedQuestion.childQuestionList.Count > 0)
            {
                if (comparedQuestion.childQuestionList[0].itemlist != null && comparedQuestion.childQuestionList[0].itemlist.Count > 0)
                {
                    var itemlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
                    // Each source item is copied field by field into a new target item, so the
                    // result shares no item objects with the compared question.
                    foreach (var item in comparedQuestion.childQuestionList[0].itemlist)
                    {
                        var itemlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
                        itemlist.content = item.content;
                        itemlist.sequenceno = item.sequenceno;
                        itemlist.colNo = item.colNo;
                        itemlist.height = item.height;
                        itemlist.width = item.width;
                        itemlistList.Add(itemlist);
                    }
                    detailQuestion.itemlist = itemlistList.ToArray();
                }

                if (comparedQuestion.childQuestionList[0].answerlist != null && comparedQuestion.childQuestionList[0].answerlist.Count > 0)
                {
                    var answerlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                    foreach (var item in comparedQuestion.childQuestionList[0].answerlist)
                    {
                        var answerlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                        answerlist.content = item.content;
                        if (string.IsNullOrEmpty(item.score))
                        {
                            answerlist.score = 0;
                        }
                        else
                        {
                            answerlist.score = StringUtils.ToDouble(item.score);
                        }
                        answerlist.sequenceno = item.sequenceno;
                        answerlistList.Add(answerlist);
                    }
                    detailQuestion.answerlist = answerlistList.ToArray();
                }
            }
            else
            {
                // Without children, the question's own item and answer lists are copied in the
                // same way.
                if (comparedQuestion.itemlist != null && comparedQuestion.itemlist.Count > 0)
                {
                    var itemlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
                    foreach (var item in comparedQuestion.itemlist)
                    {
                        var itemlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
                        itemlist.content = item.content;
                        itemlist.sequenceno = item.sequenceno;
                        itemlist.colNo = item.colNo;
                        itemlist.height = item.height;
                        itemlist.width = item.width;
                        itemlistList.Add(itemlist);
                    }
                    detailQuestion.itemlist = itemlistList.ToArray();
                }

                if (comparedQuestion.answerlist != null && comparedQuestion.answerlist.Count > 0)
                {
                    var answerlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                    foreach (var item in comparedQuestion.answerlist)
                    {
                        var answerlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                        answerlist.content = item.content;
                        if (string.IsNullOrEmpty(item.score))
                        {
                            answerlist.score = 0;
                        }
                        else
                        {
                            answerlist.score = StringUtils.ToDouble(item.score);
                        }
                        answerlist.sequenceno = item.sequenceno;
                        answerlistList.Add(answerlist);
                    }
                    detailQuestion.answerlist = answerlistList.ToArray();
                }
            }

            // The student's answers become MyAnswer entries that carry only content and sequence
            // number, with no score. A null userAnswer or answer list leaves MyAnswer unset, while
            // an empty answer list gives an empty MyAnswer.
            if (userAnswer != null && userAnswer.answerList != null)
            {
                var answerList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                foreach (var answer in userAnswer.answerList)
                {
                    var answerlist =
                        new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                            Answerlist();
                    answerlist.content = answer.content;
                    answerlist.sequenceno = answer.sequenceNo;
                    answerList.Add(answerlist);
                }
                detailQuestion.MyAnswer = answerList;
            }

            return detailQuestion;
        }


        /// <summary>
        /// Returns an empty string on every call and reads no instance state.
        /// </summary>
        public string GetBlankFillingOrShortAnswerConvert()
        {
            return "";
        }


        /// <summary>
        /// StudnetQuestion转version4    DetailQuestion(3.0.0以后转换成4.0)
        /// </summary>
        /// <param name="question"></param>
        /// <returns></returns>
        public static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question StudentQuestionConvertDetailQuestion(RalmeNix.JsonModel.Paper.GetComparedQuestionResult.GetComparedQuestionResultResp.Question question)
        {
            // Copies the question's own fields one to one and turns defaultScore into a number,
            // with an empty string giving 0. It then rebuilds each list from new target objects,
            // so the result shares no list or element objects with the source question.
            var detailQuestion = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question();
            detailQuestion.title = question.title;

            detailQuestion.defaultscore = string.IsNullOrEmpty(question.defaultScore) ? 0 : StringUtils.ToDouble(question.defaultScore);
            detailQuestion.degree = question.degree;
            detailQuestion.degreename = question.degreeName;
            detailQuestion.note = question.note;
            detailQuestion.questionid = question.questionId;
            detailQuestion.typelevel = question.typeLevel;
            detailQuestion.typelevelname = question.typeLevelName;
            detailQuestion.typelevellabelid = question.typeLevelLabelId;
            detailQuestion.typelevellabelname = question.typeLevelLabelName;
            detailQuestion.creator = question.creator;
            detailQuestion.rowlable = question.rowlable;
            detailQuestion.isautomark = question.isAutoMark;
            detailQuestion.itemEmpty = question.itemEmpty;
            detailQuestion.cycleNum = question.cycleNum;

            // A list that is null or empty in the source stays unset on the result. Item and
            // answer lists become arrays, while file and note-file lists stay lists.
            if (question.itemlist != null && question.itemlist.Count > 0)
            {
                var itemlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist>();
                foreach (var item in question.itemlist)
                {
                    var itemlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Itemlist();
                    itemlist.content = item.content;
                    itemlist.sequenceno = item.sequenceno;
                    itemlist.colNo = item.colNo;
                    itemlist.height = item.height;
                    itemlist.width = item.width;
                    itemlistList.Add(itemlist);
                }
                detailQuestion.itemlist = itemlistList.ToArray();
            }

            // Attached files map fileName and localPath onto the target's lower-case filename and
            // localpath, and copy size, type and streamPath as they are.
            if (question.fileList != null && question.fileList.Count > 0)
            {

                var fileList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist>();
                foreach (var file in question.fileList)
                {
                    var reFile = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist();
                    reFile.filename = file.fileName;
                    reFile.localpath = file.localPath;
                    reFile.size = file.size;
                    reFile.type = file.type;
                    reFile.streamPath = file.streamPath;
                    fileList.Add(reFile);
                }
                detailQuestion.filelist = fileList;
            }

            if (question.answerlist != null && question.answerlist.Count > 0)
            {
                var answerlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                foreach (var item in question.answerlist)
                {
                    var answerlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                    answerlist.content = item.content;
                    if (string.IsNullOrEmpty(item.score))
                    {
                        answerlist.score = 0;
                    }
                    else
                    {
                        answerlist.score = StringUtils.ToDouble(item.score);
                    }
                    answerlist.sequenceno = item.sequenceno;
                    answerlistList.Add(answerlist);
                }
                detailQuestion.answerlist = answerlistList.ToArray();
            }

            // Note files are copied field by field in the same way, into the separate
            // noteFileList.
            if (question.noteFileList != null && question.noteFileList.Count > 0)
            {
                var noteFileLists = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList>();
                foreach (var noteFile in question.noteFileList)
                {
                    var reFile = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.NoteFileList();
                    reFile.filename = noteFile.filename;
                    reFile.localpath = noteFile.localpath;
                    reFile.size = noteFile.size;
                    reFile.streamPath = noteFile.streamPath;
                    reFile.type = noteFile.type;
                    noteFileLists.Add(reFile);
                }
                detailQuestion.noteFileList = noteFileLists;
            }

            // Children are assigned on every call. ChildQuestionConvert returns an empty
            // collection when there are none and never returns null.
            detailQuestion.childquestionlist = ChildQuestionConvert(question);
            return detailQuestion;
        }

        /// <summary>
        /// PaperQuestion转ChildQuestion
        /// </summary>
        /// <param name="paperQuestion"></param>
        /// <returns></returns>
        public static System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist> ChildQuestionConvert(RalmeNix.JsonModel.Paper.GetComparedQuestionResult.GetComparedQuestionResultResp.Question paperQuestion)
        {
            // Builds one child entry per child question, in source order, and tags each with the
            // parent's questionId. A null question gives an empty collection, and so does a
            // question without children.
            var reChildQuestions = new System.Collections.ObjectModel.ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Childquestionlist>();
            if (paperQuestion == null)
            {
                return reChildQuestions;
            }
            if (paperQuestion.childQuestionList != null && paperQuestion.childQuestionList.Count > 0)
            {
                foreach (var question in paperQuestion.childQuestionList)
                {
                    var childquestionlist =
                        new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                            Childquestionlist();
                    childquestionlist.ParentQuestionId = paperQuestion.questionId;
                    childquestionlist.childid = question.childId;
                    // Empty defaultScore becomes 0, as in the parent conversion.
                    if (string.IsNullOrEmpty(question.defaultScore))
                    {
                        childquestionlist.defaultscore = 0;
                    }
                    else
                    {
                        childquestionlist.defaultscore = StringUtils.ToDouble(question.defaultScore);
                    }
                    childquestionlist.note = question.note;
                    childquestionlist.title = question.title;
                    childquestionlist.typelevel = question.typeLevel;
                    // A null typeLevelName is not copied, so the target keeps whatever value it
                    // was constructed with.
                    if (question.typeLevelName != null)
                    {
                        childquestionlist.typelevelname = question.typeLevelName;
                    }
                    childquestionlist.typelevellabelname = question.typelevellabelname;
                    childquestionlist.typelevellabelid = question.typeLevelLabelId;
                    childquestionlist.rowlable = question.rowlable;
                    // Unlike the parent conversion, the child entry gets no creator, automark flag
                    // or cycle count.
                    childquestionlist.itemEmpty = question.itemEmpty;

                    // Nested lists are copied exactly as for the parent question, and each stays
                    // unset when its source list is null or empty.
                    if (question.itemlist != null && question.itemlist.Count > 0)
                    {
                        var itemlistList =
                            new List<
                                RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                                    Itemlist>();
                        foreach (var item in question.itemlist)
                        {
                            var itemlist =
                                new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                                    Itemlist();
                            itemlist.content = item.content;
                            itemlist.sequenceno = item.sequenceno;
                            itemlist.colNo = item.colNo;
                            itemlist.width = item.width;
                            itemlist.height = item.height;
                            itemlistList.Add(itemlist);
                        }
                        childquestionlist.itemlist = itemlistList.ToArray();
                    }
                    if (question.answerlist != null && question.answerlist.Count > 0)
                    {
                        var answerlistList = new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist>();
                        foreach (var item in question.answerlist)
                        {
                            var answerlist = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist();
                            answerlist.content = item.content;
                            if (string.IsNullOrEmpty(item.score))
                            {
                                answerlist.score = 0;
                            }
                            else
                            {
                                answerlist.score = StringUtils.ToDouble(item.score);
                            }
                            answerlist.sequenceno = item.sequenceno;
                            answerlistList.Add(answerlist);
                        }
                        childquestionlist.answerlist = answerlistList.ToArray();
                    }

                    if (question.noteFileList != null && question.noteFileList.Count > 0)
                    {
                        var noteFileLists =
                            new List<
                                RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                                    NoteFileList>();
                        foreach (var noteFile in question.noteFileList)
                        {
                            var reFile =
                                new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.
                                    NoteFileList();
                            reFile.filename = noteFile.filename;
                            reFile.localpath = noteFile.localpath;
                            reFile.size = noteFile.size;
                            reFile.streamPath = noteFile.streamPath;
                            reFile.type = noteFile.type;
                            noteFileLists.Add(reFile);
                        }
                        childquestionlist.noteFileList = noteFileLists;
                    }

                    if (question.fileList != null && question.fileList.Count > 0)
                    {
                        var fileList =
                            new List<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist>();
                        foreach (var file in question.fileList)
                        {
                            var reFile = new RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Filelist();
                            reFile.filename = file.fileName;
                            reFile.localpath = file.localPath;
                            reFile.size = file.size;
                            reFile.streamPath = file.streamPath;
                            reFile.type = file.type;
                            fileList.Add(reFile);
                        }
                        childquestionlist.fileList = fileList;
                    }
                    // Entries are added in the order of childQuestionList, so the child indexes
                    // match the source.
                    reChildQuestions.Add(childquestionlist);
                }
            }
            return reChildQuestions;
        }
    }
}
