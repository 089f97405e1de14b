/*
 * Classifies nodes against the question tree built so far and answers keyword questions. Eight
 * KeyWordUtils dictionaries load once in the static initialiser: IsBigTitle uses six of them plus
 * a score test, and IsTrueAnswer and IsFalseAnswer use the other two. The five classifiers take a
 * node, or a queue of related nodes led by its first node, whose Adjacent points at an existing
 * tree node. They return an UnHeaderLineResult: GiveUp, AsContent, BrotherNode, ProgenitorNode or
 * ChildNode. Each tests in the same order: missing or empty adjacent, numbering only, same type as
 * adjacent, same type as an ancestor, then its own child rules.
 */
using System.Collections.Generic;
using System.Globalization;
using RalmeNix.QuestionImport.ViewModel.TextAnalyse;
using Lucene.Chinese;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    public static class UnHeaderLineJudge
    {
        /// <summary>
        /// 判断是否含有关键词
        /// </summary>
        public static KeyWordUtils _trueFalseDict = new KeyWordUtils(DictType.TrueFalseQuestionDict);
        /// <summary>
        /// Each dictionary reads its file while the class initialises, so a missing file makes
        /// every use of this class fail with a TypeInitializationException.
        /// </summary>
        private static KeyWordUtils _blankQuestionDict = new KeyWordUtils(DictType.BlankQuestionDict);
        private static KeyWordUtils _briefQuestionDict = new KeyWordUtils(DictType.BriefQuestionDict);
        private static KeyWordUtils _choiceQuestionDict = new KeyWordUtils(DictType.ChoiceQuestionDict);
        private static KeyWordUtils _otherQuestionDict = new KeyWordUtils(DictType.OtherQuestionDict);
        private static KeyWordUtils _readingQuestionDict = new KeyWordUtils(DictType.ReadingQuestionDict);
        private static KeyWordUtils _trueAnswerDict = new KeyWordUtils(DictType.TrueAnswerDict);
        private static KeyWordUtils _falseAnswerDict = new KeyWordUtils(DictType.FalseAnswerDict);
        


        /// <summary>
        /// Same value as NodeUtils' number index type; nodes of any other type never count as
        /// numbering only.
        /// </summary>
        private const int PointType = 7;
        public static bool IsBigTitle(Node node)
        {

            // All six dictionaries are searched even after one matches, and a score found by
            // RegxUtils.ContainScore also marks a title; null content gives false from every
            // dictionary.
            bool trueFalse = _trueFalseDict.IsContainKeyWord(node.Content);
            bool blankQuestion = _blankQuestionDict.IsContainKeyWord(node.Content);
            bool briefQuestion = _briefQuestionDict.IsContainKeyWord(node.Content);
            bool choiceQuestion = _choiceQuestionDict.IsContainKeyWord(node.Content);
            bool otherQuestion = _otherQuestionDict.IsContainKeyWord(node.Content);
            bool readingQuestion = _readingQuestionDict.IsContainKeyWord(node.Content);
            bool containScore = RegxUtils.ContainScore(node.Content);
            if (trueFalse || blankQuestion || briefQuestion || choiceQuestion || otherQuestion || readingQuestion ||
                containScore)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// The two answer dictionaries are separate, so a text can match both or neither.
        /// </summary>
        public static bool IsTrueAnswer(string content)
        {
            return _trueAnswerDict.IsContainKeyWord(content);
        }
        public static bool IsFalseAnswer(string content)
        {
            return _falseAnswerDict.IsContainKeyWord(content);
        }
        public static UnHeaderLineResult SingleBlankNode(Node node, Node root, string[] indexWords)
        {
            // GiveUp when there is no adjacent node; an adjacent with empty content, or a node
            // carrying only numbering, gives AsContent.
            Node adjacent = node.Adjacent;
            if (adjacent == null)
            {
                return UnHeaderLineResult.GiveUp;
            }
            if (string.IsNullOrEmpty(adjacent.Content))
            {
                return UnHeaderLineResult.AsContent;
            }

            if (NodeUtils.IsAllNumber(node))
            {
                return UnHeaderLineResult.AsContent;
            }

            Node adjacentParent = adjacent.Parent;
            //判断是否是它的兄弟节点
            //是同一类型的节点，则认为是兄弟节点， 如果同一类型节点内容相同，也认为是兄弟节点
            if (NodeUtils.IsSameTypeNode(node.IndexType, adjacent, node.IndexWord, indexWords, true))
            {
                // With the same type and the next index word: if adjacent is its parent's last
                // child, node is a brother only when adjacent holds a "[_]" blank; otherwise node
                // is a brother when the sibling after adjacent has the index word right after
                // node's. A parentless adjacent or a failed check falls through to AsContent.
                if (adjacentParent != null)
                {
                    int adjacentIndex = adjacentParent.Children.IndexOf(adjacent);
                    if (adjacentIndex >= adjacentParent.Children.Count - 1)
                    {
                        if (Node.GetBlankCount(adjacent) > 0)
                        {
                            return UnHeaderLineResult.BrotherNode;
                        }
                        return UnHeaderLineResult.AsContent;
                    }
                    else
                    {
                        if (NodeUtils.IsNext(adjacentParent.Children[adjacentIndex + 1].IndexWord, node, indexWords,
                            true))
                        {
                            return UnHeaderLineResult.BrotherNode;
                        }
                    }
                }
            }
            else
            {
                //判断是否是它的父辈节点
                //根据是否有相同类型的父节点判断
                if (NodeUtils.GetSameTypeNode(adjacent, node, indexWords, true) != null)
                {
                    return UnHeaderLineResult.ProgenitorNode;
                }

                //最邻近节点包含[_]，则认为是内容节点
                if (Node.GetBlankCount(adjacent) > 0)
                {
                    return UnHeaderLineResult.AsContent;
                }

                // An adjacent matching the blank-question dictionary takes node as its child;
                // otherwise node becomes a child only when adjacent's first child has node's type
                // and the index word right after node's, or both are answer-like.
                if (_blankQuestionDict.IsContainKeyWord(adjacent.Content))
                {
                    return UnHeaderLineResult.ChildNode;
                }
                if (adjacent.Children.Count > 0)
                {
                    Node firstChild = adjacent.Children[0];
                    if (NodeUtils.IsSameTypeNode(firstChild.IndexType, node, firstChild.IndexWord, indexWords, true))
                    {
                        return UnHeaderLineResult.ChildNode;
                    }
                }
            }

            return UnHeaderLineResult.AsContent;
        }

        public static UnHeaderLineResult NotAllBlankNode(Queue<Node> relationQueue, Node root, string[] indexWords)
        {
            // The queue must be non-empty; its first node stands for the whole run in every test
            // except the numbering and child checks.
            Node firstNode = relationQueue.Peek();
            Node adjacent = firstNode.Adjacent;
            if (adjacent == null)
            {
                return UnHeaderLineResult.GiveUp;
            }
            if (string.IsNullOrEmpty(adjacent.Content))
            {
                return UnHeaderLineResult.AsContent;
            }
            if (IsAllNumber(relationQueue))
            {
                return UnHeaderLineResult.AsContent;
            }

            // Unlike the single-node case, a same-type match is a brother without looking at
            // adjacent's position among its siblings.
            if (NodeUtils.IsSameTypeNode(firstNode.IndexType, adjacent, firstNode.IndexWord, indexWords, true))
            {
                return UnHeaderLineResult.BrotherNode;
            }
            if (NodeUtils.GetSameTypeNode(adjacent, firstNode, indexWords, true) != null)
            {
                return UnHeaderLineResult.ProgenitorNode;
            }

            Node thirdParent = adjacent.Parent;
            // A parent matching the reading-question dictionary and holding no score turns the run
            // into adjacent's children.
            if (thirdParent != null && _readingQuestionDict.IsContainKeyWord(thirdParent.Content) && !RegxUtils.ContainScore(thirdParent.Content))
            {
                return UnHeaderLineResult.ChildNode;
            }

            // ChildNode needs adjacent to have children and every queued node to pass the
            // same-type test against adjacent's first child; an adjacent without children fails on
            // the first node.
            bool childTypeMatch = true;
            foreach (Node node in relationQueue)
            {
                if (adjacent.Children != null && adjacent.Children.Count > 0)
                {
                    Node childNode = adjacent.Children[0];
                    if (NodeUtils.IsSameTypeNode(childNode.IndexType, node, childNode.IndexWord, indexWords, true))
                    {
                        continue;
                    }
                    childTypeMatch = false;
                    break;
                }
                childTypeMatch = false;
                break;
            }

            if (childTypeMatch)
            {
                return UnHeaderLineResult.ChildNode;
            }
            return UnHeaderLineResult.AsContent;
        }

        public static UnHeaderLineResult AllBlankNode(Queue<Node> relationQueue, Node root, string[] indexWords)
        {
            Node firstNode = relationQueue.Peek();
            Node adjacent = firstNode.Adjacent;
            if (adjacent == null)
            {
                return UnHeaderLineResult.GiveUp;
            }
            if (string.IsNullOrEmpty(adjacent.Content))
            {
                return UnHeaderLineResult.AsContent;
            }

            if (IsAllNumber(relationQueue))
            {
                return UnHeaderLineResult.AsContent;
            }
            if (NodeUtils.IsSameTypeNode(firstNode.IndexType, adjacent, firstNode.IndexWord, indexWords, true))
            {
                return UnHeaderLineResult.BrotherNode;
            }
            if (NodeUtils.GetSameTypeNode(adjacent, firstNode, indexWords, true) != null)
            {
                return UnHeaderLineResult.ProgenitorNode;
            }

            // This is the only test that differs from NotAllBlankNode: the blank-question
            // dictionary is checked on adjacent's own content instead of the reading-question
            // dictionary on its parent.
            if (_blankQuestionDict.IsContainKeyWord(adjacent.Content))
            {
                return UnHeaderLineResult.ChildNode;
            }
            bool childTypeMatch = true;
            foreach (Node node in relationQueue)
            {
                if (adjacent.Children != null && adjacent.Children.Count > 0)
                {
                    Node childNode = adjacent.Children[0];
                    if (NodeUtils.IsSameTypeNode(childNode.IndexType, node, childNode.IndexWord, indexWords, true))
                    {
                        continue;
                    }
                    childTypeMatch = false;
                    break;
                }
                childTypeMatch = false;
                break;
            }

            if (childTypeMatch)
            {
                return UnHeaderLineResult.ChildNode;
            }
            return UnHeaderLineResult.AsContent;
        }

        public static UnHeaderLineResult SingleNoBlankNode(Node node, Node root, string[] indexWords)
        {
            // Same opening checks as SingleBlankNode.
            Node adjacent = node.Adjacent;
            if (adjacent == null)
            {
                return UnHeaderLineResult.GiveUp;
            }
            if (string.IsNullOrEmpty(adjacent.Content))
            {
                return UnHeaderLineResult.AsContent;
            }

            if (NodeUtils.IsAllNumber(node))
            {
                return UnHeaderLineResult.AsContent;
            }
            Node adjacentParent = adjacent.Parent;
            if (NodeUtils.IsSameTypeNode(node.IndexType, adjacent, node.IndexWord, indexWords, true))
            {
                if (adjacentParent != null)
                {
                    int adjacentIndex = adjacentParent.Children.IndexOf(adjacent);
                    // Unlike SingleBlankNode, a same-type adjacent that is the last child makes
                    // node a brother whether or not it holds blanks, and no blank or dictionary
                    // test comes before the child check.
                    if (adjacentIndex >= adjacentParent.Children.Count - 1)
                    {
                        return UnHeaderLineResult.BrotherNode;
                    }
                    else
                    {
                        if (NodeUtils.IsNext(adjacentParent.Children[adjacentIndex + 1].IndexWord, node, indexWords, true))
                        {
                            return UnHeaderLineResult.BrotherNode;
                        }
                    }
                }
            }
            else
            {
                if (NodeUtils.GetSameTypeNode(adjacent, node, indexWords, true) != null)
                {
                    return UnHeaderLineResult.ProgenitorNode;
                }
                if (adjacent.Children.Count > 0)
                {
                    Node firstChild = adjacent.Children[0];
                    if (NodeUtils.IsSameTypeNode(firstChild.IndexType, node, firstChild.IndexWord, indexWords, true))
                    {
                        return UnHeaderLineResult.ChildNode;
                    }
                }
            }

            return UnHeaderLineResult.AsContent;
        }

        public static UnHeaderLineResult NoBlankNode(Queue<Node> relationQueue, Node root, string[] indexWords)
        {
            Node firstNode = relationQueue.Peek();
            Node adjacent = firstNode.Adjacent;
            if (adjacent == null)
            {
                return UnHeaderLineResult.GiveUp;
            }
            if (string.IsNullOrEmpty(adjacent.Content))
            {
                return UnHeaderLineResult.AsContent;
            }

            if (IsAllNumber(relationQueue))
            {
                return UnHeaderLineResult.AsContent;
            }
            if (NodeUtils.IsSameTypeNode(firstNode.IndexType, adjacent, firstNode.IndexWord, indexWords, true))
            {
                return UnHeaderLineResult.BrotherNode;
            }

            if (NodeUtils.GetSameTypeNode(adjacent, firstNode, indexWords, true) != null)
            {
                return UnHeaderLineResult.ProgenitorNode;
            }

            bool childTypeMatch = true;
            foreach (Node node in relationQueue)
            {
                if (adjacent.Children != null && adjacent.Children.Count > 0)
                {
                    Node childNode = adjacent.Children[0];
                    if (NodeUtils.IsSameTypeNode(childNode.IndexType, node, childNode.IndexWord, indexWords, true))
                    {
                        continue;
                    }
                    childTypeMatch = false;
                    break;
                }
                childTypeMatch = false;
                break;
            }

            if (childTypeMatch)
            {
                return UnHeaderLineResult.ChildNode;
            }

            // Last fallback: take the sibling before adjacent, or the one after it when adjacent
            // is first. If any child of that sibling has the first node's type, and the first node
            // has content left after ContentIsNull's stripping, the run becomes a child.
            if (adjacent.Parent != null && adjacent.Parent.Children != null && adjacent.Parent.Children.Count > 1)
            {
                int adjacentIndex = adjacent.Parent.Children.IndexOf(adjacent);
                Node adjacentOther = adjacentIndex > 0 ? adjacent.Parent.Children[adjacentIndex - 1] : adjacent.Parent.Children[adjacentIndex + 1];
                if (adjacentOther.Children.Count > 0)
                {
                    foreach (Node child in adjacentOther.Children)
                    {
                        if (child.IndexType == firstNode.IndexType && !NodeUtils.ContentIsNull(firstNode.Content))
                        {
                            return UnHeaderLineResult.ChildNode;
                        }
                    }
                }
            }

            return UnHeaderLineResult.AsContent;
        }

        private static string RemoveSymbol(string content)
        {
            // Strips "<br/>", spaces and non-breaking spaces, then whatever RegxUtils.RemoveBlank
            // and RemoveImage remove.
            content = content.Replace("<br/>", "");
            content = content.Replace(" ", "");
            string space1 = '\u00A0'.ToString(CultureInfo.InvariantCulture);
            content = content.Replace(space1, "");
            content = RegxUtils.RemoveBlank(content);
            content = RegxUtils.RemoveImage(content);
            return content;
        }
        private static bool IsAllNumber(IEnumerable<Node> queue)
        {
            // True only when every node is of type 7 and its stripped content has no English or
            // Chinese character; an empty queue gives true. Unlike NodeUtils.IsAllNumber, markup,
            // blanks and images are removed first.
            foreach (Node node in queue)
            {
                #region 此楼层没有content
                if (node.IndexType == PointType) // 说明只有节点点的序号
                {
                    string content = RemoveSymbol(node.Content);

                    foreach (char c in content)
                    {
                        if (c.ToString().GetCharType() == CharType.ENGLISH ||
                            c.ToString().GetCharType() == CharType.CHINESE)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
                #endregion
            }
            return true;
        }
    }
}
