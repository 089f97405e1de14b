/*
 * Reports whether a text contains any word from one of eight keyword lists, each read from a UTF-8
 * file under WordData in the current path. The constructor has the nested WordTree load the file
 * chosen by DictType into a trie of nested Hashtables keyed by one-character strings, with a
 * "word" key marking where a word ends. IsContainKeyWord then walks that trie over the input text;
 * after construction the trie is only read.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

using RalmeNix.BusinessCommon.ConstValue;

namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    public class KeyWordUtils
    {
        private readonly WordTree _wordTree;

        /// <summary>
        /// 判断是否包含关键词
        /// </summary>
        /// <param name="sourceText"></param>
        /// <returns></returns>
        public bool IsContainKeyWord(string sourceText)
        {
            // Null or empty input returns false without touching the trie.
            if (string.IsNullOrEmpty(sourceText))
            {
                return false;
            }
            Hashtable ht = _wordTree.Chartable;  //从初始树的树根开始
            // i is the scan position, start is where the current partial match began, and ht is
            // the trie node reached so far.
            int i = 0;
            int start = 0;
            int maxLength = sourceText.Length;
            while (i < maxLength)
            {
                //每读一个字就用到树查询
                string c = sourceText.Substring(i, 1);
                // On a mismatch the search resets to the root and starts again from the character
                // after the one where the failed partial match began.
                if (!ht.Contains(c))
                {
                    start += 1;
                    i = start;
                    ht = _wordTree.Chartable;
                    continue;
                }
                i += 1;
                //只有成功查到这个字时才有线索做联想
                ht = (Hashtable)ht[c];
                // The search stops at the first position where any dictionary word ends, so a
                // shorter word wins over a longer one with the same start. Example with the single
                // word 填空 and the text 请填空: 请 misses at the root so start and i become 1, 填 moves
                // ht to its child, and 空 reaches a node holding the marker, so true is returned.
                if (ht.Contains(WordTree.LeafNode))
                {
                    return true;
                }
            }
            // Reached when i passes the end of the text without meeting an end-of-word marker.
            return false;
        }

        /// <summary>
        /// 文件加载处理
        /// </summary>
        public KeyWordUtils(DictType dictType)
        {
            // The tree must be loaded before any lookup; a DictType not handled by the switch
            // leaves it empty, so every lookup then returns false.
            _wordTree = new WordTree();
            _wordTree.LoadDict(dictType);

        }

        #region 树

        private class WordTree
        {
            /// <summary>
            /// Root of the trie: each key is a one-character string mapped to a child Hashtable of
            /// the same shape.
            /// </summary>
            public readonly Hashtable Chartable = new Hashtable();										//哈希表，而且是个递归的结构
            /// <summary>
            /// Stored with a null value in the node where a word ends; being four characters long,
            /// it can never collide with a one-character key.
            /// </summary>
            public const string LeafNode = "word";
            private static readonly string BlankQuestionDictPath = SystemConstValue.CURRENT_PATH +  "\\WordData\\blankQuestionDict.txt";
            private static readonly string BriefQuestionDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\briefQuestionDict.txt";
            private static readonly string ChoiceQuestionDictPath = SystemConstValue.CURRENT_PATH +  "\\WordData\\choiceQuestionDict.txt";
            private static readonly string OtherQuestionDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\otherQuestionDict.txt";
            private static readonly string ReadingQuestionDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\readingQuestionDict.txt";
            private static readonly string TrueFalseQuestionDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\trueFalseQuestionDict.txt";
            private static readonly string TrueAnswerDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\trueAnswerDict.txt";
            private static readonly string FalseAnswerDictPath = SystemConstValue.CURRENT_PATH + "\\WordData\\falseAnswerDict.txt";


            /// <summary>
            /// Picks the file path for each DictType; any other value loads nothing.
            /// </summary>
            public void LoadDict(DictType dictType)
            {
                switch (dictType)
                {
                    case DictType.BlankQuestionDict:
                        LoadDict(BlankQuestionDictPath);
                        break;
                    case DictType.BriefQuestionDict:
                        LoadDict(BriefQuestionDictPath);
                        break;
                    case DictType.ChoiceQuestionDict:
                        LoadDict(ChoiceQuestionDictPath);
                        break;
                    case DictType.OtherQuestionDict:
                        LoadDict(OtherQuestionDictPath);
                        break;
                    case DictType.ReadingQuestionDict:
                        LoadDict(ReadingQuestionDictPath);
                        break;
                    case DictType.TrueFalseQuestionDict:
                        LoadDict(TrueFalseQuestionDictPath);
                        break;
                    case DictType.TrueAnswerDict:
                        LoadDict(TrueAnswerDictPath);
                        break;
                    case DictType.FalseAnswerDict:
                        LoadDict(FalseAnswerDictPath);
                        break;
                }
            }
            private void LoadDict(string dictPath)
            {
                // Clearing first makes a repeated load replace the previous dictionary instead of
                // merging into it.
                Chartable.Clear();
                var sr = new StreamReader(dictPath, Encoding.UTF8);
                string word = sr.ReadLine();  //循环读出文件
                // Reading stops at end of file or at the first empty line, so words after a blank
                // line are never loaded.
                while (!string.IsNullOrEmpty(word))
                {
                    Hashtable crtTable = Chartable;  //当前词典，取出哈希表
                    for (int i = 0; i < word.Length; i++)
                    {
                        string itemChar = word.Substring(i, 1); //1个字1个字读
                        if (!crtTable.Contains(itemChar))
                        {
                            //如果没有就创建新的子节点
                            crtTable.Add(itemChar, new Hashtable());
                        }
                        //添加节点后，使当前的词典查询表走到该节点
                        crtTable = (Hashtable)crtTable[itemChar];
                    }
                    // Words sharing a prefix reuse the same path; a duplicate word finds the
                    // marker already present, and this check keeps Add from throwing on it.
                    if (!crtTable.Contains(LeafNode))
                    {
                        crtTable.Add(LeafNode, null);
                    }
                    word = sr.ReadLine();  //再读下一个单词
                }
                sr.Close();
            }
        }
        #endregion 树
    }
}
