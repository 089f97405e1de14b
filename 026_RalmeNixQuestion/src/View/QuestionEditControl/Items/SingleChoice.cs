/*
 * Defines the single-choice question editor, which has a default score of "2" and a localized
 * title. AddItems builds MaxItems options that share one newly generated group name, with the
 * first option preselected. SetAnswer then records the position of each selected option in the
 * question's answer list.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    /// <summary>
    /// 单选
    /// </summary>
    public class SingleChoice : ControlBase
    {
        public override string DefaultScore
        {
            get
            {
                return "2";
            }
        }

        public override string Text
        {
            get
            {
                return GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SingleOption");
            }
            set
            {
                base.Text = value;
            }
        }


        public override void AddItems()
        {
            // A new GUID on each call gives this question's options a group name that no other
            // question's options share.
            string groupName = Guid.NewGuid().ToString();
            // Replacing the collection discards any options left from an earlier call.
            ItemList = new System.Collections.ObjectModel.ObservableCollection<ItemModel>();
            for (int i = 0; i < MaxItems; i++)
            {
                // Only option 0 starts selected; with MaxItems 4, the indices run "0" to "3" and
                // only "0" is set.
                ItemModel item = new ItemModel
                {
                    Index = i.ToString(),
                    IsSelected = (i == 0) ? true : false
                };
                ((Itemlist)item).sequenceno = i.ToString();
                ((Itemlist)item).content = RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert.HtmlToXamlConverter.ConvertHtmlToXaml(BusinessCommon.HtmlService.QuestionFlag.INPUT, true, false, false, false);
                item.ThisGroupName = groupName;
                ItemList.Add(item);
            }
        }

        protected override void SetAnswer(Questionlist qs)
        {
            // The answer list is rebuilt from scratch, so an earlier answer never carries over.
            qs.answerlist = new List<Answerlist>();
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].IsSelected)
                {
                    Answerlist answerItem = new Answerlist();
                    answerItem.sequenceno = i.ToString();
                    // Sequence number and content both hold the option's position, so selecting
                    // the third option stores "2" in each.
                    answerItem.content = i.ToString();

                    qs.answerlist.Add(answerItem);
                }
            }
        }

    }
}
