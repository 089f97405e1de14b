/*
 * Prepares a Word document for question import and builds a tree of its marked ranges. Start first
 * edits the document: it removes bookmarks and comments, may turn fields into images, turns list
 * numbers into text, pastes floating and non-picture shapes inline, and detaches linked pictures.
 * Only then does it record each paragraph's position and mark in ParagraphString. The range
 * patterns in PattCollection run against that string, and the matches are sorted and nested by
 * containment under a root DocNode. Some children of comprehensive nodes are then pruned, and each
 * node's range goes to MarkService, which either applies style marks or, through ShowQueTypeName,
 * shows type names. The shared breakDown flag lets a failing stage stop Start before the later
 * stages run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuestionImport.Word;
using System.Reflection;
using System.Text.RegularExpressions;
using MelroRex.LaunchUtils;

namespace IxbeRa.CliperService
{
    public class WordHelp
    {
        /// <summary>
        /// Set when a stage cannot go on, and checked by Start after each stage. GetParMarkInf sets
        /// it for a null document, and GenerateNodesTreeRoot sets it as soon as it starts.
        /// </summary>
        private bool breakDown;

        /// <summary>
        /// Loads the mark patterns here, so PattCollection.RangePatts is filled before
        /// GenerateNodesTreeRoot reads it.
        /// </summary>
        public WordHelp()
        {
            PattCollection.InitMarkPatts();
            // Starts empty rather than null, because AddOrModify calls Contains on it and appends
            // to it.
            this.ParagraphString = "";
        }

        /// <summary>
        /// Holds every paragraph's mark string, joined in paragraph order; the range patterns are
        /// matched against this whole text.
        /// </summary>
        protected string ParagraphString { get; set; }
        /// <summary>
        /// The tree from the last Start. It is null when no usable pattern row existed, and it
        /// keeps its old value when Start returns before tree building.
        /// </summary>
        public DocNode RootNode { get; private set; }

        /// <summary>
        /// Runs the import pass in a fixed order. The document edits come first because they shift
        /// character positions, and GetParMarkInf then stores each paragraph's Start and End as
        /// they stand after all those edits.
        /// </summary>
        public void Start(MSWordForImport msWordForImport)
        {
            NetOffice.WordApi.Document ThisDoc = msWordForImport.Document;
            // Cleared so that marks from an earlier document are not mixed into this one.
            this.ParagraphString = "";
            DelAllBookMark(ThisDoc);
            DeleteNote(ThisDoc);
            //word公式转图片
            if (ConfXml.ConvertEq2Imge)
            {
                // Fields become images only when both ConfXml switches are on.
                if (ConfXml.UseAxMath)
                {
                    msWordForImport.ConvertField2Image();
                }
            }
            // Turning list numbering into literal text puts the numbers into each paragraph's
            // Range.Text, where NomalAndQuesParis reads them.
            ConvertListNumber(ThisDoc);
            // Cutting and pasting shapes shifts later offsets, so this must finish before
            // positions are read.
            PrepareHandle(msWordForImport);
            //解析段落标记[p1_00一般文本 123]
            GetParMarkInf(ThisDoc);
            if (this.breakDown) { return; }
            //解意思模块树
            RootNode = GenerateNodesTreeRoot();
            if (this.breakDown) { return; }
            //如果试题栏在综合题栏里面，就把试题从综合题栏剔除。
            DeleteQueUnderComprehensive(RootNode);
            if (this.breakDown) { return; }
            //给点文档段落添加样式标记###################################           
            AddNodeStyleMark(RootNode, ThisDoc);
        }

        /// <summary>
        /// 给每一种标记的试题显示对应的标记名称，以便教师修改
        /// </summary>
        /// <param name="doc"></param>
        public void ShowQueTypeName(NetOffice.WordApi.Document doc)
        {
            // Needs RootNode from a Start that got as far as tree building. It walks the same tree
            // with showName set, so MarkService.AddParagraphOfNode is called instead of
            // MarkService.Start. Ends trimmed by an earlier pass are recomputed from the same
            // children, so they come out the same.
            AddNodeStyleMark(RootNode, doc, true);
        }

        /// <summary>
        /// Depth first. Inside a comprehensive node, any child whose String_0 is a prefix of the
        /// node's own String_0 is removed and not descended into; every other child is searched the
        /// same way.
        /// </summary>
        private void DeleteQueUnderComprehensive(DocNode node)
        {
            if (node != null && node.ChildNodes != null)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    var item = node.ChildNodes[i];
                    if (node.pType == NodeType.N_15Comprehensive && node.String_0.StartsWith(item.String_0))
                    {
                        node.ChildNodes.Remove(item);
                    }
                    else
                    {
                        DeleteQueUnderComprehensive(item);
                    }
                }
            }
        }

        public static void DeleteNote(NetOffice.WordApi.Document document)
        {
            // Deletes every comment. Any exception ends the loop silently, so comments after a
            // failing one stay in the document.
            try
            {
                //删除批注
                foreach (NetOffice.WordApi.Comment item in document.Comments)
                {
                    item.Delete();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取段落标记信息
        /// </summary>
        /// <param name="doc"></param>
        private void GetParMarkInf(NetOffice.WordApi.Document doc)
        {
            var paragraphMarks = new List<ParagraphMark>();
            if (doc != null)
            {
                //段落索引是从1开始的，
                int i = 1;
                // Paragraphs arrive in document order, so i always equals Word's 1-based index of
                // the current paragraph.
                foreach (NetOffice.WordApi.Paragraph pArg in doc.Paragraphs)
                {
                    var paraMark = new ParagraphMark(i, pArg.Range.Start, pArg.Range.End);
                    // Paragraphs inside a table have their text ignored and are always given the
                    // plain-text mark.
                    if (pArg.Range.Tables.Count == 0)
                    {
                        paraMark.NomalAndQuesParis(pArg.Range.Text);
                    }
                    else
                    {
                        paraMark.pMarkType = MarkType.N_00一般文本;
                    }
                    // Adds the mark string for this paragraph, or replaces it if the index was
                    // seen before.
                    AddOrModify(paraMark);
                    i++;
                    paragraphMarks.Add(paraMark);
                }

            }
            else
            {
                // A null document makes Start return before any tree is built.
                breakDown = true;
            }
        }

        /// <summary>
        /// Builds the node tree from all range patterns. breakDown is cleared only when a root is
        /// returned.
        /// </summary>
        private DocNode GenerateNodesTreeRoot()
        {
            var paragraphMarkAll = ParagraphString;
            List<DocNode> RangeNodes = null;
            // Counted as failed until a root is returned, so every null return below makes Start
            // stop.
            breakDown = true;

            if (PattCollection.RangePatts.Count > 0)
            {
                foreach (var row in PattCollection.RangePatts)
                {
                    // All rows add their matches to one shared list. RangeNodes is created by the
                    // first row with a known type and a non-empty pattern, even if that row
                    // matches nothing.
                    GetRangeNodesByRangePattRow(paragraphMarkAll, row, ref RangeNodes);
                }
                // Null only when no row was usable; an empty list still gives a root with no
                // children.
                if (RangeNodes != null)
                {
                    // The nesting step can only place a node under the node taken just before it
                    // or an ancestor of that node, so containing ranges have to come before the
                    // ranges inside them.
                    RangeNodes.Sort();
                    // Nodes are taken off the front one at a time, which a linked list does
                    // cheaply.
                    LinkedList<DocNode> sortedDocNodes = new LinkedList<DocNode>(RangeNodes);
                    DocNode RootNode = new DocNode("文档根", NodeType.N_00DocRoot);
                    AddDocNodesToDocTree(RootNode, sortedDocNodes);
                    breakDown = false;
                    return RootNode;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }

        private void AddOrModify(ParagraphMark ParMark)
        {
            // On the first sight of an index, its mark string is appended. Otherwise the stored
            // mark with the same index and the same four-character type prefix is replaced; if the
            // prefix differs, the pattern finds nothing and the string stays as it was.
            if (!ParagraphString.Contains("p" + ParMark.pParagraphIndex))
            {
                ParagraphString += ParMark.pMarDNA;
            }
            else
            {
                // For example, index 3 with type N_00一般文本 gives the prefix "N_00", so the pattern
                // finds "p3_N_00_@V…@V_@S…@S_@E…@E_@D…@D" with any value and signed numbers.
                string OldMarkDNA = string.Format(@"p{0}_{1}_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D",
                                          ParMark.pParagraphIndex, ParMark.pMarkType.ToString().Substring(0, 4));
                ParagraphString = Regex.Replace(ParagraphString, OldMarkDNA, ParMark.pMarDNA);
            }
        }

        /// <summary>
        /// 获取匹配的节点
        /// </summary>
        /// <param name="string_0">段落标记字符串</param>
        /// <param name="rangePattRow">匹配模式</param>
        /// <param name="RangeNodes">输出的文档节点的集合</param>
        private void GetRangeNodesByRangePattRow(string string_0, RangePatt rangePattRow, ref List<DocNode> RangeNodes)
        {
            // Rows with NodeType.UnKnown or an empty pattern add nothing and leave RangeNodes
            // untouched.
            if (rangePattRow.NodeType != NodeType.UnKnown && !string.IsNullOrEmpty(rangePattRow.Pattern))
            {
                string pMatchPatt = rangePattRow.Pattern;
                string Name = rangePattRow.NodeName;
                NodeType NodeType = rangePattRow.NodeType;
                if (pMatchPatt != "")
                {
                    if (RangeNodes == null)
                    {
                        RangeNodes = new List<DocNode>();
                    }
                    // Every non-overlapping match in the whole mark string becomes one node,
                    // carrying the row's name, the matched text and the row's node type.
                    MatchCollection pMatchResults = System.Text.RegularExpressions.Regex.Matches(string_0, pMatchPatt);
                    if (pMatchResults.Count > 0)
                    {
                        foreach (Match matchRow in pMatchResults)
                        {
                            DocNode docNode = new DocNode(Name, matchRow.Value, NodeType);
                            RangeNodes.Add(docNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将排序后的节点放入合适的树节中
        /// </summary>
        /// <param name="SortedDocNodes">已经排序的段落</param>
        /// <param name="RootNode">要放入的节点</param>
        private void AddDocNodesToDocTree(DocNode RootNode, LinkedList<DocNode> SortedDocNodes)
        {
            // Takes nodes off the front while they fit inside RootNode; each becomes a child and
            // then, by recursion, claims the nodes after it. Example: with A 0–100, B 10–40, C
            // 50–90 and D 120–200, A goes under the root and B under A. C does not fit B and
            // returns to A, and D fails C and A, so it lands on the root.
            while (SortedDocNodes.First != null)
            {
                DocNode moveNodeRow = SortedDocNodes.First.Value;
                // A node reaching outside this range stays in the list for an ancestor's loop to
                // test.
                if (RootNode.pStartPoint > moveNodeRow.pStartPoint || RootNode.pEndPoint < moveNodeRow.pEndPoint)
                { break; }
                moveNodeRow.Parent = RootNode;
                RootNode.ChildNodes.Add(moveNodeRow);
                SortedDocNodes.RemoveFirst();
                AddDocNodesToDocTree(moveNodeRow, SortedDocNodes);
            }
        }

        private void ConvertListNumber(NetOffice.WordApi.Document doc)
        {
            if (doc != null)
            {
                // Missing.Value leaves the optional argument at Word's default.
                doc.Content.ListFormat.ConvertNumbersToText(Missing.Value);
            }
        }

        /// <summary>
        /// 删除文档的所有书签
        /// </summary>
        /// <param name="doc"></param>
        private void DelAllBookMark(NetOffice.WordApi.Document doc)
        {
            try
            {
                // Returns at once when there are no bookmarks. A failing Delete ends the loop
                // silently and leaves the rest in place.
                if (doc.Bookmarks == null || doc.Bookmarks.Count < 1)
                {
                    return;
                }

                foreach (NetOffice.WordApi.Bookmark item in doc.Bookmarks)
                {
                    item.Delete();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 给文档段落添加样式标记
        /// </summary>
        /// <param name="node">一定要传进去根节点，保证子节点的范围被父节点包围</param>
        /// <param name="doc"></param>
        /// <param name="showName">是否只是显示节点对应的类型，还是给文档添加样式标记，</param>
        private void AddNodeStyleMark(DocNode node, NetOffice.WordApi.Document doc, bool showName = false)
        {
            DocNode childNodeRow = null;
            int endInt;
            // A comprehensive node's end is cut to just before its first question-range child, so
            // its mark covers only the part ahead of the questions. Example: a first child with
            // pStartPoint 500 and pdStartPoint 3 gives an end of 496.
            if (node.pType == NodeType.N_15Comprehensive && node.ChildNodes.Count > 0)
            {
                endInt = node.pEndPoint;
                foreach (var item in node.ChildNodes)
                {
                    childNodeRow = item as DocNode;
                    if (childNodeRow != null && (childNodeRow.pType == NodeType.N_09QueRange))
                    {
                        endInt = childNodeRow.pStartPoint - childNodeRow.pdStartPoint - 1;
                        break;
                    }
                }
                // The trimmed end is written back, so it stays on the node in RootNode after this
                // call.
                node.pEndPoint = endInt;
            }
            // A question range is cut the same way, at its first child of a kind that
            // IsQueChildRange accepts.
            if (node.pType == NodeType.N_09QueRange && node.ChildNodes.Count > 0)
            {
                endInt = node.pEndPoint;
                foreach (var item in node.ChildNodes)
                {
                    childNodeRow = item as DocNode;
                    if (childNodeRow != null && NodeRangeUntils.IsQueChildRange(childNodeRow.pType))
                    {
                        endInt = childNodeRow.pStartPoint - childNodeRow.pdStartPoint - 1;
                        break;
                    }
                }
                node.pEndPoint = endInt;
            }

            // Question parts are also trimmed at their first part-type child, so a parent's mark
            // stops where a nested part begins.
            if (NodeRangeUntils.IsQueChildRange(node.pType) && node.ChildNodes.Count > 0)
            {
                endInt = node.pEndPoint;
                foreach (var item in node.ChildNodes)
                {
                    childNodeRow = item as DocNode;
                    if (childNodeRow != null && NodeRangeUntils.IsQueChildRange(childNodeRow.pType))
                    {
                        endInt = childNodeRow.pStartPoint - childNodeRow.pdStartPoint - 1;
                        break;
                    }
                }
                node.pEndPoint = endInt;
            }

            // Nodes with either point at -1 get no mark, but their children are still visited
            // below.
            if (node.pStartPoint != -1 && node.pEndPoint != -1)
            {
                if (showName)
                {
                    MarkService.Instance().AddParagraphOfNode(node, doc);
                }
                else
                {
                    MarkService.Instance().Start(node, node.pBookMarkName, doc, node.pStartPoint, node.pEndPoint);
                }
            }

            // Children are marked after their parent, in tree order; trimming a parent's end does
            // not touch the children's own points.
            foreach (var item in node.ChildNodes)
            {
                AddNodeStyleMark(item, doc, showName);
            }
        }

        private void PrepareHandle(MSWordForImport wordForImport)
        {
            // Shapes are first pasted inline, and any links left afterwards are detached.
            PrepareHandleImage(wordForImport);
            BreakInternetPictureLinks(wordForImport);
        }

        //图片紧接着文本移动
        private void PrepareHandleImage(MSWordForImport wordForImport)
        {
            var missing = Missing.Value;
            // Each floating shape is cut and the caret placed at the start of its anchor
            // paragraph. The caret is moved by lines and characters toward where the shape was
            // drawn, and the shape is pasted there inline.
            if (wordForImport.Document.Shapes.Count > 0)
            {
                // The count is read once; listShapes holds the shapes in ShapeComparer order,
                // taken before any cut.
                var shapes = wordForImport.Document.Shapes.Count;
                List<NetOffice.WordApi.Shape> listShapes;
                SortShapes(wordForImport, out listShapes);
                for (int i = 0; i < shapes; i++)
                {
                    try
                    {
                        var ashape = listShapes[i];
                        // anchor 实际上分析xml看来是说pic锚的位置，而不是pic真正的位置，pic的真正的定位由5个属性影响
                        var range = ashape.Anchor.Paragraphs[1].Range;
                        // A zero-length range at the anchor paragraph's start gives top1 and
                        // left1, the reference point that the shape's Top and Left offsets are
                        // added to.
                        var range1 = wordForImport.Application.ActiveDocument.Range(range.Start, range.Start);
                        ashape.Select();
                        var left = ashape.Left;
                        var top = ashape.Top;
                        wordForImport.Application.Selection.Cut();
                        range1.Select();
                        var top1 = (float)wordForImport.Application.Selection.get_Information(
                            NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                        var left1 = (float)wordForImport.Application.Selection.get_Information(
                            NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                        // An offset below -200 points is treated as zero, so the caret stays where
                        // the anchor places it on that axis.
                        if (top < -200.0f)
                        {
                            top = 0;
                        }

                        if (left < -200.0f)
                        {
                            left = 0;
                        }

                        var n = 60; //上下移动至多60行
                        var term = false;

                        // Moves down until a line reaches top1 + top. Example: top1 100 and top 40
                        // give a target of 140. A line at 150 is within 15 points and is kept,
                        // while a line at 160 sets term, so the caret goes back up one line.
                        if (top > 0)
                        {
                            while (n-- > 0)
                            {
                                wordForImport.Application.Selection.MoveDown(
                                    NetOffice.WordApi.Enums.WdUnits.wdLine);
                                var newTop = (float)wordForImport.Application.Selection.get_Information(
                                    NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                                if (top1 + top > newTop)
                                {
                                    continue;
                                }
                                if (top1 + top > newTop - 15)
                                {
                                    break;
                                }
                                else
                                {
                                    term = true;
                                    break;
                                }
                            }

                            if (term)
                            {
                                wordForImport.Application.Selection.MoveUp(
                                    NetOffice.WordApi.Enums.WdUnits.wdLine);
                            }
                        }
                        else if (top < 0)
                        {
                            // topnew holds the last line still below the target. Example: top1 200
                            // and top -50 give 150. After lines at 180 and 160 the caret reaches
                            // 140; 160 is within 15 points of 150, so term moves the caret back
                            // down to that line.
                            var topnew = top1;
                            while (n-- > 0)
                            {
                                wordForImport.Application.Selection.MoveUp(
                                    NetOffice.WordApi.Enums.WdUnits.wdLine);
                                var newTop = (float)wordForImport.Application.Selection.get_Information(
                                    NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                                if (top1 + top < newTop)
                                {
                                    topnew = newTop;
                                    continue;
                                }
                                if (top1 + top < topnew - 15)
                                {
                                    break;
                                }
                                else
                                {
                                    term = true;
                                    break;
                                }
                            }

                            if (term)
                            {
                                wordForImport.Application.Selection.MoveDown(
                                    NetOffice.WordApi.Enums.WdUnits.wdLine);
                            }
                        }

                        var m = 200; //左右移动至多200字
                        var previousPosition = 0.0f;
                        // Steps right until the caret is within 4 points of left1 + left. Example:
                        // left1 90 and left 30 stop at the first position of 116 or more.
                        if (left > 0)
                        {
                            var reachEnd = false;
                            while (m-- > 0)
                            {
                                var nl = (float)wordForImport.Application.Selection.get_Information(
                                    NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                                if (nl - left1 >= left - 4.0f) //浮点数计算误差
                                {
                                    break;
                                }

                                // No gain in position after a step means the line end was reached,
                                // and the caret steps back one character.
                                if (nl - previousPosition < 0.000001) //浮点数计算误差
                                {
                                    //到头了
                                    reachEnd = true;
                                    break;
                                }
                                previousPosition = nl;
                                wordForImport.Application.Selection.MoveRight(
                                    NetOffice.WordApi.Enums.WdUnits.wdCharacter);
                            }

                            if (reachEnd)
                            {
                                wordForImport.Application.Selection.MoveLeft(
                                    NetOffice.WordApi.Enums.WdUnits.wdCharacter);
                            }
                        }
                        else if (left < 0)
                        {
                            var reachEnd = false;
                            // Starting at float.MaxValue keeps the first check from firing. Later,
                            // a position larger than the last one after a left step ends the loop,
                            // and the caret moves back right.
                            previousPosition = float.MaxValue;
                            while (m-- > 0)
                            {
                                var nl = (float)wordForImport.Application.Selection.get_Information(
                                    NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                                if (nl + left >= left1 - 4.0f) //浮点数计算误差
                                {
                                    break;
                                }

                                if (nl - previousPosition > 0.000001) //浮点数计算误差
                                {
                                    reachEnd = true;
                                    break;
                                }

                                previousPosition = nl;
                                wordForImport.Application.Selection.MoveLeft(
                                    NetOffice.WordApi.Enums.WdUnits.wdCharacter);
                            }
                            if (reachEnd)
                            {
                                wordForImport.Application.Selection.MoveRight(
                                    NetOffice.WordApi.Enums.WdUnits.wdCharacter);
                            }
                        }

                        // Pastes the cut shape at the caret, inline, as a metafile picture. A
                        // failure for one shape is swallowed, and the loop goes on with the next.
                        wordForImport.Application.Selection.PasteSpecial(missing,
                            MSWordForImport.falseValue,
                            NetOffice.WordApi.Enums.WdOLEPlacement.wdInLine,
                            MSWordForImport.falseValue,
                            NetOffice.WordApi.Enums.WdPasteDataType.wdPasteMetafilePicture, missing,
                            missing);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }

            if (wordForImport.Document.InlineShapes.Count > 0)
            {
                // The count is re-read on each pass, and Word's collection is 1-based, hence i +
                // 1. Inline shapes that are plain pictures are left alone; the rest are cut and
                // pasted back in place as metafile pictures.
                for (int i = 0; i < wordForImport.Document.InlineShapes.Count; i++)
                {
                    var shape = wordForImport.Document.InlineShapes[i + 1];
                    if (shape.Type != NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapePicture)
                    {
                        //图片，外部对象，对嵌入图片，嵌入文档，
                        try
                        {
                            shape.Select();
                            wordForImport.Application.Selection.Cut();
                            wordForImport.Application.Selection.PasteSpecial(missing,
                                MSWordForImport.falseValue,
                                NetOffice.WordApi.Enums.WdOLEPlacement.wdInLine,
                                MSWordForImport.falseValue,
                                NetOffice.WordApi.Enums.WdPasteDataType.wdPasteMetafilePicture, missing,
                                missing);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    }
                }
            }
        }

        private void SortShapes(MSWordForImport wordForImport, out List<NetOffice.WordApi.Shape> listShapes)
        {
            // ToList takes the shapes in collection order, and the sort then reorders them. The
            // comparer moves Word's selection while it works.
            listShapes = wordForImport.Document.Shapes.ToList();

            var shapeComparer = new ShapeComparer {TheMsWordForImport = wordForImport};
            listShapes.Sort(shapeComparer);
        }

        private void BreakInternetPictureLinks(MSWordForImport wordForImport)
        {
            // Connectivity is checked once for the whole pass.
            bool connect = MelroRex.LaunchUtils.NetWorkUtils.InternetConnectionAvailable;
            var shapes = wordForImport.Document.Shapes.Count;
            var inlineShapes = wordForImport.Document.InlineShapes.Count;
            if (shapes > 0)
            {
                // Indexes run from the last shape to the first within Word's 1-based collection,
                // using counts taken before the loop.
                for (int i = 0; i < shapes; i++)
                {
                    try
                    {
                        var shape = wordForImport.Document.Shapes[shapes - i];
                        if (shape.Type == NetOffice.OfficeApi.Enums.MsoShapeType.msoLinkedPicture)
                        {
                            // When offline, the shape is passed to RemoveChildObject, and the
                            // throw, caught below, skips the link settings for it.
                            if (!connect)
                            {
                                //图片，Picture
                                wordForImport.Document.Shapes.RemoveChildObject(shape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            // When online, automatic updating is turned off and the picture is set
                            // to be saved in the document.
                            shape.LinkFormat.AutoUpdate = false;
                            shape.LinkFormat.SourceFullName = "";
                            shape.LinkFormat.SavePictureWithDocument = true;
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
            if (inlineShapes > 0)
            {
                for (int i = 0; i < inlineShapes; i++)
                {
                    try
                    {
                        var shape = wordForImport.Document.InlineShapes[inlineShapes - i];
                        // Linked OLE objects and both kinds of linked picture are handled the same
                        // way as the floating shapes above.
                        if (shape.Type == NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedOLEObject ||
                          shape.Type ==
                          NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedPicture
                          || shape.Type ==
                          NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedPictureHorizontalLine)
                        {
                            //链接图片
                            if (!connect)
                            {
                                wordForImport.Document.InlineShapes.RemoveChildObject(shape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            shape.LinkFormat.AutoUpdate = false;
                            shape.LinkFormat.SourceFullName = "";
                            shape.LinkFormat.SavePictureWithDocument = true;
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }
    }


    /// <summary>
    /// Orders floating shapes by the page position of their anchor paragraph's start: page first,
    /// then left, then top, then the shape's own Left.
    /// </summary>
    public class ShapeComparer : IComparer<NetOffice.WordApi.Shape>
    {
        public MSWordForImport TheMsWordForImport { set; get; }

        /// <summary>
        /// TheMsWordForImport must be set first. Each call selects a zero-length range at both
        /// anchors to read page and position, so sorting leaves the selection on the last anchor
        /// compared.
        /// </summary>
        public int Compare(NetOffice.WordApi.Shape x, NetOffice.WordApi.Shape y)
        {
            var range1 = x.Anchor.Paragraphs[1].Range;
            var range11 = TheMsWordForImport.Application.ActiveDocument.Range(range1.Start, range1.Start);
            var left1 = x.Left;
            range11.Select();
            var top11 = (float)TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
            var left11 = (float)TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
            var page11 = Convert.ToInt32(TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdActiveEndPageNumber));

            var range2 = y.Anchor.Paragraphs[1].Range;
            var range22 = TheMsWordForImport.Application.ActiveDocument.Range(range2.Start, range2.Start);
            var left2 = y.Left;
            range22.Select();
            var top22 = (float)TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
            var left22 = (float)TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
            var page22 = Convert.ToInt32(TheMsWordForImport.Application.Selection.get_Information(
                NetOffice.WordApi.Enums.WdInformation.wdActiveEndPageNumber));

            // Example: two shapes anchored on the same page at horizontal positions of 72 and 90
            // points compare as -1, whatever their tops.
            if (page11 != page22)
            {
                return page11 < page22 ? -1 : 1;
            }
            if (left11 < left22)
            {
                return -1;
            }
            if (left11 > left22)
            {
                return 1;
            }
            if (top11 < top22)
            {
                return -1;
            }
            if (top11 > top22)
            {
                return 1;
            }
            if (left1 < left2)
            {
                return -1;
            }
            if (left1 > left2)
            {
                return 1;
            }
            return 0;
        }
    }
}
