/*
 * Models one numbered item of a question tree: each Node holds the index word and type that
 * started it, its text, its parent and ordered children, and an adjacent-node link and several
 * flags set by callers. Static helpers create nodes, attach children while keeping Parent in step,
 * count "[_]" blanks in the text, and test whether an index type is one of the four answer-like
 * types 3 to 6.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    public class Node
    {
        /// <summary>
        /// Index types for answer, analysis, score and difficulty lines; CheckAnswerOrAnalysis
        /// treats all four alike.
        /// </summary>
        public const int ANSWERINDEX = 3;
        public const int ANALYSISINDEX = 4;
        public const int SCOREINDEX = 5;
        public const int DIFFICULTYINDEX = 6;

        private int _adjacentPos = -1;

        public Node()
        {
            Children = new List<Node>();
        }

        public static Node NewARootNode()
        {
            // int.MinValue keeps the root apart from the answer-like types 3 to 6.
            return new Node() { IndexType = int.MinValue };
        }

        public static int GetBlankCount(Node currentNode)
        {
            // Counts literal "[_]" occurrences; Content must not be null, because Regex.Matches
            // throws on null input.
            Regex regex = new Regex(@"\[_\]");
            return regex.Matches(currentNode.Content).Count;
        }

        public static Node NewANode(string charOrSymbol, Node parentNode, bool isLineHeader, bool isAnswerOrAnalysis)
        {  

            // Content starts as the empty string GetSymbol returns; IndexType comes from
            // RegxUtils.MatchSymbolIndex on the same index word.
            return new Node()
            {
                Parent = parentNode,
                Content = GetSymbol(charOrSymbol),
                IndexType = RegxUtils.MatchSymbolIndex(charOrSymbol),
                IndexWord = charOrSymbol,
                IsLineHeader = isLineHeader,
                IsAnswerOrAnalysis = isAnswerOrAnalysis
            };
        }

        public static void AddChild(Node parentNode, Node childNode)
        {
            // Only Parent is set here; a node that already had a parent stays in that parent's
            // Children list.
            childNode.Parent = parentNode;
            parentNode.Children.Add(childNode);
        }

        public static void InsertChild(Node parentNode, Node childNode, int index)
        {
            childNode.Parent = parentNode;
            parentNode.Children.Insert(index, childNode);
        }
        //NOTE::孩子如果都是答案解析节点，parent节点就是最底层
        public static bool IsLeafNode(Node currentNode)
        {

            // A node counts as bottom-level when it has no children or when every child is
            // answer-like, so an item holding only its answer and analysis lines is still a leaf.
            if (currentNode.Children == null || currentNode.Children.Count == 0)
            {
                return true;
            }
            foreach (Node child in currentNode.Children)
            {
                if (!CheckAnswerOrAnalysis(child.IndexType))
                {
                    return false;
                }
            }
            return true;
        }

        public string IndexWord { get; private set; }

        public string Content { get; set; }

        public int IndexType { get; set; }

        public List<Node> Children { get; private set; }

        public Node Parent { get; set; }

        public bool IsLineHeader { get; private set; }

        public bool IsAnswerOrAnalysis { get; private set; }

        public Node Adjacent { get; set; }

        public bool IsInvalid { get; set; }

        public bool IsNullMerge { get; set; }

        public bool IsManualAdded { get; set; }

        public int AdjacentPos
        {
            get { return _adjacentPos; }
            set { _adjacentPos = value; }
        }

        public static bool CheckAnswerOrAnalysis(int indexType)
        {
            if (indexType == ANSWERINDEX || indexType == ANALYSISINDEX || indexType == SCOREINDEX || indexType == DIFFICULTYINDEX)
            {
                return true;
            }
            return false;
        }

        private static string GetSymbol(string charOrSymbol)
        {
            return "";
        }
    }
}
