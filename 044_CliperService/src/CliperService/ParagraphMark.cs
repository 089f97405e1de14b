/*
 * Classifies one document paragraph and turns the result into a short text record. The constructor
 * takes the paragraph number and the paragraph's start and end character positions.
 * NomalAndQuesParis runs the rule patterns loaded by PattCollection against the paragraph text and
 * keeps the first one that matches: its mark type, the captured mark value, an offset, and the
 * pattern's position within its list. PMarDna writes these fields as the record that WordHelp
 * joins for the whole document, so its layout must stay in step with the regexes built in
 * PattCollection.GetPattByMarkType and WordHelp.AddOrModify.
 */
using System;
using System.Text.RegularExpressions;

namespace CliperService.CliperService
{
    public class ParagraphMark
    {
        #region MyRegion
        private int _dStartPoint = 0;
        /// <summary>
        /// Until a pattern matches, this holds the enum's zero value.
        /// </summary>
        private MarkType _markType;
        private int _endPoint = -1;
        private string _markValue = "";
        private int _paragraphIndex = -1;
        private int _startPoint = -1;
        private string _paragraphString = "";
        /// <summary>
        /// Position of the successful pattern within its mark type's list, counted from 0; it stays
        /// -1 when no pattern matched.
        /// </summary>
        private int _matchIndex = -1;

        #endregion MyRegion

        /// <summary>
        /// 段落编号
        /// </summary>
        public ParagraphMark(int gParagraphIndex, int int0, int int1)
        {
            this._paragraphIndex = gParagraphIndex;
            this._startPoint = int0;
            this._endPoint = int1;
        }

        #region Functions


        /// <summary>
        /// 使用正则表达式匹配段落要素，匹配大题题目段落和小题段落
        /// </summary>
        /// <param name="paragraphText"></param>
        public void NomalAndQuesParis(string paragraphText)
        {
            // Rules.xml is read on the first call only; later calls return at once.
            PattCollection.InitMarkPatts();

            _paragraphString = paragraphText;

            // 匹配对非试题部分的匹配
            foreach (MarkType item in PattCollection.NomalMarkTypePattDic.Keys)
            {
                // Mark types are tried in dictionary order and patterns in list order, and the
                // first success returns. An earlier rule therefore wins over a later one that
                // would also match the same text.
                int k = 0;
                foreach (string pattern in PattCollection.NomalMarkTypePattDic[item])
                {
                    if (TryMarkType(item, pattern, paragraphText))
                    {
                        // k counts within this type's list only, so the third pattern of a type
                        // gives 2.
                        _matchIndex = k;
                        return;
                    }
                    k++;
                }
            }

            // The question rules are used only while no selection rules are loaded; the two sets
            // are never tried together.
            if (PattCollection.SelQuesMarkTypePattDic.Count == 0)
            {
                // 题目段落标识// 小题段落标识
                foreach (MarkType key in PattCollection.QuesMarkTypePattDic.Keys)
                {
                    int k = 0;
                    foreach (string pattern in PattCollection.QuesMarkTypePattDic[key])
                    {
                        if (TryMarkType(key, pattern, paragraphText))
                        {
                            _matchIndex = k;
                            return;
                        }
                        k++;
                    }
                }
            }
            else
            {
                // 如果为选择
                // 题目段落标识// 小题段落标识
                foreach (MarkType key in PattCollection.SelQuesMarkTypePattDic.Keys)
                {
                    int k = 0;
                    foreach (string pattern in PattCollection.SelQuesMarkTypePattDic[key])
                    {
                        if (TryMarkType(key, pattern, paragraphText))
                        {
                            _matchIndex = k;
                            return;
                        }
                        k++;
                    }
                }

            }


        }

