/*
 * Applies Word bookmarks, styles and comments to a document based on DocNode trees, and decides
 * what kind of question a question-range node holds. Start bookmarks a node's span and then styles
 * it by node type. For question ranges the style comes from JudgeType, which checks in order the
 * enclosing heading's value, the node's marks, its answer children's text and a blank pattern, and
 * stores the result in node.QueType. AddParagraphOfNode reads that QueType later, so styling has
 * to run first. Every Word range is taken from doc.Content and narrowed with SetRange.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MelroRex.LaunchUtils;
using NetOffice.WordApi;

namespace CliperService.CliperService
{
    public class MarkService
    {
        private bool _flag;
        private static MarkService _instance;

        public static MarkService Instance()
        {
            // Created on the first call and then shared by all callers.
            return _instance ?? (_instance = new MarkService());
        }

        public void Start(DocNode node, string bookMarkName, Document doc, int stPoint, int endPoint)
        {
            AddBookMark(node, bookMarkName, doc, stPoint, endPoint);
        }

        #region 书签和批注
        private void AddBookMark(DocNode node, string bookMarkName, Document doc, int stPoint, int endPoint)
        {
            // An empty name skips both the bookmark and the styling.
            if (bookMarkName == "")
            {
               return; 
            }
            var docRange = doc.Content;
            docRange.SetRange(stPoint, endPoint);
            // The bookmark is added only when ConfXml.ShowBookMark is set, but the same character
            // span is styled either way.
            if (ConfXml.ShowBookMark)
            {
                object bm = docRange;
                doc.Bookmarks.Add(bookMarkName, bm);
                docRange = (Range)bm;
            }
            AddNodeStyle(node, docRange, doc, stPoint, endPoint);
        }

        public void AddNodeStyle(DocNode node, Range range, Document doc, int stPoint, int endPoint)
        {
            // Any exception raised while styling is swallowed, so a failing step leaves the node
            // unstyled or partly styled and the caller carries on.
            try
            {
                var type = node.pType;
                switch (type)
                {

                    case NodeType.N_05QueType:
                        var typeRange = doc.Content;
                        // Only the leading pdStartPoint characters get the heading style. For
                        // example, start 40 with dStart 6 styles 40..46, not the range that was
                        // passed in.
                        typeRange.SetRange(stPoint, stPoint + node.pdStartPoint);
                        typeRange.Style = ConstStye.QueTypeStyle;
                        break;
                    case NodeType.N_09QueRange:
                        _flag = !_flag;
                        var style = ConstStye.ShortAnswerStyle;
                        // JudgeType returns only values that have a case below for this node type,
                        // so the ShortAnswerStyle default is always replaced. The result is stored
                        // on the node for AddParagraphOfNode.
                        var queType = JudgeType(node, doc);
                        switch (queType)
                        {
                            case QueType.SingleChoice:
                            case QueType.MulitChoice:
                                style = ConstStye.QueChoiceTitleStyle;
                                break;

                            case QueType.ShortAnswer:
                                style = ConstStye.ShortAnswerStyle;
                                break;
                            case QueType.Blank:
                                style = ConstStye.BlankStyle;
                                break;
                            case QueType.Judge:
                                style = ConstStye.JudgeStyle;
                                break;
                        }
                        range.Style = style;
                        node.QueType = queType;
                        break;
                    case NodeType.N_10QueItem:
                        range.Style = ConstStye.QueChoiceItemStyle;
                        break;
                    case NodeType.N_11CommonAnswer:
                        range.Style = ConstStye.QueAnswerStyle;
                        break;
                    case NodeType.N_12ChoiceAnswer:
                        range.Style = ConstStye.QueAnswerStyle;
                        break;
                    case NodeType.N_13Note:
                        range.Style = ConstStye.QueNoteStyle;
                        break;
                    case NodeType.N_14Score:
                        range.Style = ConstStye.QueScoreStyle;
                        break;
                    case NodeType.N_15Comprehensive:
                        range.Style = ConstStye.QueComprehensiveStyle;
                        // Comprehensive nodes get their QueType set here directly; other node
                        // types in this switch leave it unchanged.
                        node.QueType = QueType.Comprehensive;
                        break;
                    case NodeType.N_16Difficulty:
                        range.Style = ConstStye.DifficultyStyle;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        public void AddParagraphOfNode(DocNode node, Document doc)
        {
            // Nodes whose type was never judged get no comment.
            if (node.QueType == QueType.Unkown)
            {
                return;
            }
            var type = node.QueType;
            var comment = string.Format("【{0}_{1}】", type.EnumToString(), node.TheMarkValue);
            var count = doc.Comments.Count;
            // Adds the current comment count to the stored offset, one position per existing
            // comment. For example, start 200, dStart 5 and 3 comments anchor the comment on
            // 208..209.
            var offsetStart = node.pStartPoint + node.pdStartPoint + count;
            
            var docRange = doc.Content;
            docRange.SetRange(offsetStart, offsetStart+1);
            doc.Comments.Add(docRange, comment);

        }

        public static bool CheckMarkType(MarkType type, string text)
        {
            // Calls InitMarkPatts before every lookup. Blank patterns are skipped, a pattern that
            // throws is ignored, and the first pattern that matches returns true.
            PattCollection.InitMarkPatts();
            foreach (var patt in PattCollection.QuesMarkTypePattDic[type])
            {
                if (patt.Trim() == "")
                {
                    continue;
                }
                try
                {
                    if (new Regex(patt).Match(text).Success)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// 在指定位置添加批注
        /// </summary>
        /// <param name="doc">word文档</param>
        /// <param name="iPos">批注位置</param>
        /// <param name="comment">批注的消息</param>
        public static void AddManualCheckMark(Document doc, int iPos, string comment)
        {

            // Unlike AddParagraphOfNode, iPos is not shifted by the existing comment count.
            var docRange = doc.Content;
            docRange.SetRange(iPos, iPos + 1);
            doc.Comments.Add(docRange, comment);
        }
        #endregion

        #region 题型判断
        private QueType JudgeType(DocNode node, Document doc)
        {
            if (node.pType == NodeType.N_15Comprehensive)
            {
                return QueType.Comprehensive;
            }
            
            if (node.pType == NodeType.N_09QueRange)
            {
                //新版用题型进行判断题型
                var typeName = getQueTypeName(node);
                // The nearest question-type heading's value is checked first, for choice keywords,
                // then judge, then blank. A missing heading, or one that matches none, falls
                // through to the checks below.
                if (!string.IsNullOrEmpty(typeName))
                {
                    if (PattCollection.IsContainKeyWord(typeName, PattCollection.ChoicePatt.QueType))
                    {
                        return IsMultiChoice(node, doc) ? QueType.MulitChoice : QueType.SingleChoice;
                    }
                    if (PattCollection.IsContainKeyWord(typeName, PattCollection.JudgePatt.QueType))
                    {
                        return QueType.Judge;
                    }
                    if (PattCollection.IsContainKeyWord(typeName, PattCollection.BlankPatt.QueType))
                    {
                        return QueType.Blank;
                    }
                }

                // Substring(0, 4) of the enum name is "Q_12", so any mark of that form in the
                // node's mark string makes it a choice question.
                if (node.String_0.Contains(MarkType.Q_12选择项目.ToString().Substring(0, 4)))
                {
                    if (IsMultiChoice(node, doc))
                    {
                        return QueType.MulitChoice;
                    }
                    return QueType.SingleChoice;

                }
                // The node is Judge when the joined answer text contains exactly one keyword from
                // the combined right and wrong lists; zero, two or more fall through.
                if (PattCollection.CountContainKeyWord(GetAnswer(node, doc), PattCollection.JudgePatt.Right + "\n" + PattCollection.JudgePatt.Wrong) == 1)
                {
                    return QueType.Judge;
                }
                // As a last resort the node is Blank if its text matches the blank title pattern,
                // and ShortAnswer otherwise.
                return MarkBlank(node, doc, PattCollection.BlankPatt.QueTitle)
                    ? QueType.Blank : QueType.ShortAnswer;
            }
            

            return QueType.Unkown;
        }

        public bool IsComprehensive(DocNode node, Document doc)
        {
            // Only the first character of each row's text is compared. With no previous row, or an
            // empty one, the node is comprehensive when the next row begins with the same
            // character as this row. Otherwise it is comprehensive when this row does not begin
            // with the previous row's first character; for example, a previous row "1. …" and this
            // row "(1) …" give true.
            if (node.Next == null)
            {
                return false;
            }
            string prowString = "";
            if (node.Preview != null)
            {
                var prowRange = doc.Content;
                prowRange.SetRange(node.Preview.pStartPoint, node.Preview.pEndPoint);
                prowString = prowRange.Text;
            }
            var range = doc.Content;
            range.SetRange(node.pStartPoint, node.pEndPoint);
            var rowString = range.Text;
            var nextRange = doc.Content;
            nextRange.SetRange(node.Next.pStartPoint, node.Next.pEndPoint);
            var nextRowString = nextRange.Text;
            if (string.IsNullOrEmpty(prowString))
            {
                return nextRowString.StartsWith(rowString.Substring(0, 1));
            }
            return !rowString.StartsWith(prowString.Substring(0, 1));
        }

        /// <summary>
        /// 是否有_标签(原是只是标记，判断是否是填空题
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <param name="patter"></param>
        /// <returns></returns>
        public bool MarkBlank(DocNode node, Document doc, string patter)
        {
            var titleRange = doc.Content;
            titleRange.SetRange(node.pStartPoint, node.pEndPoint);
            var title = titleRange.Text;
            // Returns false when either the pattern or the node's text is empty.
            if (string.IsNullOrEmpty(patter) || string.IsNullOrEmpty(title))
            {
                return false;
            }
            var re = new Regex(patter, RegexOptions.IgnoreCase);
            var match = re.Matches(title);
            foreach (var m in match)
            {
                // Zero-length matches are ignored, so a pattern that can match nothing still needs
                // a non-empty hit.
                if (!string.IsNullOrEmpty(((Match)m).Groups[0].Value))
                {
                    return true;
                }
            }
            return false;
        }

        private string GetAnswer(DocNode node, Document doc)
        {
            // Returns null when there are no children, and also as soon as any answer child's text
            // is empty, dropping answers already gathered.
            if (node.ChildNodes == null || node.ChildNodes.Count == 0)
            {
                return null;
            }
            var answer = "";
            foreach (var child in node.ChildNodes)
            {
                if (child.pType == NodeType.N_12ChoiceAnswer || child.pType == NodeType.N_11CommonAnswer)
                {
                    var docRange = doc.Content;
                    // Each answer child's own range is read and its dStartPoint is used as an
                    // offset into it.
                    docRange.SetRange(child.pStartPoint, child.pEndPoint);
                    var everAnswer = docRange.Text;
                    if (string.IsNullOrEmpty(everAnswer))
                    {
                        return null;
                    }
                    // Clamped into 0..length so Substring stays in range. For example, "Answer:
                    // A,C\r" with dStart 7 leaves " A,C\r", which cleans to "A,C". Answers from
                    // several children are joined with no separator.
                    var dStart = Math.Max(0, Math.Min(child.pdStartPoint, everAnswer.Length));
                    var tAnswer = everAnswer.Substring(dStart);
                    tAnswer = tAnswer.Replace("\r", "");
                    tAnswer = tAnswer.Replace(" ", "");
                    tAnswer = tAnswer.Trim();
                    answer += tAnswer;
                }
            }
            return answer.Trim();
        }

        private bool IsMultiChoice(DocNode node, Document doc)
        {
            if (node.ChildNodes == null || node.ChildNodes.Count == 0)
            {
                return false;
            }
            var tAnswer = GetAnswer(node, doc);
            if (!string.IsNullOrEmpty(tAnswer))
            {
                // Splits on a comma or semicolon with optional whitespace before it; more than one
                // non-empty piece means multiple choice. "A,C" gives true, "AC" gives false, and
                // "A," splits to ["A",""] and gives false.
                var tSplit = Regex.Split(tAnswer, @"\s*[,;]", RegexOptions.IgnoreCase);
                if (tSplit.Length > 1)
                {
                    return tSplit.Where(s => !string.IsNullOrEmpty(s)).Count()>1;
                }
            }
            return false;
        }

        private string getQueTypeName(DocNode node)
        {
            var parent = node.Parent;
            var typeName = "";
            // Walks up through the ancestors and stops at the first N_05QueType. Its mark value
            // counts only when it is 1 to 10 characters long, and null rather than "" is returned
            // when there is none.
            while (parent != null)
            {
                if (parent.pType == NodeType.N_05QueType)
                {
                    typeName = (parent.TheMarkValue.Length > 0 && parent.TheMarkValue.Length <= 10) ? parent.TheMarkValue : "";
                    break;
                }
                parent = parent.Parent;
            }
            return (!string.IsNullOrEmpty(typeName)) ? typeName : null;

        }
        #endregion
    }
}
