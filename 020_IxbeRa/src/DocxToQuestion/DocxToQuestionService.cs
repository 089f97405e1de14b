/*
 * Reads a .docx package, extracts its paragraphs as style-keyed entries, and merges them into
 * numbered question parts. Process opens the package read-only and hands the main document part to
 * Engine, which fills QueParagraphs. CombinSameNode then walks those entries in order. For each
 * entry, GetMarkInfo picks a mark type from the style name, and MarkInfo matches that type's regex
 * patterns against the text to find where the content starts. Adjacent entries that do not begin a
 * new question, option or sub-question are joined into the previous entry with a line break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Packaging;
using System.Text.RegularExpressions;
using System.IO;
using IxbeRa.CliperService;

namespace IxbeRa.DocxToQuestion
{
    public class DocxToQuestionService
    {
        public Dictionary<string, string> Process(string inputDocxPath, IStatusInformation statusInfo)
        {
            // The pattern tables must be loaded before any MarkInfo is built, because the MarkInfo
            // constructor reads PattCollection.
            PattCollection.InitMarkPatts();
            EnsureMediaPath();
            statusInfo.Write("打开文档...");
            Package pack = null;
            try
            {
                // The package is opened for reading with shared read access. If opening fails, the
                // error is reported at 100 percent progress and null is returned, so callers must
                // check for null.
                pack = Package.Open(inputDocxPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                statusInfo.WriteMsgWithProcess(ex.Message, 100);
                return null;
            }
            // The cast assumes a zip-based package, which is what Package.Open returns for a .docx
            // file.
            ZipPackagePart xml = (ZipPackagePart)pack.GetPart(new Uri("/word/document.xml", UriKind.Relative));

            Imaging iimage = new Imaging(xml, inputDocxPath);
            Dictionary<string, string> value;
            using (Stream stream = xml.GetStream())
            {
                Engine engine = new Engine(stream, iimage, statusInfo);
                statusInfo.Write("文档已经打开.开始处理...        ");
                engine.Start();
                // QueParagraphs is read inside the using block, while the part stream is still
                // open.
                value = engine.QueParagraphs;
            }
            pack.Close();
            //合并相同节点，相同则添加行号与区分谁是谁的子节点
            return CombinSameNode(value);
        }
        /// <summary>
        /// Merges ordered style-keyed paragraphs into new keys of the form "index_style_small",
        /// where small is 1 for sub-question entries. The first entry always opens a new key,
        /// because styleNameName starts as null. Later entries open a new key when the style
        /// changes, when both pattern indexes match and are not -1, or when both entries are
        /// sub-questions and the current one matched a pattern. Any other entry is appended to the
        /// last key after a &lt;br/&gt;.
        /// </summary>
        private Dictionary<string, string> CombinSameNode(Dictionary<string, string> queDictionary)
        {
            Dictionary<string, string> newDic = new Dictionary<string, string>();
            if (queDictionary.Count == 0)
            {
                return queDictionary;
            }
            string preStyleName = null;
            string styleNameName = null;
            MarkInfo preMarkInfo=null;
            MarkInfo curMarkInfo=null;
            int count = 0;
            foreach (var item in queDictionary)
            {
                // Each incoming key must contain an underscore, and the style name is the segment
                // after the first one. For example, "3_f2" gives the style "f2".
                preStyleName = item.Key.Split(new char[]{'_'})[1].Trim();
                // "f80" is treated as the same style as "f8".
                if (preStyleName.Equals("f80"))
                {
                    preStyleName = "f8";
                }
                curMarkInfo = GetMarkInfo(preStyleName, item.Value);
                bool handleEnd = false;
                if (preStyleName != styleNameName )
                {
                    newDic.Add(string.Format("{0}_{1}_{2}", count++, preStyleName,curMarkInfo.IsSmall?"1":"0"), curMarkInfo.GetValue());
                }
                //前后标记值相同则，新增key
                else if (curMarkInfo.PatternIndex != -1 && preMarkInfo.PatternIndex != -1 && curMarkInfo.PatternIndex == preMarkInfo.PatternIndex)
                {
                    newDic.Add(string.Format("{0}_{1}_{2}", count++, preStyleName, curMarkInfo.IsSmall ? "1" : "0"), curMarkInfo.GetValue());
                }
                else if (newDic.Count > 0)
                { 
                    //听说环节中的小题：B. For two days.上下两个段落均为小题，需要seek进来每个单独算一个小题
                    if (preMarkInfo.IsSmall && curMarkInfo.IsSmall&&curMarkInfo.PatternIndex!=-1)
                    {
                        newDic.Add(string.Format("{0}_{1}_{2}", count++, preStyleName, curMarkInfo.IsSmall ? "1" : "0"), curMarkInfo.GetValue());
                    }
                    else
                    {
                        // This entry continues the previous one. Its value is appended to the last
                        // added key, fetched by position at Count-1.
                        string value = newDic.DictionaryValueByIndex<string,string>(newDic.Count - 1);
                        newDic[newDic.DictionaryKeyByIndex(newDic.Count - 1)] = value + "<br/>" + curMarkInfo.GetValue();
                        // A merged entry does not update preMarkInfo or styleNameName, so the next
                        // entry is still compared with the entry that opened the current key.
                        handleEnd = true;
                    }
                }
                if (!handleEnd)
                {
                    preMarkInfo = curMarkInfo;
                    styleNameName = preStyleName;
                }
            }
            return newDic;
        }

        private MarkInfo GetMarkInfo(string styleName, string text)
        {
            // Question-stem styles first try the stem patterns. If none match, the paragraph is
            // re-read with the sub-question patterns and marked as small, even if those patterns
            // do not match either.
            if (IsTitle(styleName))
            {
                MarkInfo minfo = new MarkInfo(styleName, MarkType.Q_11题干开头, text);
                if (minfo.PatternIndex < 0)
                {
                    minfo = new MarkInfo(styleName, MarkType.Q_10小题干开头, text);
                    minfo.IsSmall = true;
                }
                return minfo;
     
            }
            if (MatchType("F5解析".ToLower(), styleName))
            {
                return new MarkInfo(styleName, MarkType.Q_15后接解析, text);
            }
            if (MatchType("F6分数".ToLower(), styleName))
            {
                return new MarkInfo(styleName, MarkType.Q_16后接分数, text);
            }
            if (MatchType("F10难度".ToLower(), styleName))
            {
                return new MarkInfo(styleName, MarkType.Q_17后接难度, text);
            }
            if (MatchType("F4答案".ToLower(), styleName))
            {
                MarkInfo minfo = new MarkInfo(styleName, MarkType.Q_14后接选答, text);
                if (minfo.PatternIndex < 0)//填空题
                {
                    minfo= new MarkInfo(styleName, MarkType.Q_13后接填答, text);
                }
                return minfo;
            }
            if (MatchType("F3选项".ToLower(), styleName))
            {
                return new MarkInfo(styleName, MarkType.Q_12选择项目, text);
            }
            // Any style not named above is treated as a question-type group heading.
            return new MarkInfo(styleName, MarkType.N_07题型分组, text);
        }

        private bool IsTitle(string styleName)
        {
            return MatchType("F2选择题题干".ToLower(), styleName) || MatchType("F1填空题".ToLower(), styleName) || MatchType("F9判断题".ToLower(), styleName) || MatchType("F8简答题".ToLower(), styleName) || MatchType("F7综合题".ToLower(), styleName);
        }
        /// <summary>
        /// The regex runs on the constant, not on the style. It takes the "f" plus one or two
        /// digits from the constant, for example "f10" from "f10难度", and the result is true only
        /// when the style name equals that exactly.
        /// </summary>
        private bool MatchType(string styleName, string text)
        {
            Match match = Regex.Match(styleName, @"f\d{1,2}");
            return match.Success&&match.Groups[0].Value == text;
        }
        private void EnsureMediaPath()
        {
            if (!System.IO.File.Exists(ConfXml.OutPutDir))
            {
                System.IO.Directory.CreateDirectory(ConfXml.OutPutDir);
            }
            string imdir = System.IO.Path.Combine(ConfXml.OutPutDir, "media");
            if (!System.IO.Directory.Exists(imdir))
            {
                System.IO.Directory.CreateDirectory(imdir);
            }
        }
        private class MarkInfo
        {
            public string StyleName
            {
                get;
                set;
            }
            public string MarkValue
            {
                get;
                set;
            }
            public int PatternIndex
            {
                get;
                set;
            }
            public string Text
            {
                get;
                set;
            }
            /// <summary>
            /// This is the index in Text where the content starts after the mark. It stays -1 when
            /// no pattern sets it, and GetValue then returns the whole Text.
            /// </summary>
            private int dStartPoint = -1;
            public bool IsSmall { get; set; }
            public MarkInfo(string styleName, MarkType marktype, string ParagraphText)
            {
                this.StyleName = styleName;
                this.PatternIndex = -1;
                this.Text = ParagraphText;
                // Types below Q_10小题干开头 use the normal pattern table, others the question table.
                // PatternIndex stays -1 when no pattern matches.
                List<string> patts = (marktype < MarkType.Q_10小题干开头) ? PattCollection.NomalMarkTypePattDic[marktype] : PattCollection.QuesMarkTypePattDic[marktype];
                // Patterns are tried in list order, and the first match wins, so pattern order
                // decides PatternIndex.
                int patternIndex = 0;
                foreach (string patt in patts)
                {
                    if (TryMarkType(marktype, patt, ParagraphText))
                    {
                        PatternIndex = patternIndex;
                        break;
                    }
                    patternIndex++;
                }
            }

            private bool TryMarkType(MarkType marktype, string patt, string ParagraphText)
            {
                // Blank patterns never match. Any exception from a bad pattern is caught below and
                // counts as no match, so the next pattern is tried.
                if (patt.Trim() == "")
                {
                    return false;
                }
                bool result;
                try
                {
                    string local = ParagraphText.TrimStart(new char[]
					{
						' '
					});
                    Match match = new Regex(patt).Match(local);
                    // The number of leading spaces removed. It is added back so offsets found in
                    // the trimmed text point into the original ParagraphText.
                    int lead = ParagraphText.Length - local.Length;
                    if (!match.Success)
                    {
                        result = false;
                        return result;
                    }
                    if (match.Groups["MarkValue"].Value != "")
                    {
                        string value = match.Groups["MarkValue"].Value;
                        switch (marktype)
                        {
                            case MarkType.Q_12选择项目:
                                // An option with a non-empty MarkValue leaves dStartPoint
                                // unchanged, so GetValue returns its full text.
                                break;
                            case MarkType.Q_11题干开头:
                                // Content starts after the matched mark. For example, for "  12.
                                // What" with a MarkValue of "12. ", the result is 2 + 4 = 6, and
                                // GetValue returns "What". The inner regex then keeps "12" as
                                // MarkValue, but only when the digits are followed by a space or
                                // one of the listed dots or commas.
                                this.dStartPoint = lead + value.Length;
                                {
                                    Match match2 = Regex.Match(value, @"(?<NetValue>\d+)[\s\.．。、]");
                                    if (match2.Success)
                                    {
                                        this.MarkValue = match2.Groups["NetValue"].Value;
                                    }
                                    break;
                                }
                            case MarkType.Q_13后接填答:
                            case MarkType.Q_14后接选答:
                            case MarkType.Q_15后接解析:
                            case MarkType.Q_16后接分数:
                            case MarkType.Q_17后接难度:
                                this.dStartPoint = lead + value.Length;
                                break;
                            case MarkType.Q_10小题干开头:
                                IsSmall = true;
                                this.dStartPoint = lead + value.Length;
                                break;
                            case MarkType.N_07题型分组:
                                // Here the offset is searched in the untrimmed text, so it is not
                                // shifted by lead.
                                this.dStartPoint = ParagraphText.IndexOf(value,StringComparison.Ordinal);
                                break;
                           default:
                                // Other types keep the mark with all whitespace removed and return
                                // the text from its start.
                                this.MarkValue = Regex.Replace(value, "\\s+", "");
                                this.dStartPoint = 0;
                                break;
                        }
                    }
                    else
                    {
                        // A matched option paragraph with no MarkValue has its text rewritten into
                        // items separated by DivString.
                        if (marktype == MarkType.Q_12选择项目)
                        {
                            Text = diviChoiceItem(Text);
                        }
                        this.MarkValue = "";
                        this.dStartPoint = 0;
                    }
                    result = true;
                }
                catch
                {
                    result = false;
                }
                return result;
            }
            public string GetValue()
            {
                // Text is returned unchanged when it is empty or the start offset is outside it.
                // Otherwise the text after the mark is returned, with every literal backslash-n
                // sequence turned into <br/>.
                if (string.IsNullOrEmpty(Text) || this.dStartPoint < 0 || this.dStartPoint > Text.Length)
                {
                    return Text;
                }
                return Text.Substring(this.dStartPoint, Text.Length - this.dStartPoint).Replace("\\n", "<br/>");
            }

            private string diviChoiceItem(string text)
            {
                if (string.IsNullOrEmpty(text)) return text;
                if (text.Contains(ConfXml.DivString))
                {
                    // Text that already holds DivString is split on it, empty pieces are dropped,
                    // and an A–E label with a following dot or comma is removed from each piece.
                    // Every piece is then followed by DivString again.
                    return Regex.Split(text, ConfXml.DivString, RegexOptions.IgnoreCase).Where(s => !string.IsNullOrEmpty(s)).Aggregate("", (current, s) => current + Regex.Replace(s.Trim(), "[A-E]\\s*[\\.．。、]", "") + ConfXml.DivString);
                }
                // Otherwise the text is split on A–E labels, case-insensitively. For example, "A.
                // cat B. dog" splits into "", " cat " and " dog", and becomes "cat@#@dog@#@".
                return Regex.Split(text, @"[A-E]\s*[\.．。、]", RegexOptions.IgnoreCase).Where(s => !string.IsNullOrEmpty(s)).Aggregate("", (current, s) => current + s.Trim() + ConfXml.DivString);
            }

        }
    }
}
