/*
 * Checks a Word document that already carries the question styles. It reads paragraph styles in
 * order, groups paragraphs into question blocks and nests the blocks that follow a comprehensive
 * question under it. It then adds one Word comment per top-level block, naming the block's type
 * and any missing answer, options or blank brackets. Start runs the whole pass and keeps the
 * document and block list in fields, and Clear relies on that state to reset the shading over each
 * block's span. Notes are written in Chinese when lan is 2052 and in English otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CliperService.CliperService;
using MelroRex.LaunchUtils;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;

// ReSharper disable PossibleNullReferenceException
namespace CliperService.MarkService
{
    public class MarkHelper
    {
        /// <summary>
        /// 段落可能为题型类型
        /// </summary>
        public enum FormatErrEum
        {
            /// <summary>
            /// GetParInfo records DiffSerialNum and ParQueInfo.AddParagraph records
            /// ChoiceIncorrectArea, each into the block's ErrInfoList.
            /// </summary>
            [EnumDescription("未知")]
            [EnglishEnumDescription("Unknown")]
            Unkown = 0,
            [EnumDescription("该段序号与上段序号类型不一致")]
            [EnglishEnumDescription("Different type of serial number with las paragraph")]
            DiffSerialNum,
            [EnumDescription("选项的题干必须要是为选择题")]
            [EnglishEnumDescription("Choice title in wrong type of style")]
            ChoiceIncorrectArea
        }

        /// <summary>
        /// One question block holds its paragraphs grouped by role, its character span Start..End,
        /// the MatchIndex of its opening paragraph and, for a comprehensive question, the blocks
        /// folded into it.
        /// </summary>
        private class ParQueInfo
        {
            private static bool flag;
            public List<ErrInfo> ErrInfoList = new List<ErrInfo>();
            public List<Paragraph> TitleList = new List<Paragraph>();
            public List<Paragraph> ItemsList = new List<Paragraph>();
            public List<Paragraph> AnswerList = new List<Paragraph>();
            public List<Paragraph> NoteList = new List<Paragraph>();
            public List<Paragraph> ScoreList = new List<Paragraph>();
            public List<Paragraph> DifficultyList = new List<Paragraph>();
            public List<ParQueInfo> ChildList = new List<ParQueInfo>();

            public int MatchIndex { get; set; }
            public QueType QueType { get; set; }
            public int Start { get; set; }
            /// <summary>
            /// End grows as AddParagraph or CombineComprehensive take in later paragraphs.
            /// </summary>
            public int End { get; set; }

            public void AddParagraph(string parName, Paragraph paragraph)
            {
                // Title-style continuation lines join TitleList. This test is separate from the
                // else-if chain below, so these lines still reach the End update.
                if (parName == ConstStye.QueChoiceTitleStyle
                    ||parName == ConstStye.JudgeStyle
                    ||parName == ConstStye.BlankStyle
                    ||parName == ConstStye.ShortAnswerStyle
                    ||parName == ConstStye.QueComprehensiveStyle)
                {
                    TitleList.Add(paragraph);
                }

                if (parName == ConstStye.QueChoiceItemStyle)
                {
                    // Options are accepted only while the block's type is Unkown, SingleChoice or
                    // MulitChoice. For any other type the paragraph is recorded as an error and End
                    // is left unchanged.
                    if (QueType != QueType.Unkown && QueType != QueType.SingleChoice && QueType !=QueType.MulitChoice)
                    {
                        ErrInfoList.Add(new ErrInfo()
                        {
                            Paragraph = paragraph,
                            FormatError = FormatErrEum.ChoiceIncorrectArea
                        });
                        return;
                    }
                    else
                    {
                        ItemsList.Add(paragraph);
                    } 
                }
                else if (parName == ConstStye.QueAnswerStyle)
                {
                    AnswerList.Add(paragraph);
                }
                else if (parName == ConstStye.QueNoteStyle)
                {
                    NoteList.Add(paragraph);
                }
                else if (parName == ConstStye.QueScoreStyle)
                {
                    ScoreList.Add(paragraph);
                }
                else if (parName == ConstStye.DifficultyStyle)
                {
                    DifficultyList.Add(paragraph);
                }
                // Every accepted paragraph extends the block to that paragraph's end.
                End = paragraph.Range.End;
            }

            public void AddMark(Document doc, int lan)
            {
                var docRange = doc.Content;
                var cmtCount = doc.Comments.Count;
                // Both ends are shifted by the number of comments already in the document. For
                // example, Start 120 and End 180 with 2 comments read the range 122..182.
                var stPos = Start + cmtCount;
                var enPos = End +cmtCount ;
                docRange.SetRange(stPos, enPos);
                var queText = docRange.Text;

                var note = lan==2052 ? QueType.EnumToString() : QueType.EnumToEnglishString();
                // GetParInfo types a choice question SingleChoice and never assigns MulitChoice.
                // Unknown is checked as well, so blocks opened by a question-type heading are held
                // to the choice rules.
                if (QueType == QueType.SingleChoice || QueType == QueType.MulitChoice || QueType == QueType.Unkown)
                {
                    if (AnswerList.Count == 0)
                    {
                        note += "\r\n" + (lan==2052 ? "选择题请添加答案" : "Please add answer for this question");
                    }
                    if (ItemsList.Count == 0)
                    {
                        note += "\r\n" + (lan == 2052 ? "选择题没有选项" : "There is no option for choice question");
                    }
                }
                else if (QueType == QueType.Blank)
                {
                    if (AnswerList.Count == 0)
                    {
                        note += "\r\n" + (lan == 2052 ? "填空题请添加答案" : "Please add answer for this question");
                    }
                    if (TitleList.Count > 0)
                    {
                        var title = TitleList[0].Range.Text;
                        if (!string.IsNullOrEmpty(title) 
                            && new Regex("[(（\\[［【][ \u3000_＿]{3,}[）)\\]］】]|[#][_＿]+[#]").Matches(title).Count <= 0)
                        {
                            note += "\r\n" + (lan == 2052 ? "（   ）括号中间必须有多于3个空格或下划线" : "(   ) There must be more than 3 spaces between brackets.");
                        }
                    }
                }
                if (ProbablySmall(queText.TrimStart(' ')))
                {
                    note += "\r\n" + (lan == 2052 ? "当前试题可能为小题，请改用（1）（2）形式的序号，并检查综合题是否正确格式化" : "This question may be child question, please check its parent question's format");
                }
                
                // The comment anchors on the single first character of the shifted block range.
                docRange.SetRange(stPos, stPos+1);
                doc.Comments.Add(docRange, note);
                flag = !flag;
            }

            public string GetItemString()
            {
                // Joins the option paragraphs' text in the order the paragraphs were added.
                return ItemsList.Aggregate("", (current, item) => current + item.Range.Text);
            }

            private bool ProbablySmall(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return false;
                }
                // Takes the text up to the first space and splits it on '.', and both leading
                // parts must parse as positive integers. "2.1 Which…" gives 2 and 1 and returns
                // true. "2. Which" leaves an empty second part, which parses to 0 and returns
                // false. Text with no dot before the first space returns false.
                var sourceStr = text;
                var splitStr = sourceStr.Split(' ');
                var numStr = splitStr[0];
                var numStrs = numStr.Split('.');
                if (numStrs.Length < 2)
                {
                    return false;
                }
                var pnum = 0;
                var cnum = 0;
                int.TryParse(numStrs[0], out pnum);
                int.TryParse(numStrs[1], out cnum);
                return pnum > 0 && cnum > 0;
            }
        }

        private class ErrInfo
        {
            public Paragraph Paragraph { get; set; }
            public FormatErrEum FormatError { get; set; }
        }

        /// <summary>
        /// Both fields are set by Start and read by Clear.
        /// </summary>
        private List<ParQueInfo> _parBlockInfo;
        private Document _doc;
        // ReSharper disable once RedundantNameQualifier
        public void Start(Document doc,int lan = 2052 /*************System.Globalization.CultureInfo<English(United States) 1033,中文 2052>*************/)
        {
            // Returns before the fields are replaced, so state from an earlier run stays in place
            // for Clear.
            if (doc.Paragraphs == null)
            {
                return;
            }

            _doc = doc;
            _parBlockInfo = new List<ParQueInfo>();
            //获取高亮的段落信息
            var parList = GetParInfo(doc);
            // Blocks are split into groups at Unkown blocks, and each group's comprehensive
            // questions take in their sub-questions before any comment is written.
            var queDic = DivQueType(parList);
            foreach (var parQueInfoKvp in queDic)
            {
                if (parQueInfoKvp.Value != null)
                {
                    _parBlockInfo.AddRange(CombineComprehensive(parQueInfoKvp.Value));
                }
            }
            
            //打批注
            foreach (var queInfo in _parBlockInfo)
            {
                // Each AddMark call raises the comment count that the next block adds to its
                // offsets.
                queInfo.AddMark(doc, lan);
            }
        }

        /// <summary>
        /// 清除效果
        /// </summary>
        public void Clear()
        {
            //清除背景色
            if (_doc == null || _doc.Paragraphs == null)
            {
                return;
            }
            if (_parBlockInfo == null)
            {
                return;
            }
            foreach (var parQueInfo in _parBlockInfo)
            {
                var docRange = _doc.Content;
                // Uses the stored Start and End without the comment-count shift that AddMark
                // applies.
                docRange.SetRange(parQueInfo.Start, parQueInfo.End);
                docRange.Shading.Texture = WdTextureIndex.wdTextureNone;
            }
        }


        /// <summary>
        /// 将题型分组
        /// </summary>
        /// <param name="parQueInfos"></param>
        /// <returns></returns>
        private Dictionary<int, List<ParQueInfo>> DivQueType(List<ParQueInfo> parQueInfos)
        {
            // Blocks before the first Unkown block go under key -1, and each Unkown block opens a
            // new list under keys 0, 1, 2 and so on, which later blocks join. For example,
            // [Single, Unkown, Blank, Unkown] gives -1:[Single], 0:[Unkown, Blank], 1:[Unkown].
            var i = 0;
            var queDic = new Dictionary<int, List<ParQueInfo>>();
            queDic.Add(-1, new List<ParQueInfo>());
            var curTypeList = queDic[-1];
            foreach (var queInfo in parQueInfos)
            {
                if (queInfo.QueType == QueType.Unkown)
                {
                    var typeList = new List<ParQueInfo>();
                    queDic.Add(i++, typeList);
                    curTypeList = typeList;
                }
                curTypeList.Add(queInfo);
            }
            return queDic;
        }

        /// <summary>
        /// 将某一题型的段落区域之间的综合题去掉，标记就会只添加在综合题上
        /// </summary>
        /// <param name="parQueInfos"></param>
        /// <returns></returns>
        private List<ParQueInfo> CombineComprehensive(List<ParQueInfo> parQueInfos)
        {
            var newList = new List<ParQueInfo>();
            ParQueInfo comprehensive = null;
            // After a comprehensive block, later blocks with a different MatchIndex become its
            // children and stretch its End, while the first block with the same MatchIndex ends
            // the group and stays top-level. For example, comp(0), a(1), b(1), c(0) gives
            // [comp{a,b}, c], so a and b get no comment of their own. A new comprehensive block
            // starts its own group because it is assigned before the test.
            foreach (var queInfo in parQueInfos)
            {
                //遍历到综合题，保存综合题记录
                if (queInfo.QueType == QueType.Comprehensive)
                {
                    comprehensive = queInfo;
                }
                //没遍历过综合题，直接添加该记录
                if (comprehensive == null || comprehensive == queInfo)
                {
                    newList.Add(queInfo);
                }
                else
                {
                    //已遍历到了综合题，匹配序号不同
                    if (comprehensive.MatchIndex != queInfo.MatchIndex)
                    {
                        comprehensive.ChildList.Add(queInfo);
                        comprehensive.End = queInfo.End;
                    }
                    else //匹配序号相同，说明是另一个综合题 归档前一个综合题
                    {
                        comprehensive = null;
                        newList.Add(queInfo);
                    }
                }
            }
            return newList;
        }

        /// <summary>
        /// 获取高亮段落的信息
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private List<ParQueInfo> GetParInfo(Document doc)
        {
            
            var parList = new List<ParQueInfo>();
            ParQueInfo curInfo = null;
            int index = 0;
            foreach (Paragraph par in doc.Paragraphs)
            {
                // Paragraphs without a local style name are skipped and do not advance index.
                var parName = (par.Style as Style).NameLocal;
                
                if (string.IsNullOrEmpty(parName))
                {
                    continue;
                }
                // MatchIndex is read from ParagraphMark after it examines the paragraph text.
                var pm = new ParagraphMark(index, par.Range.Start, par.Range.End);
                pm.NomalAndQuesParis(par.Range.Text);
                if (parName == ConstStye.QueTypeStyle)
                {
                    var info = new ParQueInfo()
                    {
                        MatchIndex = pm.MatchIndex,
                        QueType = QueType.Unkown,
                        Start = par.Range.Start,
                        End = par.Range.End
                    };
                    info.TitleList.Add(par);
                }
                else if (par.Range.Tables.Count > 0 || !IsQueType(parName))
                {
                    //表格与非题型样式，如果前面已经有题了，则是题的子部分，否则跳过
                    if (curInfo != null)
                    {
                        curInfo.AddParagraph(parName, par);
                    }
                }
                else
                {
                    //word居然把^l换行当段落算
                    if (IsQueType(parName))
                    {
                        var queType = GetQueType(parName);
                        if (curInfo == null)//前面没有题
                        {
                            var info = new ParQueInfo()
                            {
                                MatchIndex = pm.MatchIndex,
                                QueType = queType,
                                Start = par.Range.Start,
                                End = par.Range.End
                            };
                            info.TitleList.Add(par);
                            parList.Add(info);
                            curInfo = info;
                        }
                        else//前面有题，如果序号类型不一样，则视为一个新题
                        {
                            // A change of question style always starts a new block.
                            if (curInfo.QueType != queType)
                            {
                                var info = new ParQueInfo()
                                {
                                    MatchIndex = pm.MatchIndex,
                                    QueType = queType,
                                    Start = par.Range.Start,
                                    End = par.Range.End
                                };
                                info.TitleList.Add(par);
                                parList.Add(info);
                                curInfo = info;
                            }
                            else//一样则是该题的子部分
                            {
                                // Under the same style, a paragraph whose MatchIndex differs from
                                // the block's joins it as a continuation, and a non-negative one
                                // is also logged as DiffSerialNum. An equal MatchIndex starts the
                                // next question. For example, two choice titles with MatchIndex 2
                                // are two questions, and a following line with -1 continues the
                                // second.
                                if (curInfo.MatchIndex != pm.MatchIndex)
                                {
                                    curInfo.AddParagraph(parName, par);
                                    //如果该段序号不为-1则当前序号和上一个段落序号不符，记录错误
                                    if (pm.MatchIndex >= 0)
                                    {
                                        curInfo.ErrInfoList.Add(new ErrInfo() { Paragraph = par, FormatError = FormatErrEum.DiffSerialNum });
                                    }
                                }
                                else//序号没变，视为一个新的题
                                {
                                    var info = new ParQueInfo()
                                    {
                                        MatchIndex = pm.MatchIndex,
                                        QueType = queType,
                                        Start = par.Range.Start,
                                        End = par.Range.End
                                    };
                                    info.TitleList.Add(par);
                                    parList.Add(info);
                                    curInfo = info;
                                }
                            }
                        }
                    }
                    // Advances only for question-style paragraphs outside tables, so the index
                    // given to ParagraphMark skips every other paragraph.
                    index++;
                }   
                 
            }

            return parList;
        }

        //是否是题样式
        private bool IsQueType(string parName)
        {
            // Only the five title styles count; heading, option, answer, note, score and
            // difficulty styles do not.
            return parName == ConstStye.QueChoiceTitleStyle
                || parName == ConstStye.JudgeStyle
                || parName == ConstStye.BlankStyle
                || parName == ConstStye.ShortAnswerStyle
                || parName == ConstStye.QueComprehensiveStyle;
        }

        //获取题样式的类型
        private QueType GetQueType(string parName) 
        {
            // Maps a title style to its block type; a name that is not one of the five returns
            // Unkown.
            if (parName == ConstStye.QueChoiceTitleStyle)
            {
                return QueType.SingleChoice;
            }
            if (parName == ConstStye.JudgeStyle)
            {
                return QueType.Judge;
            }
            if (parName == ConstStye.BlankStyle)
            {
                return QueType.Blank;
            }
            if (parName == ConstStye.ShortAnswerStyle )
            {
                return QueType.ShortAnswer;
            }
            if (parName == ConstStye.QueComprehensiveStyle)
            {
                return QueType.Comprehensive;
            }
            return QueType.Unkown;
        }
    }
}
