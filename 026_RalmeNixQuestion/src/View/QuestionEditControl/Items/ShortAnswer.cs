/*
 * Short-answer editor with two layouts, chosen by QuestionInfo.IsEnglish together with
 * typelevellabelid "7": every other question has a single answer box, while that English form adds
 * a text-length item and a gist item before the answer and defaults to 100 points instead of 5.
 * AddItems builds fresh items, and ConvertItems rebuilds them from a saved question. On save,
 * SetItems writes the non-answer items to itemlist and puts a text-length tag into the title, and
 * SetAnswer stores only the last answer item.
 */
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.Question.Language;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using ItemModel = RalmeNix.CommonUIControl.QuestionControl.Core.ItemModel;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
using Itemlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist;
using Answerlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class ShortAnswer : ControlBase
    {

        //子问题外部调用的接口score
        public override string DefaultScore
        {
            get
            {
                // Both conditions must hold for 100; an English question with another label, or a
                // label-"7" question that is not English, gets 5.
                if (QuestionInfo.IsEnglish && QuestionInfo.typelevellabelid == "7")
                {
                    return "100";
                }
                return "5";
            }
        }

        public override int MaxItems
        {
            get { return 1; }
        }

        public override string ItemTitle
        {
            get { return RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Answer; }
        }

        public override string Text
        {
            get { return RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnalyseQuestion; }
            set
            {
                base.Text = value;
            }
        }
        //简答题是默认添加，不需要添加选项
        //简答是默认添加一个输出框，不需要添加选项
        public override bool IsAddItems
        {
            get
            {
                return false;
            }
        }

       
        public override void AddItems()
        {
            //编辑为英文的简答题时，默认分数为5分，需要调用此方法改成100分
            if ((QuestionInfo.IsEnglish && QuestionInfo.typelevellabelid == "7" && QuestionInfo.defaultscore == "5")
                || (QuestionInfo.typelevellabelid != "7" && QuestionInfo.defaultscore == "100"))
            {
                QuestionInfo.defaultscore = DefaultScore;
            }

            ObservableCollection<ItemModel> items;
            // Any question except an English one with label "7" gets only the answer box.
            if (!QuestionInfo.IsEnglish || QuestionInfo.typelevellabelid != "7")
            {
                items = new ObservableCollection<ItemModel>
                {
                    new ItemModel
                    {
                        Type = (int)AnswerConfigEnum.FILL_INTO_BLANK,
                        sequenceno = "0",
                        Index = "0",
                        content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true),
                        ItemType = ItemTypeEnum.Answer
                    }
                };
            }
            else
            {
                items = new ObservableCollection<ItemModel>
                {
                    new ItemModel
                    {
                        // The default range "80-120" has the digits-dash-digits form that
                        // AppendTextLengthToTitle's pattern can later find and replace.
                        Type = (int)AnswerConfigEnum.FILL_INTO_BLANK,
                        sequenceno = "0",
                        Index = "0",
                        content = "80-120",
                        ItemType = ItemTypeEnum.TextLength
                    },
                    new ItemModel
                    {
                        Type = (int) AnswerConfigEnum.FILL_INTO_BLANK,
                        sequenceno = "1",
                        Index = "1",
                        content = "",
                        ItemType = ItemTypeEnum.Gist
                    },
                    new ItemModel
                    {
                        Type = (int) AnswerConfigEnum.FILL_INTO_BLANK,
                        sequenceno = "2",
                        Index = "2",
                        content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true),
                        ItemType = ItemTypeEnum.Answer
                    }
                };
            }

            if (ItemList == null)
            {
                ItemList = items;
            }
            else
            {
                // If both the current and the new layout have a gist item, the current items are
                // kept so their edited length and gist survive; otherwise the list is emptied and
                // refilled in place, keeping the same collection instance.
                if (ItemList.Any(o => o.ItemType == ItemTypeEnum.Gist))
                {
                    if (items.Any(o => o.ItemType == ItemTypeEnum.Gist))
                    {
                        return;
                    }
                }

                ItemList.Clear();

                CollectionUtils.AddRange(ItemList, items);
            }
        }

        /// <summary>
        /// 在阅读理解的短文填空题的题干里添加长度标识
        /// </summary>
        /// <param name="title">题干内容</param>
        /// <param name="textLength">要填写的长度</param>
        /// <param name="replaceOld">是否要替换掉原有的标识</param>
        /// <returns></returns>
        private string AppendTextLengthToTitle(string title, string textLength,bool replaceOld)
        {
            // The bracket pair depends on the current language type, and the same pair is used
            // both to build the new tag and to search for an existing one.
            bool isChinese = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.zh_CN;
            string LeftSplitChar = isChinese ? "(" : "（";
            string RightSplitChar = isChinese ? ")" : "）";
            //加个标识
            string textLengthTag = LeftSplitChar + LanguageFactory.LanguageKeys.Question_TextLength2 + textLength + RightSplitChar;


            // Matches an existing tag of the form bracket + label + digits "~" or "-" digits + bracket,
            // such as a range written "80~120" or "80-120".
            Regex reg = new Regex(Regex.Escape(LeftSplitChar + LanguageFactory.LanguageKeys.Question_TextLength2) + @"[0-9]+[~-][0-9]+" + Regex.Escape(RightSplitChar));
            MatchCollection matches= reg.Matches(title);

            //还没有文本长度的标识则追加到尾部
            if (matches.Count <= 0)
            {
                // The tag goes just before the last "</Run>" so it sits inside the final text run;
                // a title with no tag and no "</Run>" falls through and comes back unchanged.
                int index = title.LastIndexOf("</Run>");
                if (index != -1)
                {
                    title = title.Insert(index, textLengthTag);
                    return title;
                }
            }

            //替换掉原有的长度标识
            if (replaceOld)
            {
                // Only the first match is handled: its last occurrence is cut out and the new tag
                // is inserted at the same spot, so a title ending "(label80-120)</Run>" with
                // length "100-150" keeps its tag position with the new range.
                foreach (Match match in matches)
                {
                 
                    string tag = match.Groups[0].Value;
                    int index = title.LastIndexOf(tag);
                    if (index != -1)
                    {
                        title = title.Remove(index, tag.Length);
                    }
                    else
                    {
                        index = title.LastIndexOf("</Run>");
                    }

                    if (index != -1) {
                        title = title.Insert(index, textLengthTag);
                    }
                    break;
                }
            }



            // When replaceOld is false and a tag already exists, the title is returned as it was.
            return title;
        }

        protected override void SetItems(Questionlist qs)
        {
            // The list is always reset, so every form other than the English label-"7" one saves
            // an empty itemlist.
            qs.itemlist = new ObservableCollection<Itemlist>();
            if (qs.IsEnglish && qs.typelevellabelid == "7")
            {
                foreach (ItemModel item in ItemList)
                {
                    if (item.ItemType != ItemTypeEnum.Answer)
                    {
                        if (item.ItemType == ItemTypeEnum.TextLength)
                        {
                            // replaceOld is true only for a question with no questionId yet, so a
                            // saved question keeps an existing tag but still gets one appended if
                            // it has none.
                            qs.title = AppendTextLengthToTitle(qs.title,item.content,string.IsNullOrEmpty(qs.questionId));
                        }
                        // Text length and gist are saved in ItemList order with the answer left
                        // out; ConvertItems relies on that order, reading the first entry back as
                        // text length and the rest as gist.
                        qs.itemlist.Add(new ItemModel { sequenceno = item.sequenceno, content = item.content });
                    }
                }
            }
        }

        protected override void SetAnswer(Questionlist qs)
        {
            qs.answerlist = new System.Collections.Generic.List<Answerlist>();
            // Only the last answer item counts, with input markers removed.
            var last = ItemList.LastOrDefault(o => o.ItemType == ItemTypeEnum.Answer);
            string content = last != null ? last.content.Replace(QuestionFlag.INPUT, "") : "";
            if (string.IsNullOrEmpty(content))
            {
                return;
            }
            // The emptiness check runs on the HTML form with line breaks removed, so content that
            // converts to nothing but breaks stores no answer, yet the stored content is the
            // unconverted text.
            string ccontent = XamlToHtmlConverter.ConvertXamlToHtml(content).Replace("<br>", "");
            if (string.IsNullOrEmpty(ccontent))
            {
                return;
            }
            Answerlist shortAnswerItem = new Answerlist
            {
                sequenceno = "0",
                content = (content == "<br>") ? "" : content
            };
            qs.answerlist.Add(shortAnswerItem);
        }

        /// <summary>
        /// Rebuilds the items from a saved question: the first itemlist entry becomes the
        /// text-length item and any later ones become gist items, mirroring the order SetItems
        /// writes.
        /// </summary>
        public override void ConvertItems()
        {
            Questionlist qs = QuestionInfo;
            ItemList = new ObservableCollection<ItemModel>();
            if (qs.itemlist.IsNotEmpty())
            {
                for (int i = 0; i < qs.itemlist.Count; i++)
                {
                    ItemList.Add(new ItemModel
                        {
                            Type = (int)AnswerConfigEnum.FILL_INTO_BLANK,
                            content = qs.itemlist[i].content,
                            sequenceno = qs.itemlist[i].sequenceno,
                            Index = qs.itemlist[i].sequenceno,
                            ItemType = (i == 0 ? ItemTypeEnum.TextLength : ItemTypeEnum.Gist)
                        });
                }
            }
            // With no saved answer, one blank answer item is appended numbered after the existing
            // items, so two saved items give sequenceno "2", the same index AddItems uses;
            // otherwise each saved answer becomes an answer item with input markers removed.
            if (qs.answerlist.IsEmpty())
            {
                ItemModel item = new ItemModel
                {
                    Type = (int)AnswerConfigEnum.FILL_INTO_BLANK,
                    content = "",
                    sequenceno = ItemList.Count.ToString(),
                    Index = ItemList.Count.ToString(),
                    ItemType = ItemTypeEnum.Answer
                };

                ItemList.Add(item);
            }
            else
            {
                foreach (Answerlist answer in qs.answerlist)
                {
                    ItemModel item = new ItemModel
                    {
                        Type = (int)AnswerConfigEnum.FILL_INTO_BLANK,
                        content = answer.content.Replace(QuestionFlag.INPUT, ""),
                        sequenceno = answer.sequenceno,
                        Index = answer.sequenceno,
                        ItemType = ItemTypeEnum.Answer
                    };
                    ItemList.Add(item);
                }
            }
        }
    }
}
