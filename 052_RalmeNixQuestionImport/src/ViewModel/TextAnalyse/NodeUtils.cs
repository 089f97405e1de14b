/*
 * Provides the static helpers the tree builder uses to relate numbered nodes and to read raw text.
 * Order tests look up index words in a caller-supplied ordered indexWords array: IsNext decides
 * whether one word follows another, IsSameTypeNode adds type equality, and GetSameTypeNode applies
 * both along an ancestor chain. Text helpers decide whether a token starts a line after "<br/>" or
 * an image placeholder, and strip whitespace and filler characters to tell whether content is
 * empty. Tree helpers measure depth along first children and search for nodes of interest.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using RalmeNix.QuestionImport.ViewModel.TextAnalyse;
using MelroRex.LaunchUtils;
using Lucene.Chinese;
using System;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    public static class NodeUtils
    {
        /// <summary>
        /// Same value as PointType in UnHeaderLineJudge; IsAllNumber applies only to nodes of this
        /// type.
        /// </summary>
        private const int NumberIndex = 7;

        public const int DoubleBrIndex = 15;

        // 当匹配为是node节点时在下一个就是node节点，说明在node前面有<br/>
        private const int BrLength = 5;
        private const int ImgMaxLength = 9; // $img0$
        private const int ImgMinLength = 6;
        public const string StrBr = "<br/>";

        public static bool IsSameTypeNode(int indexType1, Node currentNode, string charOrSymbol, string[] indexWords, bool isSuccession)
        {

            // Two nodes match when they share an IndexType and the index word follows the current
            // node's, or when both are answer-like, in which case order is not checked.
            if (indexType1 == currentNode.IndexType && IsNext(charOrSymbol, currentNode, indexWords, isSuccession))
            {
                return true;
            }
            if (Node.CheckAnswerOrAnalysis(indexType1) && Node.CheckAnswerOrAnalysis(currentNode.IndexType))
            {
                return true;
            }
            return false;
        }

        public static bool ScoreSame(Node node1, Node node2)
        {
            // True when both contents contain a score according to RegxUtils.ContainScore, or when
            // neither does.
            bool isScore1 = RegxUtils.ContainScore(node1.Content);
            bool isScore2 = RegxUtils.ContainScore(node2.Content);
            return isScore1 == isScore2;

        }
        public static bool IsAllNumber(Node node)
        {
            if (node.IndexType == NumberIndex)
            {
                string content = node.Content;
                // Any character classed as English or Chinese means the node carries text beyond
                // its numbering; digits and punctuation are allowed, and empty content counts as
                // all numbers.
                foreach (char c in content)
                {
                    if (c.ToString(CultureInfo.InvariantCulture).GetCharType() == CharType.ENGLISH ||
                        c.ToString(CultureInfo.InvariantCulture).GetCharType() == CharType.CHINESE)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public static bool IsNext(string charOrSymbol, Node current, string[] indexWords, bool isSuccession)
        {
            // The raw word must be in indexWords, but both positions are looked up after ToDBC, so
            // a word whose converted form is absent gets position -1.
            if (indexWords.Contains(charOrSymbol))
            {
                int currentSort = indexWords.ToList().IndexOf(current.IndexWord.ToDBC());
                int indexSort = indexWords.ToList().IndexOf(charOrSymbol.ToDBC());
                // When both words contain "." or both contain "、", the raw positions are compared;
                // otherwise positions are compared modulo 10, so with current at 3 both 4 and 14
                // count as next. Without succession, any later position passes instead of exactly
                // the next one.
                if (!isSuccession)
                {
                    if ((current.IndexWord.Contains(".") && charOrSymbol.Contains(".")) || (current.IndexWord.Contains("、") && charOrSymbol.Contains("、")))
                    {
                        return indexSort >= currentSort + 1;
                    }
                    // With currentSort 9, (9 + 1) % 10 is 0, so every position passes this test.
                    return indexSort % 10 >= (currentSort + 1) % 10;
                }
                else
                {
                    if ((current.IndexWord.Contains(".") && charOrSymbol.Contains(".")) || (current.IndexWord.Contains("、") && charOrSymbol.Contains("、")))
                    {
                        return indexSort == currentSort + 1;
                    }
                    return indexSort % 10 == (currentSort + 1) % 10;
                }
            }
            return false;
        }

        public static Node GetSameTypeNode(Node adjacent, Node node, string[] indexWords, bool isSuccession)
        {
            //循环寻找是否存在相同的父节点
            for (Node tempNode = adjacent.Parent; tempNode != null; tempNode = tempNode.Parent)
            {
                // The search starts at adjacent's parent, not at adjacent, and returns the nearest
                // matching ancestor. The extra IsNext also puts answer-like matches through the
                // order test, so null means no ancestor both matches and is followed by node's
                // index word.
                if (IsSameTypeNode(node.IndexType, tempNode, node.IndexWord, indexWords, isSuccession) && IsNext(node.IndexWord, tempNode, indexWords, isSuccession))
                {
                    return tempNode;
                }
            }
            return null;
        }


        private static bool ImageInLine(int tokenIndex, int imageIndex, string sourceText)
        {
            // Takes the text from the image start up to, but not including, the token; any half-
            // or full-width comma or semicolon, or a 、, means other content sits between the image
            // and the token on the same line.
            string imgstr = sourceText.Substring(imageIndex, tokenIndex - imageIndex);
            char[] splitChar = { ',', ';', '、', '，', '；' };
            return imgstr.Split(splitChar).Length > 1;
        }
        public static bool IsSymbolLineHeader(int tokenIndex, string sourceText)
        {
            // Position 0 is always a line start; positions 1 to 4 are too short to follow "<br/>"
            // and return false.
            if (tokenIndex == 0)
            {
                return true;
            }
            else if (tokenIndex >= BrLength)
            {
                // index comes from StringUtils.GetNotSpaceFromLast; a result of 0 is treated as a
                // line start.
                int index = StringUtils.GetNotSpaceFromLast(tokenIndex, sourceText);
                if (index == 0)
                {
                    return true;
                }
                int beforeBrIndex = index - BrLength;
                if (beforeBrIndex >= 0)
                {
                    // Takes the five characters ending just before index, for example positions 7
                    // to 11 when index is 12.
                    string strbr = sourceText.Substring(beforeBrIndex, BrLength);
                    if (StrBr.Equals(strbr))
                    {
                        return true;
                    }
                }
                // The image window starts nine characters before index, or six when index is under
                // nine, and runs through index itself: index 12 gives positions 3 to 12, index 7
                // gives 1 to 7, and index 5 gives a negative start, so the image check is skipped.
                int beforeImgIndex = 0;
                if (index < ImgMaxLength)
                {
                    beforeImgIndex = index - ImgMinLength;
                }
                else
                {
                    beforeImgIndex = index - ImgMaxLength;
                }
                if (beforeImgIndex >= 0)
                {
                    string strimg = sourceText.Substring(beforeImgIndex, index - beforeImgIndex + 1);  // 字符串截取包括首尾，故要加+1
                    Regex checkImg = new Regex(@"(\$img\d+\$)+");
                    if (checkImg.Match(strimg).Success)
                    {
                        // An image just before the token makes the token a line start, unless a
                        // separator shows that the image and the token share a line.
                        return !(ImageInLine(tokenIndex, beforeImgIndex, sourceText));
                    }
                }
            }
            return false;
        }

        public static bool ContentIsNull(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return true;
            }
            // Tabs, vertical tabs, ideographic spaces and non-breaking spaces are mapped to
            // spaces, then all spaces, "<br/>", 和 and 与 are removed; content left empty is treated
            // as null.
            content = content.Trim().Replace(StrBr, "").// 换行符
                                Replace((char)32, (char)32).//左对齐
                                Replace((char)12288, (char)32).//居中
                                Replace((char)9, (char)32).//右对齐
                                Replace((char)11, (char)32).//分散对齐
                                Replace((char)160, (char)32).
                                Replace(" ", "").
                                Replace("和", "").
                                Replace("与", "").Trim();
            return string.IsNullOrEmpty(content);
        }

        public static string RemoveNullChar(this string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }
            // Uses the same chain as ContentIsNull, so ContentIsNull(x) equals
            // string.IsNullOrEmpty(x.RemoveNullChar()); null or empty input is returned unchanged.
            content = content.Trim().Replace(StrBr, "").// 换行符
                                Replace((char)32, (char)32).//左对齐
                                Replace((char)12288, (char)32).//居中
                                Replace((char)9, (char)32).//右对齐
                                Replace((char)11, (char)32).//分散对齐
                                Replace((char)160, (char)32).
                                Replace(" ", "").
                        Replace("和", "").
                        Replace("与", "").Trim();
            return content;
        }

        public static bool ContainParent(Node node) //null 不包含父辈
        {
            // Checks every sibling of node, node itself included: each character of each non-empty
            // normalised content must map through MatchSymbolIndex to the parent's IndexType. A
            // node without a parent gives true.
            Node parent = node.Parent;
            if (parent != null)
            {
                foreach (Node child in parent.Children)
                {
                    string content = child.Content.RemoveNullChar();
                    if (!string.IsNullOrEmpty(content))
                    {

                        foreach (char c in content)
                        {
                            if (RegxUtils.MatchSymbolIndex(c.ToString(CultureInfo.InvariantCulture)) != parent.IndexType)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public static Node FindArgumentNode(Node root)//找到参考节点
        {
            // Depth-first walk from root, which is itself never returned. Each node's children are
            // tested in list order before any of them is expanded, and the last pushed child is
            // expanded first.
            Stack<Node> stack = new Stack<Node>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Node current = stack.Pop();
                foreach (Node child in current.Children)
                {
                    int depth = 0;
                    Node depthNode = child;
                    // The loop runs only for a leaf child that is not answer-like, and counts
                    // every node from child up to the top, child included; otherwise depth stays
                    // 0. In a chain root, a, b, c, d, e, the leaf e gets depth 6 and is returned.
                    while (depthNode != null && Node.IsLeafNode(child) && !Node.CheckAnswerOrAnalysis(child.IndexType))
                    {
                        depthNode = depthNode.Parent;
                        depth++;
                    }
                    // A child flagged IsNullMerge is returned as soon as it is reached, before the
                    // depth test.
                    if (child != null && child.IsNullMerge)
                    {
                        return child;
                    }
                    if (depth > 5)
                    {
                        return child;
                    }

                    stack.Push(child);
                }
            }
            // Null when no node in the tree is flagged or deep enough.
            return null;
        }

        //在孩子节点中找n层节点
        public static int GetNodeLevelNum(Node node)
        {
            // Follows only the first child at each level. The start node counts as 1, and each
            // further first child adds 1 unless it is answer-like or has IndexType -1; for a node,
            // then a child of type 1, then an answer child, the result is 2.
            Node hearNode = node;
            int levelCount = 1;
            while (hearNode != null)
            {
                if (hearNode.Children != null && hearNode.Children.Count > 0)
                {
                    hearNode = hearNode.Children[0];
                    if (!Node.CheckAnswerOrAnalysis(hearNode.IndexType) && hearNode.IndexType != -1)  //考虑点的情况
                        levelCount++;
                }
                else
                {
                    hearNode = null;
                }
            }

            return levelCount;

        }

        public static bool SeemsTobeStem(Node node)
        {
            if (node == null)
            {
                return false;
            }
            // A non-null node must have at least one child, because the last child is indexed
            // directly. The result is true only when the last child has a counted answer or
            // analysis child and no earlier child does; a grandchild counts when it is of type 3
            // or 4 and either has content or was not manually added.
            int nodechildrencount = node.Children.Count;
            for (int i = 0; i < nodechildrencount - 1; i++)
            {
                if (node.Children[i].Children.Any(o => (o.IndexType == Node.ANSWERINDEX || o.IndexType == Node.ANALYSISINDEX) && (!string.IsNullOrEmpty(o.Content) || !o.IsManualAdded)))
                {
                    return false;
                }
            }
            return node.Children[nodechildrencount - 1].Children.Any(o => (o.IndexType == Node.ANSWERINDEX || o.IndexType == Node.ANALYSISINDEX) && (!string.IsNullOrEmpty(o.Content) || !o.IsManualAdded));
        }
    }
}
