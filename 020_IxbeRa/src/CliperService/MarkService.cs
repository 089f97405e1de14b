/*
 * Applies Word bookmarks and paragraph styles to parsed document nodes, works out the question
 * type of each question range, and tags questions with Word comments. Start leads to AddBookMark,
 * which always ends in AddNodeStyle. For N_09QueRange nodes, AddNodeStyle calls JudgeType, which
 * draws on getQueTypeName, GetAnswer, IsMultiChoice and MarkBlank. AddNodeStyle stores the
 * resulting type on the node, and AddParagraphOfNode reads it back later, so styling must come
 * first. The question-type rules are read from PattCollection's static fields, which stay empty
 * until InitMarkPatts loads them.
 */
using System;
using System.Linq;
using NetOffice.WordApi;
using MelroRex.LaunchUtils;
using System.Reflection;
using System.Text.RegularExpressions;

using Range = NetOffice.WordApi.Range;
using NetOffice.WordApi.Enums;

namespace IxbeRa.CliperService
{
    public class MarkService
    {
        /// <summary>
        /// Hands out a new instance on each call; the class has no fields, so instances share
        /// nothing.
        /// </summary>
        public static MarkService Instance()
        {
            return new MarkService();
        }

        public void Start(DocNode node, string BookMarkName, Document doc, int StPoint, int EndPoint)
        {
            AddBookMark(node, BookMarkName, doc, StPoint, EndPoint);
        }

        /// <summary>
        /// 添加书签
        /// </summary>
        /// <param name="Range"></param>
        /// <param name="doc"></param>
        /// <returns>是否生成书签成功</returns>
        private bool AddBookMark(DocNode node, string BookMarkName, Document doc, int StPoint, int EndPoint)
        {
            // An empty name skips both the bookmark and the styling and reports failure.
            if (BookMarkName == "")
                return false;
            /* 获取是否有书签 */
            bool haveBookMarke = doc.Bookmarks.Exists(BookMarkName);
            Range rrange = doc.Content;
            // Narrows the whole-document range to the character positions StPoint to EndPoint, and
            // the bookmark and style both apply there.
            rrange.SetRange(StPoint, EndPoint);
            // The bookmark is added only when this setting is on, but the styling below runs
            // either way.
            if (ConfXml.ShowBookMark)
            {
                // Bookmarks.Add takes the range as an object, so it is boxed here and cast back
                // afterwards.
                object range1 = rrange;
                doc.Bookmarks.Add(BookMarkName, range1);
                rrange = (Range)range1;
            }
            AddNodeStyle(node, rrange, doc, StPoint, EndPoint);
            return true;
        }

