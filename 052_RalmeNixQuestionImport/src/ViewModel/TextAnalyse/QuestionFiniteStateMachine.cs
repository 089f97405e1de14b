/*
 * Turns question text into a tree of Node objects under the caller's root. GetNodeQueue rewrites
 * the text with RegxUtils, tokenizes it and cuts it at tokens that match a symbol pattern: each
 * such token starts a new node, the tokens after it become that node's content, and text before
 * the first symbol is kept apart in _notReadyProcessContent. Symbol nodes that
 * NodeUtils.IsSymbolLineHeader accepts go to one queue and the rest go to unLineHeaderQueue, and
 * each node is linked through Adjacent to the symbol node before it. BuildTree places the first
 * queue using a stack of open nodes, and the other nodes are then merged or inserted group by
 * group, with Adjacent and AdjacentPos repointed after every merge. The dictionary _indexWords
 * used throughout is filled by InitPatternAndIndexFromDict, and the machine state lives in fields,
 * so Run resets it first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lucene.Chinese;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.TokenAttributes;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    /// <summary>
    /// 一个有原状态和现状态的状态机，目的在于提取题型，构建树
    /// </summary>
    public class QuestionFiniteStateMachine
    {
        #region 状态转换相关枚举

        /// <summary>
        /// 状态机状态
        /// </summary>
        private enum MachineStatus
        {
            /// <summary>
            /// NotReady holds until the first symbol token, QuestionSymbol is set on each symbol
            /// and QuestionContent once content follows; MachineSwitch only tells NotReady apart
            /// from the other two.
            /// </summary>
            NotReady = -1,
            QuestionSymbol = 0,
            QuestionContent = 1,
        }

        /// <summary>
        /// 状态机转换过程
        /// </summary>
        private enum MachineProcess
        {
            /// <summary>
            /// Outcomes of MachineSwitch that GetNodeQueue acts on; FirstSymbolProcess and
            /// SymbolProcess share one branch there.
            /// </summary>
            NotReadyProcess = -1,
            FirstSymbolProcess = 0,
            ContentProcess = 1,
            SymbolProcess = 2,
        }

        #endregion

        #region 状态转换枚举的相关属性与方法

        /// <summary>
        /// 初始状态为没有准备好的状态
        /// </summary>
        private MachineStatus _machineStatus = MachineStatus.NotReady;

        /// <summary>
        /// 题型名称词典
        /// </summary>
        private string[] _indexWords = new string[283];

        /// <summary>
        /// 出现第一个符号之前的内容
        /// </summary>
        private string _notReadyProcessContent = "";

        /// <summary>
        /// 开始匹配字符是否是一个符号
        /// </summary>
        /// <param name="charOrSymbol"></param>
        /// <param name="text"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private int MatchSymbolIndex(string charOrSymbol, string text, int index)
        {
            // Index of the first pattern that matches the whole token, or -1. A matched token that
            // contains "." is withdrawn (-1) when the text from its offset reads as a score such
            // as "3.5分", so the score stays content instead of opening a new node.
            var matchSymbolIndex = RegxUtils.MatchSymbolIndex(charOrSymbol);
            if (matchSymbolIndex >= 0)
            {
                if (!string.IsNullOrEmpty(charOrSymbol))
                {
                    //可能还有多分的问题
                    if (charOrSymbol.Contains("."))
                    {
                        if (RegxUtils.IsScore(charOrSymbol, text, index))
                        {
                            return -1;
                        }
                    }
                }
            }
            return matchSymbolIndex;
        }


        /// <summary>
        /// 内容匹配
        /// </summary>
        /// <param name="charOrSymbol"></param>
        /// <param name="currentNode"></param>
        private void ContentProcess(string charOrSymbol, ref Node currentNode)
        {
            // preNode is not null here: ContentProcess is only chosen after a symbol has left the
            // NotReady state, and that symbol set preNode.
            currentNode.Content += charOrSymbol;
            _machineStatus = MachineStatus.QuestionContent;
        }

        #endregion

        #region 状态机功能方法

        #region 分析文本

        /// <summary>
        /// 分析文本
        /// </summary>
        /// <param name="text"></param>
        /// <param name="root"></param>
        public void Run(string text, Node root)
        {
            Queue<Node> queueNode, unLineHeaderQueue;

            // State and pre-symbol text are fields, so they are reset to keep a second Run on the
            // same instance from continuing the previous text.
            _machineStatus = MachineStatus.NotReady;
            _notReadyProcessContent = "";
            // Order matters: empty non-header runs are merged before the tree is built, and the
            // remaining non-header nodes are placed only after every line-header node is in the
            // tree, because their placement is judged against root.
            GetNodeQueue(out queueNode, out unLineHeaderQueue, text);
            PreHandleNullUnHeaderQueue(ref unLineHeaderQueue);
            BuildTree(queueNode, root, unLineHeaderQueue);
            InsertUnLineHeaderQueue(unLineHeaderQueue, root);
        }

        /// <summary>
        /// 由于存在     1.有空格的头
        ///             答：答案内容
        /// </summary>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        public void PreHandleRoot(Node root, Queue<Node> unLineHeaderQueue)
        {
            // The search restarts from root after each merge because the merge moves children
            // around; the loop stops when FindArgumentNode returns null or a node that
            // ContainParent rejects.
            var argumentNode = NodeUtils.FindArgumentNode(root);
            while (argumentNode != null)
            {
                if (NodeUtils.ContainParent(argumentNode))
                {
                    // The IsNullMerge flag that PreHandleNullUnHeaderQueue may have set is cleared
                    // before the parent is merged into the grandparent.
                    argumentNode.IsNullMerge = false;
                    MergeParentToGrandParent(argumentNode, unLineHeaderQueue);
                    argumentNode = NodeUtils.FindArgumentNode(root);
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// 构建树
        /// </summary>
        /// <param name="queueNode"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void BuildTree(Queue<Node> queueNode, Node root, Queue<Node> unLineHeaderQueue)
        {
            if (queueNode == null || queueNode.Count == 0)
            {
                return;
            }
            // The stack holds the chain of open nodes with root at the bottom; the first header
            // always goes directly under root.
            var initStack = NewAInitStack(root);
            var nodeHeader = queueNode.Dequeue();
            Node.AddChild(root, nodeHeader);
            initStack.Push(nodeHeader);
            while (queueNode.Count > 0)
            {
                var isHandled = false;
                nodeHeader = queueNode.Dequeue();
                var peekNode = initStack.Peek();
                
                // Runs on the partly built tree before each new header is placed.
                PreHandleRoot(root, unLineHeaderQueue);
                
                // A header of the same type as the top node normally becomes its sibling. The
                // lookahead asks whether the next header also continues the top node (type not 5
                // or 6, IsSameTypeNode with succession, same score); if so, the current header is
                // folded into the top node's text instead.
                if (NodeUtils.IsSameTypeNode(nodeHeader.IndexType, peekNode, nodeHeader.IndexWord, _indexWords, false))
                {
                    if (queueNode.Count > 0)
                    {
                        var nextHeader = queueNode.Peek();
                        if (nextHeader.IndexType != 5 && nextHeader.IndexType != 6 &&
                            NodeUtils.IsSameTypeNode(nextHeader.IndexType, peekNode, nextHeader.IndexWord, _indexWords,
                                                     true) && NodeUtils.ScoreSame(peekNode, nextHeader))
                        {
                            // With top content "A" and a header with word "W" and content "B", the
                            // top becomes "AWB". MoveAdjacent then moves non-header nodes that
                            // hung off the folded header onto the top, and the header is never
                            // pushed.
                            peekNode.Content += nodeHeader.IndexWord + nodeHeader.Content;
                            MoveAdjacent(peekNode, nodeHeader, unLineHeaderQueue);
                            isHandled = true;
                        }
                        else
                        {
                            // Sibling case: the header goes under the top's parent and the top is
                            // popped, so the header pushed at the end takes its place.
                            Node.AddChild(peekNode.Parent, nodeHeader);
                            initStack.Pop();
                        }
                    }
                    else
                    {
                        Node.AddChild(peekNode.Parent, nodeHeader);
                        initStack.Pop();
                    }
                }
                else
                {
                    // Different type: look down the stack for an open node of the header's type.
                    // On success, GetSameTypeNode has popped that node and everything above it, so
                    // the header becomes its sibling and the deeper levels are closed.
                    var allowNode = GetSameTypeNode(ref initStack, nodeHeader.IndexType, nodeHeader.IndexWord, false);
                    if (allowNode != null)
                    {
                        Node.AddChild(allowNode.Parent, nodeHeader);
                    }
                    else
                    {
                        // No match anywhere on the stack: index types 5 and 6 become siblings of
                        // the top, every other type becomes its child.
                        if ((nodeHeader.IndexType == 5 || nodeHeader.IndexType == 6) && peekNode.Parent != null)
                        {
                            Node.AddChild(peekNode.Parent, nodeHeader);
                        }
                        else
                        {
                            Node.AddChild(peekNode, nodeHeader);
                        }
                    }
                }
                // Each placed header becomes the new top; only a folded header is skipped.
                if (!isHandled)
                {
                    initStack.Push(nodeHeader);
                }
            }
        }

        /// <summary>
        /// 插入非行头节点
        /// </summary>
        /// <param name="unLineHeaderQueue"></param>
        /// <param name="root"></param>
        private void InsertUnLineHeaderQueue(Queue<Node> unLineHeaderQueue, Node root)
        {
            if (unLineHeaderQueue == null || unLineHeaderQueue.Count == 0)
            {
                return;
            }
            while (unLineHeaderQueue.Count > 0)
            {
                // Nothing in this class dequeues from unLineHeaderQueue, so the loop ends only
                // when GetMaxRelationQueue removes the nodes it returns.
                var maxRelationQueue = NodeCollectUtils.GetMaxRelationQueue(unLineHeaderQueue, _indexWords);
                InsertRelationQueue(maxRelationQueue, root, unLineHeaderQueue);
            }
        }

        /// <summary>
        /// 插入关系队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void InsertRelationQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue)
        {
            // Groups with any blank node take the blank path, which splits again into single,
            // partly blank and all blank. Every path asks UnHeaderLineJudge for one placement and
            // applies it to each node of the group.
            if (NodeCollectUtils.GetBlankNodeCount(relationQueue) > 0)
            {
                InsertBlankRelationQueue(relationQueue, root, unLineHeaderQueue);
            }
            else
            {
                InsertNoBlankRelationQueue(relationQueue, root, unLineHeaderQueue);
            }
        }

        /// <summary>
        /// 插入有空格队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void InsertBlankRelationQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue)
        {
            if (relationQueue.Count == 1)
            {
                // A single node is placed relative to its own Adjacent, which is also passed as
                // the parent argument.
                var currentNode = relationQueue.Dequeue();
                var result = UnHeaderLineJudge.SingleBlankNode(currentNode, root, _indexWords);
                InsertNode(currentNode, root, result, unLineHeaderQueue, currentNode.Adjacent);
            }
            else
            {
                var blankCount = NodeCollectUtils.GetBlankNodeCount(relationQueue);
                if (relationQueue.Count != blankCount)
                {
                    InsertNotAllBlankQueue(relationQueue, root, unLineHeaderQueue);
                }
                else
                {
                    InsertAllBlankQueue(relationQueue, root, unLineHeaderQueue);
                }
            }
        }

        /// <summary>
        /// 插入存在空格但不都是空格的队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void InsertNotAllBlankQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue)
        {
            var result = UnHeaderLineJudge.NotAllBlankNode(relationQueue, root, _indexWords);
            InsertQueue(relationQueue, root, unLineHeaderQueue, result);
        }

        /// <summary>
        /// 插入有空格且全部存在空格的队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void InsertAllBlankQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue)
        {
            var result = UnHeaderLineJudge.AllBlankNode(relationQueue, root, _indexWords);
            InsertQueue(relationQueue, root, unLineHeaderQueue, result);
        }

        /// <summary>
        /// 插入无空格节点队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        private void InsertNoBlankRelationQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue)
        {
            if (relationQueue.Count == 1)
            {
                var currentNode = relationQueue.Dequeue();
                var result = UnHeaderLineJudge.SingleNoBlankNode(currentNode, root, _indexWords);
                InsertNode(currentNode, root, result, unLineHeaderQueue, currentNode.Adjacent);
            }
            else
            {
                // A group of several nodes gets one shared result from
                // UnHeaderLineJudge.NoBlankNode and is placed by InsertQueue.
                var result = UnHeaderLineJudge.NoBlankNode(relationQueue, root, _indexWords);
                InsertQueue(relationQueue, root, unLineHeaderQueue, result);
            }
        }

        /// <summary>
        /// 插入节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="root"></param>
        /// <param name="result"></param>
        /// <param name="unLineHeaderQueue"></param>
        /// <param name="parent"> </param>
        private void InsertNode(Node node, Node root, UnHeaderLineResult result, Queue<Node> unLineHeaderQueue, Node parent)
        {
            // Applies one UnHeaderLineResult. Only ChildNode uses the parent argument; the other
            // cases work from node.Adjacent.
            var adjacentNode = node.Adjacent;
            switch (result)
            {
                #region 判断是子节点

                case UnHeaderLineResult.ChildNode:
                    // The node goes right after its Adjacent when that is one of parent's
                    // children, otherwise first. With children [A,B,C] and Adjacent B, index is 1
                    // and the node lands at 2; if Adjacent is absent, index reaches 3 == Count, is
                    // reset to -1, and the node lands at 0.
                    if (parent.Children != null && parent.Children.Count > 0)
                    {
                        var index = 0;
                        foreach (var child in parent.Children)
                        {
                            if (node.Adjacent == child)
                            {
                                break;
                            }
                            index++;
                        }
                        if (index == parent.Children.Count)
                        {
                            index = -1;
                        }
                        Node.InsertChild(parent, node, index + 1);
                    }
                    else
                    {
                        Node.InsertChild(parent, node, 0);
                    }
                    break;

                #endregion

                #region 判断是上一级节点

                case UnHeaderLineResult.ProgenitorNode:
                    // NodeUtils.GetSameTypeNode searches from adjacentNode for a node of the same
                    // type. The node is inserted right after it in that node's parent and takes
                    // over adjacentNode's trailing children; if none is found or it has no parent,
                    // the node is not added to the tree.
                    var fatherNode = NodeUtils.GetSameTypeNode(adjacentNode, node, _indexWords, true);
                    if (fatherNode != null)
                    {
                        var grandfa = fatherNode.Parent;
                        if (grandfa != null)
                        {
                            MoveChildren(adjacentNode, node);
                            var pos = grandfa.Children.IndexOf(fatherNode);
                            Node.InsertChild(grandfa, node, pos + 1);
                        }
                    }
                    break;

                #endregion

                #region 判断是兄弟节点

                case UnHeaderLineResult.BrotherNode:
                    // The node goes directly after adjacentNode in adjacentNode's parent and takes
                    // over the children outside adjacentNode's leading Adjacent chain (see
                    // MoveChildren). Without a parent, the node is not added.
                    var fa = adjacentNode.Parent;
                    if (fa != null)
                    {
                        var pos = fa.Children.IndexOf(adjacentNode);
                        MoveChildren(adjacentNode, node);
                        Node.InsertChild(fa, node, pos + 1);
                    }
                    break;

                #endregion

                #region 判断是附属节点

                case UnHeaderLineResult.AsContent:
                    // The node itself is not added: its text is spliced into adjacentNode's
                    // content, appended when AdjacentPos is -1 and inserted at AdjacentPos
                    // otherwise.
                    var currentContent = node.IndexWord + node.Content;
                    if (node.AdjacentPos == -1)
                    {
                        adjacentNode.Content += node.IndexWord + node.Content;
                    }
                    else
                    {
                        adjacentNode.Content = adjacentNode.Content.Insert(node.AdjacentPos, node.IndexWord + node.Content);
                    }
                    // Length stays -1 for empty text, which the loop below treats as no shift.
                    var length = -1;
                    if (!string.IsNullOrEmpty(currentContent))
                    {
                        length = currentContent.Length;
                    }
                    // Nodes that pointed at the merged node now point at adjacentNode. Every
                    // positive AdjacentPos on adjacentNode, including those just moved, is shifted
                    // by the inserted length: inserting "Wab" (3 characters) turns 7 into 10.
                    MoveAdjacent(adjacentNode, node, unLineHeaderQueue);
                    foreach (var item in unLineHeaderQueue)
                    {
                        if (item.Adjacent == adjacentNode)
                        {
                            if (item.AdjacentPos > 0 && length > 0)
                            {
                                item.AdjacentPos += length;
                            }
                        }
                    }
                    break;

                #endregion
            }
        }

        #endregion

        #region 合并父结点与祖父结点

        /// <summary>
        /// 合并父节点与祖父结点
        /// </summary>
        /// <param name="argumentNode"></param>
        /// <param name="unLineHeaderQueue"></param>
        public void MergeParentToGrandParent(Node argumentNode, Queue<Node> unLineHeaderQueue)
        {
            // Each current child of the grandparent, parentNode among them, is flattened into the
            // grandparent's content in order. The grandparent's children are then replaced by
            // parentNode's children, so the argument node and its siblings move up one level.
            var parentNode = argumentNode.Parent;
            if (parentNode != null)
            {
                var grandFa = parentNode.Parent;
                if (grandFa != null)
                {
                    foreach (var node in grandFa.Children)
                    {
                        grandFa.Content += node.IndexWord + node.Content;
                        var length = grandFa.Content.Length;
                        // pos is the whole content length after the append, not the appended part:
                        // content "ab" plus a child with text "Wcd" gives 5, so an AdjacentPos of
                        // 2 becomes 7.
                        MoveAdjacent(grandFa, node, unLineHeaderQueue, length);
                    }
                    grandFa.Children.Clear();
                    foreach (var node in parentNode.Children)
                    {
                        Node.AddChild(grandFa, node);
                    }
                    parentNode.Children.Clear();
                }
            }
        }

        #endregion

        #region 状态机枚举与状态机获取索引

        /// <summary>
        /// 状态机转换方法
        /// </summary>
        /// <param name="charOrSymbol"></param>
        /// <param name="text"></param>
        /// <param name="index"> </param>
        /// <returns></returns>
        private MachineProcess MachineSwitch(string charOrSymbol, string text, int index)
        {
            // Symbol while NotReady gives FirstSymbolProcess and any other symbol gives
            // SymbolProcess; a non-symbol while NotReady gives NotReadyProcess, otherwise
            // ContentProcess. This method only reads _machineStatus; GetNodeQueue and
            // ContentProcess change it.
            if (MatchSymbolIndex(charOrSymbol, text, index) >= 0)
            {
                switch (_machineStatus)
                {
                    case MachineStatus.NotReady:
                        return MachineProcess.FirstSymbolProcess;
                    default:
                        return MachineProcess.SymbolProcess;
                }
            }

            switch (_machineStatus)
            {
                case MachineStatus.NotReady:
                    return MachineProcess.NotReadyProcess;
                default:
                    return MachineProcess.ContentProcess;
            }
        }

        #endregion

        #endregion

        #region 获取分词流、题型模式与题型名称相关方法

        /// <summary>
        /// 获取分词流
        /// </summary>
        /// <returns> </returns>
        private TokenStream GetTokenStream(string text)
        {
            var symbolAnalyzer = new SymbolAnalyzer();
            var stringReader = new StringReader(text);
            // Field name is null; the offsets of the resulting tokens are used against the
            // rewritten text.
            return symbolAnalyzer.GetTokenStream(null, stringReader);
        }

        /// <summary>
        /// 重新生成一个新的栈
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        private Stack<Node> NewAInitStack(Node root)
        {
            // With root at the bottom, GetSameTypeNode has a node whose Parent is null to stop at,
            // provided root has no parent.
            var initStack = new Stack<Node>();
            initStack.Push(root);
            return initStack;
        }

        /// <summary>
        /// 初始化标签与题型名称
        /// </summary>
        public void InitPatternAndIndexFromDict()
        {
            // One entry per line of sDict.txt under CURRENT_PATH replaces the 283-slot default;
            // RegxUtils reads its own files under CURRENT_PATH_RIGHT.
            _indexWords = File.ReadAllLines(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.CURRENT_PATH + "/WordData" + "/sDict.txt");
        }


        /// <summary>
        /// 遍历节点方法
        /// </summary>
        /// <param name="currentStack"></param>
        /// <param name="indexType"> </param>
        /// <param name="charOrSymbol"> </param>
        /// <param name="isSuccession"></param>
        /// <returns></returns>
        private Node GetSameTypeNode(ref Stack<Node> currentStack, int indexType, string charOrSymbol, bool isSuccession)
        {
            // Pops toward the bottom until a node passes IsSameTypeNode. On a hit, that node and
            // all above it stay popped: the stack root,A,A1,A1a with a header matching A leaves
            // only root. When a parentless node is reached without a hit, the cache restores the
            // original order and null is returned. An emptied stack makes Pop throw
            // InvalidOperationException.
            var cacheNode = new Stack<Node>();
            Node returnNode;
            do
            {
                returnNode = currentStack.Pop();
                cacheNode.Push(returnNode);
                if (NodeUtils.IsSameTypeNode(indexType, returnNode, charOrSymbol, _indexWords, isSuccession))
                {
                    return returnNode;
                }
            } while (returnNode.Parent != null);
            while (cacheNode.Count > 0)
            {
                var cacheItem = cacheNode.Pop();
                currentStack.Push(cacheItem);
            }
            return null;
        }

        #endregion

        #region 获取行头队列、非行头队列， 合并相同题型节点队列与相同题型节点结点

        /// <summary>
        /// 获取结点队列
        /// </summary>
        /// <param name="queueNode"></param>
        /// <param name="unLineHeaderQueue"></param>
        /// <param name="text"></param>
        private void GetNodeQueue(out Queue<Node> queueNode, out Queue<Node> unLineHeaderQueue, string text)
        {
            queueNode = new Queue<Node>();
            unLineHeaderQueue = new Queue<Node>();
            #region 对输入文本预处理

            // Images, then blanks, then symbols; every offset used later refers to this rewritten
            // text, not to the input.
            text = RegxUtils.PreImage(text);//将图片后面的符号移到图片前面
            text = RegxUtils.PreBlank(text, _indexWords);//先将[_] 放到符号的后面
            text = RegxUtils.PreSymbol(text);//清除空白字符

            #endregion

            var tokenStream = GetTokenStream(text);

            // Attributes are added before Reset, and End then Dispose follow the loop, as Lucene's
            // TokenStream contract requires.
            var term = tokenStream.AddAttribute<ICharTermAttribute>();
            var offset = tokenStream.AddAttribute<IOffsetAttribute>();
            tokenStream.Reset();

            Node preNode = null;

            while (tokenStream.IncrementToken())
            {
                var charOrSymbol = term.ToString();
                //开始匹配字符是否是一个符号
                var startOffset = offset.StartOffset;
                var judgeResult = MachineSwitch(charOrSymbol, text, startOffset);
                switch (judgeResult)
                {
                    //符号进入队列处理语句块
                    case MachineProcess.FirstSymbolProcess:
                    case MachineProcess.SymbolProcess:
                        //构建一个结点
                        var symbolNode = Node.NewANode(charOrSymbol, null, true, false);
                        // Adjacent always links to the previous symbol node, whichever queue that
                        // node went to; the first symbol's Adjacent is null.
                        if (NodeUtils.IsSymbolLineHeader(startOffset, text))
                        {
                            queueNode.Enqueue(symbolNode);
                        }
                        else
                        {
                            unLineHeaderQueue.Enqueue(symbolNode);
                        }
                        symbolNode.Adjacent = preNode;
                        preNode = symbolNode;
                        _machineStatus = MachineStatus.QuestionSymbol;
                        break;

                    //内容在前一次处理语句块
                    case MachineProcess.ContentProcess:
                        ContentProcess(charOrSymbol, ref preNode);
                        break;

                    //初始化过程处理语句块
                    case MachineProcess.NotReadyProcess:
                        // Text before the first symbol is only collected here and is not attached
                        // to any node.
                        _notReadyProcessContent += charOrSymbol;
                        break;
                }
            }
            tokenStream.End();
            tokenStream.Dispose();
        }

        /// <summary>
        /// 预处理非行头节点
        /// </summary>
        /// <param name="unLineHeaderQueue"></param>
        private void PreHandleNullUnHeaderQueue(ref Queue<Node> unLineHeaderQueue)
        {
            if (unLineHeaderQueue == null || unLineHeaderQueue.Count == 0)
            {
                return;
            }
            // Works on a list copy so that nodes can be indexed, then refills the same queue
            // object, so the caller sees the result.
            var unlineHeaders = new List<Node>();
            unlineHeaders.AddRange(unLineHeaderQueue);
            var unlineMergeIndex = -1;
            for (var i = 0; i < unlineHeaders.Count - 1; i++)
            {
                //如果是相同类型的空白节点
                if (IsRelationNullNode(unlineHeaders[i], unlineHeaders[i + 1]))
                {
                    if (unlineHeaders[i].Adjacent != null)
                    {
                        // A run can start only when the anchor's content is empty; once mergeIndex
                        // is set, the run goes on (&& binds before ||).
                        if (NodeUtils.ContentIsNull(unlineHeaders[i].Adjacent.Content) &&
                            unlineMergeIndex == -1 || unlineMergeIndex != -1)
                        {
                            if (unlineMergeIndex == -1)
                            {
                                unlineMergeIndex = i;
                            }
                            unlineHeaders[unlineMergeIndex].Adjacent.Content +=
                                unlineHeaders[i].IndexWord + unlineHeaders[i].Content;
                            unlineHeaders[unlineMergeIndex].Adjacent.IsNullMerge = true;
                            // The next node of the run is repointed from node i to the anchor, so
                            // later nodes do not link to removed ones.
                            MoveAdjacent(unlineHeaders[unlineMergeIndex].Adjacent,
                                                         unlineHeaders[i], unlineHeaders);
                            unlineHeaders[i].IsInvalid = true;
                            unlineHeaders[i + 1].IsInvalid = true;
                            if (i == unlineHeaders.Count - 2)
                            {
                                unlineHeaders[unlineMergeIndex].Adjacent.Content +=
                                    unlineHeaders[i + 1].IndexWord +
                                    unlineHeaders[i + 1].Content;
                                unlineHeaders[unlineMergeIndex].Adjacent.IsNullMerge = true;
                                MoveAdjacent(unlineHeaders[unlineMergeIndex].Adjacent, unlineHeaders[i + 1],
                                             unlineHeaders);
                            }
                            continue;
                        }
                    }
                }
                // The test failed just after an open run, so node i is the run's last member,
                // already marked invalid; its text is appended before the run closes.
                if (unlineMergeIndex != -1)
                {
                    unlineHeaders[unlineMergeIndex].Adjacent.Content += unlineHeaders[i].IndexWord +
                                                                        unlineHeaders[i].Content;
                    unlineHeaders[unlineMergeIndex].Adjacent.IsNullMerge = true;
                    MoveAdjacent(unlineHeaders[unlineMergeIndex].Adjacent, unlineHeaders[i],
                                                 unlineHeaders);
                }
                unlineMergeIndex = -1;
            }
            // Merged nodes are dropped and the survivors keep their order.
            unlineHeaders.RemoveAll(PredicateMatch);

            unLineHeaderQueue.Clear();
            foreach (var node in unlineHeaders)
            {
                unLineHeaderQueue.Enqueue(node);
            }
        }

        private static bool PredicateMatch(Node node)
        {
            if (node.IsInvalid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取空白节点
        /// </summary>
        /// <param name="node1"></param>
        /// <param name="node2"></param>
        private bool IsRelationNullNode(Node node1, Node node2)
        {
            // Both contents must be empty per NodeUtils.ContentIsNull, the types must match, and
            // node2 must follow node1 directly through Adjacent.
            if (NodeUtils.ContentIsNull(node1.Content) &&
                NodeUtils.ContentIsNull(node2.Content) &&
                node1.IndexType == node2.IndexType && node2.Adjacent == node1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 移动结点相邻节点
        /// </summary>
        /// <param name="adjacentNode"></param>
        /// <param name="currentNode"></param>
        /// <param name="pos"> </param>
        /// <param name="unLineHeaderQueue"></param>
        private void MoveAdjacent(Node adjacentNode, Node currentNode, IEnumerable<Node> unLineHeaderQueue, int pos = -1)
        {
            // The default pos of -1 means no shift; AdjacentPos moves only when both it and pos
            // are positive. IEnumerable lets both the queue and the list copy be passed.
            foreach (var item in unLineHeaderQueue)
            {
                if (item.Adjacent == currentNode)
                {
                    item.Adjacent = adjacentNode;
                    if (item.AdjacentPos > 0 && pos > 0)
                    {
                        item.AdjacentPos += pos;
                    }
                }
            }
        }

        /// <summary>
        /// 获取第一个相邻节点
        /// </summary>
        /// <param name="list"> </param>
        /// <returns></returns>
        private int GetFirstNotRelationIndex(List<Node> list)
        {
            // Returns the first index i ≥ 1 whose Adjacent is not list[i-1], where the leading
            // chain ends. [c0,c1,c2,c3] with c1→c0, c2→c1 and c3 elsewhere gives 3; a fully
            // chained or one-element list gives -1.
            var count = list.Count;
            Node adjacent = null;
            for (var i = 0; i < count; i++)
            {
                if (adjacent != null && list[i].Adjacent != adjacent)
                {
                    return i;
                }
                adjacent = list[i];
            }
            return -1;
        }

        /// <summary>
        /// 移动孩子结点
        /// </summary>
        /// <param name="adjacentNode"></param>
        /// <param name="node"></param>
        private void MoveChildren(Node adjacentNode, Node node)
        {
            // If the first child does not hang off adjacentNode, all children move to node.
            // Otherwise the leading chain stays and only the rest moves, and nothing moves when
            // the chain covers every child.
            if (adjacentNode.Children != null && adjacentNode.Children.Count > 0)
            {
                if (adjacentNode.Children[0].Adjacent != adjacentNode)
                {
                    foreach (var chd in adjacentNode.Children)
                        Node.AddChild(node, chd);
                    adjacentNode.Children.Clear();
                }
                else
                {
                    var pos = GetFirstNotRelationIndex(adjacentNode.Children);
                    if (pos >= 0)
                    {
                        for (var i = pos; i < adjacentNode.Children.Count; i++)
                        {
                            Node.AddChild(node, adjacentNode.Children[i]);
                        }
                        adjacentNode.Children.RemoveRange(pos, adjacentNode.Children.Count - pos);
                    }
                }
            }
        }

        /// <summary>
        /// 插入一个关系队列
        /// </summary>
        /// <param name="relationQueue"></param>
        /// <param name="root"></param>
        /// <param name="unLineHeaderQueue"></param>
        /// <param name="judgeResult"></param>
        private void InsertQueue(Queue<Node> relationQueue, Node root, Queue<Node> unLineHeaderQueue, UnHeaderLineResult judgeResult)
        {
            // Expects a non-empty queue, since Peek throws InvalidOperationException on an empty
            // one. The anchor is taken from the first item before any dequeue and is passed as
            // parent for every item.
            Node preItem = null;
            var adjacentNode = relationQueue.Peek().Adjacent;
            do
            {
                var currentItem = relationQueue.Dequeue();
                // For ProgenitorNode and AsContent, each later item takes the previous item's
                // Adjacent, so the whole group shares the first anchor. BrotherNode and ChildNode
                // keep each item's own Adjacent.
                if (preItem != null && judgeResult != UnHeaderLineResult.BrotherNode &&
                    judgeResult != UnHeaderLineResult.ChildNode)
                {
                    currentItem.Adjacent = preItem.Adjacent;
                }
                InsertNode(currentItem, root, judgeResult, unLineHeaderQueue, adjacentNode);
                preItem = currentItem;
            } while (relationQueue.Count > 0);
        }

        #endregion
    }
}