        /// <summary>
        /// Returns true and records the mark when patt matches. A blank pattern, or one that Regex
        /// rejects, gives false and leaves the mark type unchanged.
        /// </summary>
        private bool TryMarkType(MarkType marktype, string patt, string ParagraphText)
        {
            if (patt.Trim() == "")
            {
                return false;
            }
            try
            {
                Match mtPatt = new Regex(patt).Match(ParagraphText);
                if (!mtPatt.Success)
                {
                    return false;
                }

                // The type is set as soon as the pattern matches, whether or not it captured a
                // value.
                this.PMarkType = marktype;

                // A pattern with no MarkValue group yields an empty value here and takes the else
                // branch, which clears both value and offset.
                if (mtPatt.Groups["MarkValue"].Value != "")
                {
                    string mtValue = mtPatt.Groups["MarkValue"].Value;
                    switch (PMarkType)
                    {
                        case MarkType.Q_11题干开头:
                            // Example: a captured "12. " gives an offset of 4, and the number
                            // regex gives a mark value of "12". If no digits followed by a
                            // separator are found, the mark value is left as it was.
                            this._dStartPoint = mtValue.Length;
                            Match netMatch = Regex.Match(mtValue, @"(?<NetValue>\d+)[\s\.．。、]");
                            if (netMatch.Success)
                            {
                                this._markValue = netMatch.Groups["NetValue"].Value;
                            }
                            break;
                        case MarkType.Q_13后接填答:
                        case MarkType.Q_14后接选答:
                        case MarkType.Q_15后接解析:
                        case MarkType.Q_16后接分数:
                        case MarkType.Q_17后接难度:                          
                            // These marks keep only the length of the captured prefix; the mark
                            // value is left as it was.
                            this._dStartPoint = mtValue.Length;
                             break;
                        case MarkType.Q_12选择项目:
                        default:
                            // Whitespace is removed throughout the value, so "( A )" becomes
                            // "(A)", and the offset is 0.
                            this._markValue = Regex.Replace(mtValue, @"\s+", "");
                            this._dStartPoint =0;
                            break;
                    }
                }
                else
                {
                    this._markValue = "";
                    this._dStartPoint = 0;
                }
                return true;
            }
            catch
            {
                // A pattern from the rules file that throws is treated as no match, so the caller
                // moves on to the next pattern.
                return false;
            }
        }

        #endregion Functions

        #region Properties

        private int MStartPoint
        {
            get
            {
                return this._startPoint;
            }
            set
            {
                this._startPoint = value;
                this._dStartPoint = 0;
            }
        }

        /// <summary>
        /// p段落编号_类型_@V标记值@V_@S起点@S_@E终点@E_@D偏移@D
        /// </summary>
        public string PMarDna
        {
            // Example: paragraph 3 of type Q_11题干开头, value "12", start 100, end 130 and offset 4
            // gives p3_Q_11_@V12@V_@S100@S_@E130@E_@D4@D. Only the first four characters of the
            // type name are written, so Substring throws for any MarkType name shorter than four
            // characters.
            get { return string.Format("p{0}_{1}_@V{2}@V_@S{3}@S_@E{4}@E_@D{5}@D", this._paragraphIndex, this._markType.ToString().Substring(0, 4), this._markValue, MStartPoint, this._endPoint, this._dStartPoint); }
        }



        public MarkType PMarkType
        {
            get
            {
                return this._markType;
            }
            set
            {
                this._markType = value;
            }
        }

        public string PMarkTypeName
        {
            get
            {
                // The type name after its four-character code, for example 题干开头 for Q_11题干开头.
                return this._markType.ToString().Substring(4);
            }
        }

        public string PMarkValue
        {
            get
            {
                return this._markValue;
            }
        }

        /// <summary>
        /// 题目段落指定编号，说明：
        /// 每道题目首先拆分为题目段落和小题段落，然后再分析要素
        /// </summary>
        public int PParagraphIndex
        {
            get
            {
                return this._paragraphIndex;
            }
        }

        /// <summary>
        /// WordHelp.GetParMarkInf sets this when a paragraph inherits the type of the paragraph
        /// before it.
        /// </summary>
        public int MatchIndex
        {
            get
            {
                return _matchIndex;
            }
            set
            {
                _matchIndex = value;
            }
        }


        #endregion Properties
    }
}
