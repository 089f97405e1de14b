/*
 * Edits a gap-filling question, where each blank in a rich-text title is tied to one answer item
 * and an item can hold several accepted alternatives. CreateTitleContent turns stored blank
 * markers into editor images and hosts the editor, and BoxAdjustSpace rebuilds ItemList in blank
 * order whenever blanks are added, removed or moved. ConvertItems and SetAnswer convert in
 * opposite directions: the first merges answers that share a sequenceno into one item joined by
 * split images, and the second cuts those images out again into separate answers carrying the same
 * sequenceno.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using MelroRex.LaunchUtils;
using System.Collections.ObjectModel;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class BlankFilling : ControlBase
    {
        /// <summary>
        /// Matches an img tag whose code attribute has the form [split=...], the HTML form of the
        /// separator between alternative answers.
        /// </summary>
        private const string REG = "<img[^>]*code=\"\\[split=[^>]*\\]\"[^>]*>";

        public override string DefaultScore
        {
            get
            {
                return "1";
            }
        }

        public override bool ShowAutoMark
        {
            get
            {
                return true;
            }
        }

        public override int MaxItems
        {
            get
            {
                return 6;
            }
        }
        public override string ItemTitle
        {
            get
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_Answer;
            }
        }
        public override bool IsAddItems
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// The getter always returns the localized gap-filling name, whatever value was passed to
        /// the setter.
        /// </summary>
        public override string Text
        {
            get
            {
                return LanguageFactory.LanguageKeys.GlobalLanguage_GapFilling;
            }
            set
            {
                base.Text = value;
            }
        }
        public override void CreateTitleContent()
        {
            if (QuestionInfo.title.Contains("#BLANK#"))
            {
                MatchEvaluator me = QuestionConvertToEdit.ReplaceImg;
                // With answers present, each blank becomes an image so the editor can show it,
                // using the answer count; without answers, the markers are dropped.
                if (QuestionInfo.answerlist != null)
                {
                    QuestionInfo.title = QuestionConvertToEdit.ConvertBlankToImg(QuestionInfo.title, QuestionInfo.answerlist.Count);
                }
                else
                {
                    QuestionInfo.title = QuestionInfo.title.Replace("#BLANK#", "");
                }

                QuestionInfo.title = System.Text.RegularExpressions.Regex.Replace(QuestionInfo.title, "<img[^>]+/>", me, RegexOptions.IgnoreCase);
            }
            
            var editBox = new RichTextEditor { Name = "editor" };

            editBox.SetBind("title", QuestionInfo);

            editBox.Box.AdjustSpace += BoxAdjustSpace;
            // Space mode makes the box raise AdjustSpace as blanks change, which keeps ItemList in
            // step with the title.
            editBox.Box.isSpaceMode = true;

            if (QuestionRuleList != null && QuestionRuleList.Count > 0)
            {
                // Only the first rule for this question type is used; an empty itemCount leaves
                // the editor's default limit in place.
                List<GetGameTemplateRsp.QuestionRule> qr = QuestionRuleList.Where(o => o.questionType == QuestionInfo.typelevel).ToList();
                if (qr.Any() && !string.IsNullOrEmpty(qr[0].itemCount))
                {
                    editBox.Box.MaxItemCount = Convert.ToInt32(qr[0].itemCount);
                }
            }

            editBox.Margin = new System.Windows.Thickness(-20, 5, 0, 5);
            editBox.Background = null;
            Grid.SetRow(editBox, RowIndex);
            Grid.SetColumn(editBox, 1);
            this.Children.Add(editBox);
            // RowIndex moves on so the next control in this grid goes in the row below.
            RowIndex++;
        }

        private void BoxAdjustSpace(object sender, EditRichTextBox.SpaceEventArgs arg)
        {
            string[] oldSplits = arg.oldSpaceList.Split(',');
            string[] newSplits = arg.newSpaceList.Split(',');
            // Type 1 means a blank was added: a new input item gets the event's index as its
            // sequenceno, and its Index is the old blank count, which places it last for now.
            if (arg.type == 1)
            {
                var item = new ItemModel
                               {
                                   sequenceno = arg.index.ToString(),
                                   Index = (oldSplits.Length).ToString(),
                                   content = RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert.HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false)
                               };
                ItemList.Add(item);
            }

           // The loop below reads from all, not from ItemList, because ItemList is emptied before
           // it is rebuilt.
           var all = ObjectUtils.ConvertToObject<ObservableCollection<ItemModel>>(ItemList);
            ItemList.Clear();
            // Rebuilds ItemList in title order, and items whose sequenceno is not listed are
            // dropped. Example: newSpaceList "2,0" yields the item with sequenceno 2 at Index 0,
            // then item 0 at Index 1. The loop stops at the first empty entry.
            for (int i = 0; i < newSplits.Length; i++)
            {
                if (string.IsNullOrEmpty(newSplits[i]))
                {
                    break;
                }
                foreach (ItemModel model in all)
                {
                    if (model.sequenceno == newSplits[i])
                    {
                        model.Index = i.ToString();
                        ItemList.Add(model);
                    }
                }
            }
            // Unless the user has set the score by hand, it follows the number of entries in
            // newSpaceList, one point per blank.
            if (!UserModify)
            {
                ScoreBox.Text = newSplits.Length.ToString();
                QuestionInfo.defaultscore = ScoreBox.Text;
                this.ScoreChanged();
            }
        }

        public override void AddItems()
        {
            // Starts empty; items then come only from the editor's blank events or from
            // ConvertItems.
            ItemList = new ObservableCollection<ItemModel>();
        }

        protected override void SetItems(GetQuestionAddReq.Questionlist qs)
        {
            // No separate options are sent, because the blanks travel as answers.
            qs.itemlist = new ObservableCollection<GetQuestionAddReq.Itemlist>();
        }

        protected override void SetAnswer(GetQuestionAddReq.Questionlist qs)
        {
            qs.answerlist = new List<GetQuestionAddReq.Answerlist>();
            for (int i = 0; i < ItemList.Count; i++)
            {
                string s = ItemList[i].content;
                // An item holding split images is turned into HTML and cut at each split img, and
                // every piece becomes its own answer under the item's position. Example: "a|b" for
                // item 0 gives two answers, both with sequenceno 0.
                if (s.IndexOf("[split='true']") > 0)
                {
                    string html = XamlToHtmlConverter.ConvertXamlToHtml(s);
                    Regex reg = new Regex(REG, RegexOptions.IgnoreCase);
                    html = reg.Replace(html, "¿");
                    string[] values= html.Split('¿');
                    if (values.Length>0)
                    {
                        foreach (var value in values)
                        {
                            var ans = new GetQuestionAddReq.Answerlist { sequenceno = i.ToString(), content = HtmlToXamlConverter.ConvertHtmlToXaml(value, true, false, true, false) };
                            qs.answerlist.Add(ans);
                        }
                        // Skips the single-answer add below, since the pieces already stand for
                        // this item.
                        continue;
                    }
                }
                // An item without the marker is sent as one answer, its XAML kept as it is.
                var a = new GetQuestionAddReq.Answerlist { sequenceno = i.ToString(), content = s };
                qs.answerlist.Add(a);
            }
            
        }

        public override void ConvertItems()
        {
            GetQuestionAddReq.Questionlist qs = QuestionInfo;
            ItemList = new ObservableCollection<ItemModel>();
            foreach (GetQuestionAddReq.Answerlist a in qs.answerlist)
            {
                ItemModel i = new ItemModel { content = a.content, sequenceno = a.sequenceno};
                i.Index = i.sequenceno;
                // Answers that share a sequenceno collapse into the first item with that number,
                // joined by #BLANKSPLIT#. Example: (0,"a"),(0,"b"),(1,"c") gives the items
                // "a#BLANKSPLIT#b" and "c".
                bool same = false;
                foreach (ItemModel model in ItemList)
                {
                    if (model.sequenceno == i.sequenceno)
                    {
                        same = true;
                        model.content = model.content + "#BLANKSPLIT#" + i.content;
                        
                    }
                }
                if (!same)
                {
                    ItemList.Add(i);
                }
            }
            // The Tag value is the marker that SetAnswer searches for, so round-tripped
            // alternatives are split apart again on save.
            string split = string.Format("<Image Source=\"{0}\" Tag=\"{1}\" Stretch=\"None\" IsEnabled=\"True\" />",
                                   AppDomain.CurrentDomain.BaseDirectory +
                                   "Themes\\Images\\QuestionImage\\RichTextBoxEdit\\orone.png", "[split='true']");
            foreach (ItemModel model in ItemList)
            {
                model.content = HtmlToXamlConverter.ConvertHtmlToXaml(model.content, true, false, false, false);
                // The marker is swapped for the image only after the HTML-to-XAML step, so the
                // image is added as XAML markup.
                if (model.content.Contains("#BLANKSPLIT#"))
                {
                    model.content = model.content.Replace("#BLANKSPLIT#", split);
                }
            }
        }
        /// <summary>
        /// No step runs here, so the title in qs is not changed by this override.
        /// </summary>
        protected override void ConvertTitle(GetQuestionAddReq.Questionlist qs)
        {
        }
    }
}
