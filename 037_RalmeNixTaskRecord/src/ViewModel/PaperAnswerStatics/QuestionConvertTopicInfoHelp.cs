/*
 * Turns a question into an HTML-like display string and collects its attachment files.
 * QuestionConvertTopic builds the text in this order: an indent, a sequence and type header, the
 * title, then either option lines or child question blocks, chosen by typelevel. GetFilelists
 * gathers the question's own files first and then its children's files into one list capped at a
 * maximum count. The two public entry points share no state, but QuestionConvertTopic rewrites
 * item sequence numbers on the question it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using AddinService.Enum.Question;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using MelroRex.LaunchUtils;


namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    public class QuestionConvertTopicInfoHelp
    {
        /// <summary>
        /// Two full-width spaces lead every topic string, and alone make up the result for a null
        /// question.
        /// </summary>
        private const string SpaceCount = "　　";

        private static string GetQuestionSequence(Question question)
        {
            // Nests the number under the parent's: parent "3" and own "2" give "3.2".
            if (!string.IsNullOrEmpty(question.ParentQuestionSequence))
            {
                return question.ParentQuestionSequence + "." + question.questionsequence;
            }
            return question.questionsequence;
        }

        /// <summary>
        /// 试题转换试题信息
        /// </summary>
        public static string QuestionConvertTopic(Question question)
        {
            string topicHtml = SpaceCount;

            if (question == null)
            {
                return topicHtml;
            }

            topicHtml += string.Format("{0}.【{1}】", GetQuestionSequence(question), question.typelevellabelname);
            topicHtml += QuestionTitleConvert(question.title);

            // Renumbers items from zero, overwriting their sequenceno on the caller's object, so
            // GetItemSequence later maps "0", "1", … to labels.
            if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.TYPELEVEL234))
            {
                if (question.itemlist != null)
                {
                    int i = 0;
                    foreach (var item in question.itemlist)
                    {
                        item.sequenceno = i.ToString();
                        i++;
                    }
                }
            }

            // Only types "1", "2" and "8" get option lines and only "6" and "7" get child blocks;
            // any other type level ends after the title.
            switch (question.typelevel)
            {
                case "1":
                case "2":
                case "8":
                    topicHtml += QuestionItemConvert(question.itemlist, question.rowlable);
                    break;
                case "6":
                case "7":
                    topicHtml += ChildQuestionConvert(question.childquestionlist, question.questionsequence);
                    break;
            }

            return topicHtml;
        }

        /// <summary>
        /// 获取试题及子试题文件信息
        /// </summary>
        /// <param name="question">试题</param>
        /// <param name="maxFileCount">最大文件数</param>
        public static List<Filelist> GetFilelists(Question question, int maxFileCount)
        {
            if (question == null)
            {
                // A null question yields null rather than an empty list, so callers must check for
                // it.
                return null;
            }
            List<Filelist> fileList = new List<Filelist>();
            // The question's own files are taken first, so child files can only fill the slots
            // left under maxFileCount; with a cap of zero or less the list stays empty.
            if (question.filelist != null && question.filelist.Count > 0)
            {
                foreach (var file in question.filelist)
                {
                    if (fileList.Count < maxFileCount)
                    {
                        fileList.Add(file);
                    }
                }
            }

            // Only types "6" and "7" add child files.
            switch (question.typelevel)
            {
                case "6":
                case "7":
                    GetChildFileList(question.childquestionlist, maxFileCount, ref fileList);
                    break;
            }
            return fileList;
        }

        private static string QuestionTitleConvert(string title)
        {
            // Every "#BLANK#" marker becomes a visible underline; a null title throws here.
            title = title.Replace("#BLANK#", "_______ ");
            return title + "<br><br>";
        }

        private static string QuestionItemConvert(Itemlist[] itemList, string rowlable, bool isChild = false)
        {
            string content = "";
            if (itemList == null || itemList.Length == 0)
            {
                return "";
            }
            foreach (var itemdetail in itemList)
            {
                if (isChild)
                {
                    content += GetItemSequence(rowlable, itemdetail.sequenceno) +
                               itemdetail.content + "<br><br>";
                }
                else
                {
                    content += GetItemSequence(rowlable, itemdetail.sequenceno) +
                               itemdetail.content + "<br><br>";
                }
            }
            if (!string.IsNullOrEmpty(content))
            {
                // Drops the last four characters, so the final option ends with one "<br>" instead
                // of two.
                content = content.Substring(0, content.Length - 4);
            }
            return content;
        }

        private static string GetItemSequence(string rowlable, string sequence)
        {
            // An empty sequence number gives no label, so the option text appears bare.
            if (string.IsNullOrEmpty(sequence))
            {
                return "";
            }
            string content = "";
            // Label "2" is one-based, so sequence "0" becomes "1："; a non-numeric sequence makes
            // Convert.ToInt32 throw FormatException.
            switch (rowlable)
            {
                case "1":
                    // Enum.Parse reads a numeric string as the underlying value, so "0" prints the
                    // Abcd member with value 0 if one is defined, else the number itself.
                    content = Enum.Parse(typeof(Abcd), sequence) + "：";
                    break;
                case "2":
                    content = Convert.ToInt32(sequence) + 1 + "：";
                    break;
                case "3":
                    content = Enum.Parse(typeof(RomanNumeral), sequence) + "：";
                    break;
                default:
                    // Any other or empty row label falls back to the Abcd lettering.
                    content = Enum.Parse(typeof(Abcd), sequence) + "：";
                    break;
            }
            return content;
        }

        private static string ChildQuestionConvert(ObservableCollection<Childquestionlist> childquestionlist, string sequenceno)
        {
            string topicHtml = "";
            if (childquestionlist == null || childquestionlist.Count <= 0)
            {
                return topicHtml;
            }
            foreach (var question in childquestionlist)
            {
                // Child headers use the parent's own questionsequence, giving e.g. "5.2【…】", and
                // child items keep their existing sequenceno because nothing renumbers them.
                topicHtml += string.Format("{0}.{1}【{2}】", sequenceno, question.sequenceno, question.typelevellabelname);
                topicHtml += QuestionTitleConvert(question.title);

                switch (question.typelevel)
                {
                    case "1":
                    case "2":
                    case "8":
                        topicHtml += QuestionItemConvert(question.itemlist, question.rowlable, true);
                        break;
                }
            }
            return topicHtml;
        }

        /// <summary>
        /// Appends into the caller's list, so the count check covers files already added from the
        /// parent and earlier children.
        /// </summary>
        private static void GetChildFileList(ObservableCollection<Childquestionlist> childquestionlist, int maxFileCount, ref List<Filelist> fileList)
        {
            if (childquestionlist == null || childquestionlist.Count <= 0)
            {
                return;
            }
            foreach (var question in childquestionlist)
            {
                if (question.fileList != null && question.fileList.Count > 0)
                {
                    foreach (var file in question.fileList)
                    {
                        // Files beyond the cap are skipped, but the loops still run over every
                        // child and file.
                        if (fileList.Count < maxFileCount)
                        {
                            fileList.Add(file);
                        }
                    }
                }
            }
        }

    }
}
