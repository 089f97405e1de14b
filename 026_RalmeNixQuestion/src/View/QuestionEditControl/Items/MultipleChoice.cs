/*
 * Multiple-choice editor with a default score of 2 and up to 6 options. A new question starts with
 * four blank options, the first one pre-selected, and on save every selected position is written
 * into a single comma-separated answer entry.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using ItemModel = RalmeNix.CommonUIControl.QuestionControl.Core.ItemModel;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
using Answerlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Answerlist;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class MultipleChoice : ControlBase
    {
        //子问题外部调用的接口score
        public override string DefaultScore
        {
            get { return "2"; }
        }
        public override string Text
        {
            get { return RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MultiOption"); }
            set
            {
                base.Text = value;
            }
        }

        //选取题最多能加6个选项所以只需要调6次
        public override int MaxItems
        {
            get { return 6; }
        }

        public override void AddItems()
        {
            // Replaces any existing list; each option's Index and sequenceno is its position as a
            // string, "0" to "3".
            ItemList = new ObservableCollection<ItemModel>();
            for (int i = 0; i < 4; i++)
            {
                ItemModel item = new ItemModel
                {
                    Index = i.ToString(),
                    IsSelected = i == 0 ? true : false,
                    sequenceno = i.ToString(),
                    content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true)
                };
                ItemList.Add(item);
            }
        }

        /// <summary>
        /// The answer records list positions rather than the options' sequenceno values; options 1
        /// and 3 selected give "1,3", and no selection gives an empty content string.
        /// </summary>
        protected override void SetAnswer(Questionlist qs)
        {
            qs.answerlist = new List<Answerlist>();
            Answerlist al = new Answerlist();
            al.sequenceno = "0";
            al.content = "";
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].IsSelected)
                {
                    //选取答案可能为：0,2,3 用作判对错
                    al.content += al.content.Length > 0 ? "," + i : i.ToString();
                }
            }
            qs.answerlist.Add(al);
        }
    }
}
