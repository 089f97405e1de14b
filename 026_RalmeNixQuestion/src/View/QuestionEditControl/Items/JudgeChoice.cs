/*
 * Single-choice editor fixed to two options, correct and wrong, with a default score of 2 and no
 * adding of items.
 */
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using System;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class JudgeChoice : SingleChoice
    {
        public override string DefaultScore
        {
            get
            {
                return "2";
            }
        }

        public override int MaxItems
        {
            get
            {
                return 2;
            }
        }

        public override bool IsAddItems
        {
            get { return false;}
        }

        public override string Text
        {
            get
            {
                // Returns the value of the GlobalLanguage_JudgeQuestion member; the setter only
                // forwards to base.Text.
                return LanguageFactory.LanguageKeys.GlobalLanguage_JudgeQuestion;
            }
            set
            {
                base.Text = value;
            }
        }


        public override void AddItems()
        {
            // Both options share one fresh GUID as ThisGroupName, so they form a group of their
            // own, separate from other questions' items. The correct option, with sequence "0",
            // starts selected.
            var guid = Guid.NewGuid().ToString();
            ItemList = new System.Collections.ObjectModel.ObservableCollection<ItemModel>();
            var correct = new ItemModel();
            correct.sequenceno = "0";
            correct.IsSelected = true;
            correct.content =LanguageFactory.LanguageKeys.GlobalLanguage_Correct;
            correct.ThisGroupName = guid;
            ItemList.Add(correct);

            var wrong = new ItemModel();
            wrong.IsSelected = false;
            wrong.sequenceno = "1";
            wrong.content = LanguageFactory.LanguageKeys.GlobalLanguage_Wrong;
            wrong.ThisGroupName = guid;
            ItemList.Add(wrong);
        }
    }
}
