/*
 * Runs the analysis of a Word test paper and writes the results back into the document as marks.
 * Start is the entry point. After one-time setup it removes bookmarks and comments and lets
 * PrepareHandler adjust the document. It then encodes every paragraph as a ParagraphMark record in
 * ParagraphString, cuts that string into DocNodes with the range regexes, and nests them under
 * RootNode. Finally it prunes repeated children of comprehensive nodes and passes each node to
 * MarkService. _breakDown halts the remaining steps when a stage fails, and ShowOrHideQueTypeName
 * reuses RootNode from the last Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;
using System.Text.RegularExpressions;

namespace CliperService.CliperService
{
    public class WordHelp
    {


        #region Properties
        /// <summary>
        /// 试卷字符串形式
        /// </summary>
        protected string ParagraphString { get; set; }
        /// <summary>
        /// Lets Init run only once per instance, so the template styles are copied into the first
        /// document only, whatever document is passed later.
        /// </summary>
        private bool _init = false;
        /// <summary>
        /// Once set it is never reset except by GenerateNodesTreeRoot, so a null document stops every
        /// later Start on this instance.
        /// </summary>
        private bool _breakDown = false;

        /// <summary>
        /// 整卷节点树根节点
        /// </summary>
        public DocNode RootNode { get; private set; }


        #endregion Properties

        public void Init(NetOffice.WordApi.Document doc)
        {
            if (_init) { return; }

            #region 初始化样式
            string dotxFile = Path.Combine(HelpUtils.CURRENT_PATH, "Import.dotx");
            // Without Import.dotx in the program folder, the document keeps its own styles and
            // processing continues.
            if (File.Exists(dotxFile))
            {
                doc.CopyStylesFromTemplate(dotxFile);
            }
            #endregion

            PattCollection.InitMarkPatts();
            ParagraphString = "";

            _init = true;
        }


        /// <summary>
        /// 每一次打开文档就会调用一次，文档类中不能将下面的函数中的变量设置为全局。要销毁对象
        /// </summary>
        /// <param name="doc"></param>
        public void Start(NetOffice.WordApi.Document doc,bool bFormatCleard=false)
        {
            Init(doc);
            // Cleared on every run because AddOrModify chooses between appending and replacing by
            // searching this string.
            ParagraphString = "";
            // Old bookmarks and comments are removed first, so the marks added at the end are the
            // only ones left.
            DelAllBookMark(doc);
            DeleteNote(doc);

            PrepareHandler.PrepareHandle(doc, bFormatCleard);

            //为每一个段落建立索引，使用ParagraphMark保存段落信息，构建文档段落字符串ParagraphString
            GetParMarkInf(doc);

            // GetParMarkInf sets _breakDown only for a null document; GenerateNodesTreeRoot leaves
            // it set whenever no tree could be built.
            if (_breakDown)
            {
                return ;
            }

            //根据段落基本信息构建节点树，RootNode为节点树根节点
            RootNode = GenerateNodesTreeRoot();

            if (_breakDown)
            {
                return ;
            }

            //删除复合题型的子题，避免出现重复识别子题，例如一道完形填空，同时保护完形填空文本和选项及子题
            DeleteQueUnderComprehensive(RootNode);

            if (_breakDown)
            {
                return ;
            }

            //为节点树添加Bookmark书签
            AddNodeStyleMark(RootNode, doc);

        }

       /// <summary>
       /// Toggles comments: if the document has any, they are deleted; otherwise
       /// MarkService.AddParagraphOfNode is run for each node. RootNode must come from an earlier
       /// Start, because AddNodeStyleMark throws on a null node.
       /// </summary>
       public void ShowOrHideQueTypeName(NetOffice.WordApi.Document doc)
        {
            Init(doc);

            if (doc.Comments != null && doc.Comments.Count > 0)
            {
                DeleteNote(doc);
                return;
            }

            AddNodeStyleMark(RootNode, doc, true);
        }

        /// <summary>
        /// Walks the tree depth first. Under each N_15Comprehensive node it drops every child whose
        /// String_0 is a prefix of the parent's String_0, and removed children are not visited.
        /// </summary>
        private void DeleteQueUnderComprehensive(DocNode node)
        {
            // 忽略复合题型下的子题型
            if (node != null && node.ChildNodes != null)
            {
                    for (int i = 0; i < node.ChildNodes.Count; i++)
                    {
                        DocNode subNode = node.ChildNodes[i];
                        if ((node.pType == NodeType.N_15Comprehensive) && node.String_0.StartsWith(subNode.String_0))
                        {
                            node.ChildNodes.Remove(subNode);
                            // Steps back after a removal so the element that moved into slot i is
                            // not skipped.
                            i--;
                        }
                        else
                        {
                            DeleteQueUnderComprehensive(subNode);
                        }
                    }

            }

        }

        /// <summary>
        /// Deletes the comments one by one. Any error ends the loop silently, and the remaining
        /// comments stay.
        /// </summary>
        public static void DeleteNote(NetOffice.WordApi.Document document)
        {
            try
            {
                foreach (NetOffice.WordApi.Comment comment in document.Comments)
                {
                    comment.Delete();
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// 为每一个段落建立索引，使用ParagraphMark保存段落信息，构建文档段落字符串ParagraphString
        /// </summary>
        /// <param name="doc"></param>
        private void GetParMarkInf(NetOffice.WordApi.Document doc)
        {
            // The list is local, so the type inheritance below looks back only within this
            // document and this run.
            List<ParagraphMark> aParagraphMarkList = new List<ParagraphMark>();

            if (doc == null)
            {
                _breakDown = true;
                return;
            }

            // Paragraph numbers start at 1, matching Word's Paragraphs collection, and they become
            // the p field of each record.
            int i = 1;
            //对于整卷文档中的每一个段落构建ParagraphMark类型，并添加到aParagraphMarkList中
            foreach (NetOffice.WordApi.Paragraph para in doc.Paragraphs)
            {
                //对于段落构建ParagraphMark
                ParagraphMark aParagraphMark = new ParagraphMark(i, para.Range.Start, para.Range.End);

                // Paragraphs inside tables are not matched against the rules and count as plain
                // text.
                if (para.Range.Tables.Count == 0)
                {
                    #region 对段落设置段落标记
                    //对于无表的段落添加段落标记信息，添加信息到ParagraphMark中
                    string paragraphText = para.Range.Text;
                    aParagraphMark.NomalAndQuesParis(paragraphText);
                    // A plain paragraph right after a Q_13, Q_14 or Q_15 paragraph takes over that
                    // type and match index. Because it then carries the type itself, the next
                    // plain paragraph inherits it too. Example: an analysis paragraph followed by
                    // two plain ones gives three Q_15 records. Each paragraph keeps its own mark
                    // value and offset.
                    if (aParagraphMark.PMarkType == MarkType.N_00一般文本
                        && aParagraphMarkList.Count > 0
                        && (aParagraphMarkList.Last().PMarkType == MarkType.Q_15后接解析
                            || aParagraphMarkList.Last().PMarkType == MarkType.Q_13后接填答
                            || aParagraphMarkList.Last().PMarkType == MarkType.Q_14后接选答))
                    {
                        ParagraphMark preMark = aParagraphMarkList.Last();
                        aParagraphMark.MatchIndex = preMark.MatchIndex;
                        aParagraphMark.PMarkType = preMark.PMarkType;
                    }

                    #endregion
                }
                else
                {
                    aParagraphMark.PMarkType = MarkType.N_00一般文本;
                }

                //构建文档段落字符串ParagraphString
                AddOrModify(aParagraphMark);
                i++;
                aParagraphMarkList.Add(aParagraphMark);
            }


        }


        #region Methods

        /// <summary>
        /// 根据异性和回车将大题分解为题组节点
        /// </summary>
        /// <returns></returns>
        private DocNode GenerateNodesTreeRoot()
        {
            string temParagraphSting = ParagraphString;

            //分解出的节点集合，创建用于存放子节点集合
            List<DocNode> RangeNodes = null;

            // _breakDown stays true unless a root is returned, so both null returns stop Start. A
            // rule set that matches nothing still yields a root with no children.
            _breakDown = true;
            if (PattCollection.RangePatts.Count > 0)
            {

                //每一张结果行进行分解
                foreach (RangePatt item in PattCollection.RangePatts)
                {
                    // Every range rule runs over the same full record string, and all results go
                    // into one list that is ordered afterwards.
                    GetRangeNodesByRangePattRow(temParagraphSting, item, ref RangeNodes);
                }

                //根节点，已检测完特征语句，着两个检测结果节点RangeNodes集合，封装到根节点中
                if (RangeNodes != null)
                {
                    // Sorting uses DocNode's own comparison. AddDocNodesToDocTree needs every
                    // enclosing node to come before the nodes it contains.
                    RangeNodes.Sort();

                    LinkedList<DocNode> LSortedDocNodes = new LinkedList<DocNode>(RangeNodes);

                    DocNode DocRootNode = new DocNode("DocRoot", NodeType.N_00DocRoot);

                    AddDocNodesToDocTree(DocRootNode, LSortedDocNodes);
                    _breakDown = false;
                    return DocRootNode;

                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// 添加段落标记对象信息到段落字符串中
        /// </summary>
        /// <param name="ParMark"></param>
        private void AddOrModify(ParagraphMark ParMark)
        {
            // If no record with this paragraph number is found, the record is appended. Otherwise
            // the existing record with the same number and type code is replaced in place. The
            // test is a plain substring search for "p" followed by the number.
            if (!ParagraphString.Contains("p" + ParMark.PParagraphIndex))
            {
                ParagraphString += ParMark.PMarDna;
            }
            else
            {
                // The "@V" here matches the "@V" that PMarDna writes.
                string patt_pdx = string.Format(@"p{0}_{1}_@V[^@]*@V_@S[\-\d]+@S_@E[\-\d]+@E_@D[\-\d]+@D", ParMark.PParagraphIndex, ParMark.PMarkType.ToString().Substring(0, 4));
                ParagraphString = Regex.Replace(ParagraphString, patt_pdx, ParMark.PMarDna);
            }
        }

        /// <summary>
        /// 把段落整卷文档分解成整个节点树，然后转换模式字符串保存到整篇文档字符串中
        /// </summary>
        /// <param name="string_0">字符串</param>
        /// <param name="rangePattRow">匹配模式集合</param>
        /// <param name="RangeNodes">分解出的节点集合</param>
        private void GetRangeNodesByRangePattRow(string string_0, RangePatt rangePattRow, ref List<DocNode> RangeNodes)
        {
            // A rule whose type is UnKnown, or whose pattern is empty, adds nothing and leaves
            // RangeNodes as it was, possibly null.
            if (rangePattRow.NodeType != NodeType.UnKnown && !string.IsNullOrEmpty(rangePattRow.Pattern))
            {
                string pattern = rangePattRow.Pattern;
                string nodeName = rangePattRow.NodeName;
                NodeType nodeType = rangePattRow.NodeType;

                if (pattern != "")
                {
                    if (RangeNodes == null)
                    {
                        RangeNodes = new List<DocNode>();
                    }
                    //根据匹配模式识别出节点
                    MatchCollection mc = Regex.Matches(string_0, pattern);

                    if (mc.Count > 0)
                    {
                        // Each match is one run of paragraph records, and it becomes one DocNode
                        // carrying the rule's name and type.
                        foreach (Match node in mc)
                        {
                            //对每一个匹配创建一个节点对象
                            DocNode aDocNode = new DocNode(nodeName, node.Value, nodeType);
                            RangeNodes.Add(aDocNode);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 建立节点树.
        /// </summary>
        /// <param name="RootNode">The root node.</param>
        /// <param name="SortedDocNodes">The sorted doc nodes.</param>
        private void AddDocNodesToDocTree(DocNode RootNode, LinkedList<DocNode> SortedDocNodes)
        {
            // Consumes the sorted list from the front. A node that lies within RootNode's start
            // and end becomes its child and then collects the nodes that follow it. The first node
            // outside the range hands control back to the caller, which tests that node against
            // its own range. Example, with a root spanning all nodes: A[0,100], B[10,40],
            // C[50,90], D[120,200] gives A with children B and C, and D beside A.
            while (SortedDocNodes.First != null)
            {
                // 从已排序好的文档节点选出头节点
                DocNode CurrentNode = SortedDocNodes.First.Value;

                // 头节点位置超出当前节点范围 那么将不属于当前节点
                if (RootNode.pStartPoint > CurrentNode.pStartPoint || RootNode.pEndPoint < CurrentNode.pEndPoint)
                {
                    // Nodes still in the list when the outermost call returns are left out of the
                    // tree.
                    break;
                }
                else
                {
                    // 添加子节点
                    RootNode.Add(CurrentNode);
                    SortedDocNodes.RemoveFirst();
                    AddDocNodesToDocTree(CurrentNode, SortedDocNodes);
                }

            }
        }

        /// <summary>
        /// 删除所有书签
        /// </summary>
        public void DelAllBookMark(NetOffice.WordApi.Document doc)
        {
            // Any error while deleting ends the loop without notice, and the remaining bookmarks
            // stay.
            try
            {
                if (doc.Bookmarks == null || doc.Bookmarks.Count < 1)
                {
                    return;

                }

                foreach (NetOffice.WordApi.Bookmark mark in doc.Bookmarks)
                {
                    mark.Delete();
                }
            }
            catch (Exception)
            {
                  
            }
        }

        #region Function

        /// <summary>
        /// 可选标记.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="doc">The doc.</param>
        /// <param name="showName">if set to <c>true</c> [show name].</param>
        private void AddNodeStyleMark(DocNode node, NetOffice.WordApi.Document doc, bool showName=false)
        {

            // Before marking, shortens some end points so a parent's marked range stops before its
            // first question child. Comprehensive nodes end before their first N_09QueRange child.
            // N_09QueRange nodes and IsQueChildRange nodes end before their first child that
            // IsQueChildRange accepts. If there is no such child, the end is unchanged. The end
            // points are changed on the nodes themselves, so later passes such as
            // ShowOrHideQueTypeName start from the shortened values.
            System.Collections.IEnumerator myEnumerator;
            DocNode lastNode = null;
            int calculatedEndPoint;

            if (node.pType == NodeType.N_15Comprehensive && node.ChildNodes.Count > 0)
            {
                calculatedEndPoint = node.pEndPoint;
                myEnumerator = node.ChildNodes.GetEnumerator();
                while (myEnumerator.MoveNext())
                {
                    lastNode = (DocNode)myEnumerator.Current;
                    if (lastNode != null && lastNode.pType == NodeType.N_09QueRange)
                    {
                        // Example: a first child starting at 500 with pdStartPoint 4 makes the
                        // parent end at 495.
                        calculatedEndPoint = lastNode.pStartPoint - lastNode.pdStartPoint - 1;
                        break;
                    }
                }

                node.pEndPoint = calculatedEndPoint;
            }

            if (node.pType == NodeType.N_09QueRange && node.ChildNodes.Count > 0)
            {
                calculatedEndPoint = node.pEndPoint;
                myEnumerator = node.ChildNodes.GetEnumerator();

                while (myEnumerator.MoveNext())
                {
                    lastNode = (DocNode)myEnumerator.Current;
                    if (lastNode != null && NodeRangeUntils.IsQueChildRange(lastNode.pType))
                    {
                        calculatedEndPoint = lastNode.pStartPoint - lastNode.pdStartPoint - 1;
                        break;
                    }
                }
                node.pEndPoint = calculatedEndPoint;
            }

            if (NodeRangeUntils.IsQueChildRange(node.pType) && node.ChildNodes.Count > 0)
            {
                calculatedEndPoint = node.pEndPoint;
                myEnumerator = node.ChildNodes.GetEnumerator();

                while (myEnumerator.MoveNext())
                {
                    DocNode subNode = (DocNode)myEnumerator.Current;
                    if (subNode != null && NodeRangeUntils.IsQueChildRange(subNode.pType))
                    {
                        calculatedEndPoint = subNode.pStartPoint - subNode.pdStartPoint - 1;
                        break;
                    }
                }
                node.pEndPoint = calculatedEndPoint;
            }

            //执行挑空插入书签
            if (node.pStartPoint != -1 && node.pEndPoint != -1)
            {
                // Only nodes whose start and end are both set (not -1) are marked. showName
                // switches from bookmark marking to MarkService.AddParagraphOfNode.
                if (showName)
                {
                    MarkService.Instance().AddParagraphOfNode(node, doc);
                }
                else
                {
                    MarkService.Instance().Start(node, node.pBookMarkName, doc, node.pStartPoint, node.pEndPoint);
                }

            }

            //用于子节点添加挖空
            foreach (DocNode childNode in node.ChildNodes)
            {
                // Children are handled after their parent, in list order, with the same showName.
                AddNodeStyleMark(childNode, doc,showName);
            }

        }

        #endregion Function

        #endregion Methods
    }
}
