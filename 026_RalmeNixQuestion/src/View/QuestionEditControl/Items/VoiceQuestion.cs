/*
 * Defines the listen-and-repeat question editor, which has a default score of "2" and a localized
 * title. Its AddItems sets up no options, so the question offers no choices to select.
 */
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.Core;
using System;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    /// <summary>
    /// 听录题（语音回答题）
    /// </summary>
    public class VoiceQuestion : ControlBase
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
                return GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ListenAndRepeat");
            }
            set
            {
                base.Text = value;
            }
        }


        public override void AddItems()
        {
            string groupName = Guid.NewGuid().ToString();
            // Each call installs a new empty collection, so the question is left without options.
            ItemList = new System.Collections.ObjectModel.ObservableCollection<ItemModel>();
        }
    }
}