        /// <summary>
        /// 添加节点样式
        /// </summary>
        /// <param name="node"></param>
        /// <param name="range"></param>
        /// <param name="doc"></param>
        public void AddNodeStyle(DocNode node, Range range, Document doc, int StPoint, int EndPoint)
        {
            // Any exception, such as a style name missing from the document, is swallowed and
            // leaves the range unstyled.
            try
            {
                NodeType nodeType = node.pType;
                switch (nodeType)
                {
                    case NodeType.N_05QueType:
                        Range RangeTitle = doc.Content;
                        // For a question-type heading, only the marker prefix is styled rather
                        // than the passed range. For example, StPoint 100 with pdStartPoint 5
                        // styles characters 100 to 105.
                        RangeTitle.SetRange(StPoint, StPoint + node.pdStartPoint);
                        RangeTitle.Style = "F0题型";
                        break;
                    case NodeType.N_09QueRange:
                        // Short answer is the fallback, kept when JudgeType returns Comprehensive
                        // or Unkown.
                        string styleName = "F8简答题";
                        QueType queType=JudgeType(node, doc);
                        switch (queType)
                        {
                            case QueType.SingleChoice:
                            case QueType.MulitChoice:
                                styleName = "F2选择题题干";
                                break;
                            case QueType.ShortAnswer:
                                styleName = "F8简答题";
                                break;
                            case QueType.Blank:
                                styleName = "F1填空题";
                                break;
                            case QueType.Judge:
                                styleName = "F9判断题";
                                break;
                        }
                        range.Style = styleName;
                        // The type is saved on the node so that AddParagraphOfNode can build the
                        // comment tag from it later.
                        node.QueType = queType;
                        break;
                    case NodeType.N_10QueItem:
                        range.Style = "F3选项";
                        break;
                    case NodeType.N_11CommonAnswer:
                        range.Style = "F4答案";
                        break;
                    case NodeType.N_12ChoiceAnswer:
                        range.Style = "F4答案";
                        break;
                    case NodeType.N_13Note:
                        range.Style = "F5解析";
                        break;
                    case NodeType.N_14Score:
                        range.Style = "F6分数";
                        break;
                    case NodeType.N_15Comprehensive:
                        range.Style = "F7综合题";
                        // A comprehensive node gets its type directly, without going through
                        // JudgeType.
                        node.QueType = QueType.Comprehensive;
                        break;
                    case NodeType.N_16Difficulty:
                        range.Style = "F10难度";
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        ///添加习题的标识 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public void AddParagraphOfNode(DocNode node, Document doc)
        {
            // Nodes whose type was never set by AddNodeStyle get no comment.
            if (node.QueType == QueType.Unkown)
                return;
            QueType queType = node.QueType;
            // Produces a tag of the form 【type_value】 from the enum text and the node's mark
            // value.
            string commentString = string.Format("【{0}_{1}】", EnumUtils.EnumToString(queType), node.TheMarkValue);

            int commentCount = doc.Comments.Count;

            // Adds the number of comments already in the document, counting each earlier comment
            // as shifting later text by one character. For example, pStartPoint 200, pdStartPoint
            // 3 and 2 existing comments anchor at 205.
            int StPoint = node.pStartPoint + node.pdStartPoint + commentCount;


            Range range = doc.Content;

            // The comment is anchored to a single character at that position.
            range.SetRange(StPoint, StPoint + 1);
            doc.Comments.Add(range, commentString);
        }

        /// <summary>
        /// 判断题型
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private QueType JudgeType(DocNode node, Document doc)
        {
            // Checks are made in a fixed order: comprehensive first, then the parent heading's
            // name against the choice, judge and blank keywords, then the answer content. Any
            // other node type yields Unkown.
            if (node.pType == NodeType.N_15Comprehensive)
            {//类型的节点名称为综合题
                return QueType.Comprehensive;
            }
            else if (node.pType == NodeType.N_09QueRange)
            {
                string queTypeName = getQueTypeName(node);
                if (!string.IsNullOrEmpty(queTypeName))
                {//如果ZT题型的节点不为空，那么利用题型配置来判断类型
                    // The heading name matches when any configured keyword line contains it. A
                    // choice match still needs the answer check to tell single from multiple
                    // choice.
                    if (PattCollection.IsContainKeyWord(queTypeName, PattCollection.ChoicePatt.QueType))
                    {
                        return IsMultiChoice(node, doc) ? QueType.MulitChoice : QueType.SingleChoice;
                    }
                    else if (PattCollection.IsContainKeyWord(queTypeName, PattCollection.JudgePatt.QueType))
                    {
                        return QueType.Judge;
                    }
                    else if (PattCollection.IsContainKeyWord(queTypeName, PattCollection.BlankPatt.QueType))
                    {
                        return QueType.Blank;
                    }
                }
                //否则利用选项关键词判断
                if (node.String_0.Contains(MarkType.Q_12选择项目.ToString().Substring(0, 4)))
                {
                    return IsMultiChoice(node, doc) ? QueType.MulitChoice : QueType.SingleChoice;
                }
                else
                {
                    // This counts as a judge question when exactly one right/wrong keyword line
                    // contains the whole answer text. A missing answer gives -1 and falls through.
                    if (PattCollection.CountContainKeyWord(GetAnswer(node, doc), PattCollection.JudgePatt.Right + "\n" + PattCollection.JudgePatt.Wrong) == 1)
                    {
                        return QueType.Judge;
                    }
                    else
                    {
                        // MarkBlank is a test here that also rewrites the document, replacing
                        // every matched blank inside the node.
                        if (MarkBlank(node, doc, PattCollection.BlankPatt.QueTitle))
                        {
                            return QueType.Blank;
                        }
                        return QueType.ShortAnswer;
                    }
                }
            }
            return QueType.Unkown;
        }

        /// <summary>
        /// 添加填空标识
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <param name="patter"></param>
        /// <returns></returns>
        public bool MarkBlank(DocNode node, Document doc, string patter)
        {
            Range range = doc.Content;
            // The search and the replacement below are limited to the node's own range.
            range.SetRange(node.pStartPoint, node.pEndPoint);
            // The text is read once, so the regex matches come from the text as it was before any
            // replacement.
            string strSource = range.Text;
            if (string.IsNullOrEmpty(patter) || string.IsNullOrEmpty(strSource))
            {
                return false;
            }
            bool has = false;
            Regex regex = new Regex(patter, RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(strSource);
            // Each non-empty match triggers a replace-all of that literal text. A repeated match
            // value finds nothing on later passes, because the first pass already replaced every
            // copy.
            foreach (Match item in mc)
            {
                string groupValue = item.Groups[0].Value;
                if (string.IsNullOrEmpty(groupValue))
                    continue;
                has = true;
                try
                {
                    var find = range.Find;
                    find.ClearFormatting();
                    find.Text = groupValue;
                    find.Replacement.Text = "#BLANK#";
                    find.Replacement.Font.Color = WdColor.wdColorRed;
                    find.Replacement.Font.Bold = 1;//wdOne
                    find.Forward = true;
                    // Stopping at the range end instead of wrapping keeps the replacement inside
                    // the node's range.
                    find.Wrap = WdFindWrap.wdFindStop;
                    find.Format = false;
                    find.MatchCase = false;
                    find.MatchWholeWord = false;
                    find.MatchByte = true;
                    find.MatchWildcards = false;
                    find.MatchSoundsLike = false;
                    find.MatchAllWordForms = false;

                    object Replace2 = WdReplace.wdReplaceAll;
                    // The eleventh positional argument of Find.Execute is the Replace mode. The
                    // other arguments are left missing, so the Find properties set above apply.
                    find.Execute(Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                        Missing.Value, Missing.Value, Replace2, Missing.Value,
                        Missing.Value, Missing.Value, Missing.Value);
                }
                catch (Exception)
                {
                    // A failed replacement is rolled back with Undo, but the match still counts
                    // toward the true result.
                    doc.Undo();
                }
            }
            // Returns true when the pattern found any non-empty match, whether or not every
            // replacement succeeded.
            return has;
        }

        /// <summary>
        /// 得到答案的组合
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private string GetAnswer(DocNode node, Document doc)
        {
            // Null means no answer, both here and when any answer child has empty text.
            if (node.ChildNodes == null || node.ChildNodes.Count == 0)
            {
                return null;
            }
            string stringBuilder = "";
            foreach (var item in node.ChildNodes)
            {
                if (item.pType == NodeType.N_12ChoiceAnswer || item.pType == NodeType.N_11CommonAnswer)
                {
                    Range range = doc.Content;

                    // The text is taken from the answer child's own range. Each answer child
                    // contributes the part from its own pdStartPoint to the end of that text.
                    range.SetRange(item.pStartPoint, item.pEndPoint);
                    if (string.IsNullOrEmpty(range.Text))
                    {
                        return null;
                    }
                    // Skips the child's marker prefix, clamped to the text length so that
                    // Substring cannot throw. For example, "答案：A, C\r" with pdStartPoint 3 becomes
                    // "A,C" after the removals below.
                    string answer = range.Text.Substring(Math.Max(0, Math.Min(item.pdStartPoint, range.Text.Length)));
                    answer = answer.Replace("\r", "");
                    answer = answer.Replace(" ", "");
                    answer = answer.Trim();
                    // The answers of all answer children are joined with no separator.
                    stringBuilder += answer;
                }
            }
            return stringBuilder.Trim();
        }

        /// <summary>
        /// 判断是不是多选题
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool IsMultiChoice(DocNode node, Document doc)
        {
            if (node.ChildNodes == null || node.ChildNodes.Count == 0)
            {
                return false;
            }
            string answer = GetAnswer(node, doc);
            if (!string.IsNullOrEmpty(answer))
            {
                // Splits at a comma or semicolon, together with any whitespace before it. For
                // example, "A,C" gives two pieces, while "AC" stays as one piece.
                string[] items = Regex.Split(answer, @"\s*[,;]", RegexOptions.IgnoreCase);//问题 解决部分ABCD连写问题
                // Multiple choice needs at least two non-empty pieces, so a trailing comma as in
                // "A," still counts as single.
                if (items.Length > 1 && items.Where(s => !string.IsNullOrEmpty(s)).Count() > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 得到题型名称
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private string getQueTypeName(DocNode node)
        {
            DocNode nodeParent = node.Parent;
            string queTypeName = "";
            // Walks up the ancestors until it reaches the nearest question-type heading.
            while (nodeParent != null)
            {
                if (nodeParent.pType == NodeType.N_05QueType)
                {
                    // The heading value is used only if it is 1 to 10 characters long; longer or
                    // empty values count as no name.
                    queTypeName = (nodeParent.TheMarkValue.Length > 0 && nodeParent.TheMarkValue.Length <= 10) ? nodeParent.TheMarkValue : "";
                    break;
                }
                nodeParent = nodeParent.Parent;
            }

            if (!string.IsNullOrEmpty(queTypeName))
            {
                return queTypeName;
            }
            // Null, never an empty string, signals that no usable heading name was found.
            return null;
        }
    }
}
