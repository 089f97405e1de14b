/*
 * Holds the classification of one paragraph: its index, its character span, the mark type matched
 * from PattCollection's rule lists, any value taken from the match, and the length of the marker
 * prefix. NomalAndQuesParis tries every rule, and TryMarkType records each success. pMarDNA then
 * writes everything into a tag string that PattCollection.GetPattByMarkType can match.
 */
using System;
using System.Text.RegularExpressions;
using IxbeRa.CliperService;

namespace IxbeRa.CliperService
{
    public class ParagraphMark
    {
        /// <summary>
        /// Length of the leading marker text within the paragraph, used as an offset past it.
        /// </summary>
        private int dStartPoint;

        private MarkType markType;

        private int EndPoint = -1;

        private string MarkValue = "";

        private int paragraphIndex = -1;

        private int StartPoint = -1;

        private string summary = "";


        public ParagraphMark(int GParagraphIndex, int int_0, int int_1)
        {
            paragraphIndex = GParagraphIndex;
            StartPoint = int_0;
            EndPoint = int_1;
        }

        public int startpoint
        {
            get { return StartPoint; }
        }

        public int endpoint
        {
            get { return EndPoint; }
        }


        /// <summary>
        /// 普通类型，习题类型
        /// </summary>
        /// <param name="ParagraphText"></param>
        public void NomalAndQuesParis(string ParagraphText)
        {
            // Text of 10 or more characters is cut to its first 9. For example, a 10-character
            // paragraph keeps 9 characters, and a 6-character paragraph keeps all 6.
            summary = ParagraphText.Length >= 10 ? ParagraphText.Substring(0, 9) : ParagraphText;
            // The inner break stops at a type's first matching pattern, but the outer loops go on,
            // so a later matching type overwrites an earlier one. Question types, tried last, win
            // over normal types.
            foreach (MarkType markType in PattCollection.NomalMarkTypePattDic.Keys)
            {
                foreach (string patt in PattCollection.NomalMarkTypePattDic[markType])
                {
                    if (TryMarkType(markType, patt, ParagraphText))
                    {
                        break;
                    }
                }
            }
            foreach (MarkType markType in PattCollection.QuesMarkTypePattDic.Keys)
            {
                foreach (string patt in PattCollection.QuesMarkTypePattDic[markType])
                {
                    if (TryMarkType(markType, patt, ParagraphText))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 寻找标识类型
        /// </summary>
        /// <param name="patt"></param>
        /// <param name="ParagraphText"></param>
        /// <returns></returns>
        private bool TryMarkType(MarkType marktype, String patt, string ParagraphText)
        {
            // Blank patterns and patterns that fail to compile count as no match.
            if (patt.Trim() != "")
            {
                try
                {
                    //匹配后，修改对应的属性
                    Match match = new Regex(patt).Match(ParagraphText);
                    if (!match.Success)
                    {
                        return false;
                    }
                    // The type is recorded before the value is parsed, so any match at all sets
                    // it.
                    pMarkType = marktype;
                    if (match.Groups["MarkValue"].Value != "")
                    {
                        string markValue = match.Groups["MarkValue"].Value;
                        switch (pMarkType)
                        {
                            case MarkType.Q_11题干开头:
                                // For a stem opening, the offset is the whole marker length and
                                // the value is the number before the separator. For example, "12.
                                // " gives offset 4 and value "12"; with no number, MarkValue keeps
                                // its earlier content.
                                dStartPoint = markValue.Length;
                                Match rtMatch = Regex.Match(markValue, @"(?<NetValue>\d+)[\s\.．。、]");
                                if (rtMatch.Success)
                                {
                                    this.MarkValue = rtMatch.Groups["NetValue"].Value;
                                }
                                break;
                            case MarkType.Q_13简答要求:
                            case MarkType.Q_14难度系数:
                            case MarkType.Q_15分数:
                            case MarkType.Q_16主题:
                            case MarkType.Q_17一行一空:
                                // For these types only the offset is taken, and MarkValue is left
                                // unchanged.
                                dStartPoint = markValue.Length;
                                break;
                            default:
                                // Other types keep the captured text, with all whitespace removed,
                                // as their value and have no offset.
                                this.MarkValue = Regex.Replace(markValue, @"\s+", "");
                                this.dStartPoint = 0;
                                break;
                        }
                    }
                    else
                    {
                        // A match without a MarkValue group clears both the value and the offset.
                        MarkValue = "";
                        dStartPoint = 0;
                    }
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }


        private int mStartPoint
        {
            get { return StartPoint; }
            // Moving the start resets the prefix offset, because the old offset no longer lines up
            // with the new start.
            set
            {
                StartPoint = value;
                dStartPoint = 0;
            }
        }

        public string pMarDNA
        {
            get
            {
                // For example, index 3, type Q_11, value "12", start 40, end 80 and offset 4 give
                // "p3_Q_11_@V12@V_@S40@S_@E80@E_@D4@D". The first four characters of the type name
                // act as its code.
                return string.Format("p{0}_{1}_@V{2}@V_@S{3}@S_@E{4}@E_@D{5}@D",
                    paragraphIndex,
                    markType.ToString().Substring(0, 4),
                    MarkValue,
                    mStartPoint,
                    EndPoint,
                    dStartPoint);
            }
        }

        public MarkType pMarkType
        {
            get { return markType; }
            set { markType = value; }
        }

        public string pMarkTypeName
        {
            // Drops the four-character code; for example, Q_11题干开头 gives 题干开头.
            get { return markType.ToString().Substring(4); }
        }

        public string pMarkValue
        {
            get { return MarkValue; }
        }

        public int pParagraphIndex
        {
            get { return paragraphIndex; }
        }

        public string pSummary
        {
            get { return summary; }
        }
    }
}
