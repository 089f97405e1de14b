/*
 * Edits a connection (matching) question. It builds default column items, loads items and answers
 * from stored question data, hosts a ConnectionBox in the grid, and writes the items, their sizes
 * and the answer back into a request object. AddItems or ConvertItems fills ItemList, and
 * ConvertItems also fills allAnswer, which CreateItemContainer passes to the box it creates from
 * ItemList and the rules. On saving, SetItems first calls SetItemSize, which measures each
 * rendered row in the box's groups, gives rows the same size across groups and stores the
 * converted sizes that SetItems then rounds into width and height. SetAnswer reads the answer from
 * the box that CreateItemContainer stored.
 */
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.Question.View.QuestionEditControl.ItemControl;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    public class ConnectionQuestion : ControlBase
    {
        /// <summary>
        /// Set by CreateItemContainer through an as cast, so it stays null when ItemFactory returns
        /// something other than a ConnectionBox, for example for a type code other than "8".
        /// </summary>
        public ConnectionBox ConnectionContiner;

        public override string DefaultScore
        {
            get
            {
                // Default score for a new question of this type, returned as text.
                return "5";
            }
        }

        public override string Text
        {
            get
            {
                // The getter returns the localized label looked up by this key every time; the
                // setter only forwards the value to base.Text.
                return LanguageFactory.GetStringByKey("GlobalLanguage_ConnectionProblem");
            }
            set
            {
                base.Text = value;
            }
        }

        public override void CreateItemContainer()
        {
            // The factory gets the question's type code, the current ItemList and the rules. For a
            // connection type it sets the box's maximum item count from the first matching rule
            // (15 when absent) and may hide the add-column label.
            var item = ItemFactory.CreateItem(QuestionInfo.typelevel, ItemList, QuestionRuleList);
            ConnectionContiner = item as ConnectionBox;
            // The box goes into the current grid row, spanning two columns from column 0. RowIndex
            // is then advanced so that the next child placed by row lands below it.
            System.Windows.Controls.Grid.SetRow(item, RowIndex);
            System.Windows.Controls.Grid.SetColumnSpan(item, 2);
            System.Windows.Controls.Grid.SetColumn(item, 0);
            Children.Add(item);
            RowIndex++;

            // allAnswer holds values only when ConvertItems has parsed a non-empty stored answer
            // before this call; otherwise the box receives whatever allAnswer held, which is null
            // for a new control.
            if (null != ConnectionContiner)
            {
                ConnectionContiner.AnswerList = allAnswer;
            }
        }

        /// <summary>
        /// Answer strings parsed from the first stored answer in ConvertItems and handed to the box
        /// in CreateItemContainer.
        /// </summary>
        private List<string> allAnswer;
        //重载AddItems,初始化题目列表，因为是连线题目，分两组进行初始化。
        public override void AddItems()
        {
            // Replaces any previous list, so a new question starts with all group A items followed
            // by all group B items, four of each by default (eight in total).
            ItemList = new System.Collections.ObjectModel.ObservableCollection<ItemModel>();
            CreateNewItemList(ItemList, "A");
            CreateNewItemList(ItemList, "B");
        }

        private void CreateNewItemList(System.Collections.ObjectModel.ObservableCollection<ItemModel> list, string groupName)
        {
            // Each group has at most four items by default, and a rule for this question type can
            // only lower that number. Example: itemCount "3" gives three items per group, while
            // "6" leaves four.
            var maxItems = 4;
            if (null != QuestionRuleList && QuestionRuleList.Count > 0)
            {
                var typeRules = QuestionRuleList.Where(o => o.questionType == QuestionInfo.typelevel).ToList();
                // Only the first rule matching typelevel is used; a non-numeric itemCount makes
                // Convert.ToInt32 throw a FormatException.
                if (typeRules.Any() && !string.IsNullOrEmpty(typeRules[0].itemCount) && Convert.ToInt32(typeRules[0].itemCount) < maxItems)
                {
                    maxItems = Convert.ToInt32(typeRules[0].itemCount);
                }
            }
            for (int i = 0; i < maxItems; i++)
            {
                var inItem = new ItemModel();
                inItem.Index = i.ToString(CultureInfo.InvariantCulture);
                // Only the first item of each group starts selected. Index and sequenceno both
                // carry the position 0, 1, 2 … within the group, so A and B items reuse the same
                // numbers and are told apart by group name and colNo.
                inItem.IsSelected = i == 0;
                inItem.sequenceno = i.ToString();
                // Content starts as the INPUT placeholder in its converted XAML form, which
                // SetItems recognizes and saves as empty text.
                inItem.content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true);
                inItem.ThisGroupName = groupName;
                inItem.colNo = groupName;
                list.Add(inItem);
            }
        }

        public override void ConvertItems()
        {
            var qs = QuestionInfo;
            // Rebuilds ItemList from the stored items. colNo is copied into ThisGroupName so each
            // item keeps the column group it was saved in, and Index takes the stored sequence
            // number.
            ItemList = new System.Collections.ObjectModel.ObservableCollection<ItemModel>();
            foreach (var item in qs.itemlist)
            {
                var itemModel = new ItemModel();
                itemModel.sequenceno = item.sequenceno;
                // A stored content of exactly "<br>" is treated as empty.
                itemModel.content = (item.content == "<br>") ? "" : item.content;
                itemModel.Index = itemModel.sequenceno;
                itemModel.colNo = item.colNo;
                itemModel.ThisGroupName = item.colNo;
                ItemList.Add(itemModel);
            }

            // Only the first stored answer is read, and its content is split on commas into
            // allAnswer. Example: "x,y,z" gives three entries, while "x" gives one. An empty
            // content leaves allAnswer as it was.
            if (qs.answerlist != null && qs.answerlist.Count > 0)
            {
                string anon = qs.answerlist[0].content;
                if (!string.IsNullOrEmpty(anon))
                {
                    allAnswer = new List<string>();
                    if (anon.Contains(","))
                    {
                        allAnswer.AddRange(anon.Split(','));
                        // Returning here only skips the single-value add below; nothing else
                        // follows in the method.
                        return;
                    }
                    allAnswer.Add(anon);
                }
            }
            else
            {
                // A question loaded with no answer entry, or with a null answer list, shows a
                // warning popup. The items are still kept in ItemList and allAnswer is left
                // unchanged.
                MsgBoxService.ShowPopupMsg(RalmeNix.Question.Language.LanguageFactory.LanguageKeys.msg_NoAnswerReturned, RalmeNix.Question.Language.LanguageFactory.LanguageKeys.msg_RequireFailed, MessageImage.Warn);
            }
        }

        //转换题目，修改控件宽高。
        protected override void SetItems(GetQuestionAddReq.Questionlist qs)
        {
            // Replaces any previous item list on the request. SetItemSize runs first so that the
            // sizes it writes are in place before ConnectionWidth and ConnectionHeight are read
            // below.
            qs.itemlist = new System.Collections.ObjectModel.ObservableCollection<GetQuestionAddReq.Itemlist>();
            SetItemSize();
            foreach (var item in ItemList)
            {
                var gItems = new GetQuestionAddReq.Itemlist();
                gItems.sequenceno = item.sequenceno;
                gItems.content = (item.content == "<br>") ? "" : item.content;
                // Content still equal to the INPUT placeholder, either raw or in the converted
                // form set by CreateNewItemList, is saved as empty text. This is the value stored
                // for the item.
                gItems.content = (item.content == QuestionFlag.INPUT || item.content == HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true)) ? "" : item.content;
                gItems.colNo = item.colNo;
                // Convert.ToInt32 on a double rounds to the nearest integer, with halves going to
                // the even neighbour. For example, 12.5 becomes 12 and 13.5 becomes 14.
                gItems.width = Convert.ToInt32(item.ConnectionWidth);
                gItems.height = Convert.ToInt32(item.ConnectionHeight);
                qs.itemlist.Add(gItems);
            }
        }

        /// <summary>
        /// Works in two passes. First it copies each rendered row's actual width and height from
        /// the group A, B and C containers into the matching GroupManager entry by index. Then it
        /// gives each row one size across the groups, using the largest width and the largest
        /// height found in that row, and writes back the values returned by
        /// ImageSizeUtils.PixelConvertMillimetre.
        /// </summary>
        public void SetItemSize()
        {
            //更新布局的大小
            var connection = VisualTreeUtils.GetChildObject<ConnectionBox>(this, String.Empty);
            // Without a ConnectionBox in the visual tree nothing is measured, and the stored sizes
            // stay as they are.
            if (null == connection)
            {
                return;
            }

            //更新A组
            var itemsControl = connection.myGroupA.myGroup;
            for (int i = 0; i < itemsControl.Items.Count; i++)
            {
                // A row whose container has not been generated, or is not a ContentPresenter,
                // gives null and keeps its previous size. Rows beyond the group's entries are
                // skipped by the index check.
                var container = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ContentPresenter;
                if (null != container)
                {
                    if (connection.GroupManager.GroupA.Count > 0)
                    {
                        if (connection.GroupManager.GroupA.Count - 1 < i)
                        {
                            continue;
                        }
                        connection.GroupManager.GroupA[i].ConnectionWidth = container.ActualWidth;
                        connection.GroupManager.GroupA[i].ConnectionHeight = container.ActualHeight;
                    }
                }
            }

            //更新B组
            var itemsControl1 = connection.myGroupB.myGroup;
            for (int i = 0; i < itemsControl1.Items.Count; i++)
            {
                var container = itemsControl1.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ContentPresenter;
                if (null != container)
                {
                    if (connection.GroupManager.GroupB.Count > 0)
                    {
                        if (connection.GroupManager.GroupB.Count - 1 < i)
                        {
                            continue;
                        }
                        connection.GroupManager.GroupB[i].ConnectionWidth = container.ActualWidth;
                        connection.GroupManager.GroupB[i].ConnectionHeight = container.ActualHeight;

                    }

                }
            }

            //更新C组
            var itemsControl2 = connection.myGroupC.myGroup;
            // Group C is read the same way; an empty C list selects the two-group branch below.
            for (int i = 0; i < itemsControl2.Items.Count; i++)
            {
                var container = itemsControl2.ItemContainerGenerator.ContainerFromIndex(i) as System.Windows.Controls.ContentPresenter;
                if (null != container)
                {
                    if (connection.GroupManager.GroupC.Count > 0)
                    {
                        if (connection.GroupManager.GroupC.Count - 1 < i)
                        {
                            continue;
                        }
                        connection.GroupManager.GroupC[i].ConnectionWidth = container.ActualWidth;
                        connection.GroupManager.GroupC[i].ConnectionHeight = container.ActualHeight;
                    }
                }
            }

            // When group C has entries, the loop runs over the largest group so that every row
            // index is covered. On a tie in counts, A is chosen first, then B.
            if (null != connection.GroupManager.GroupC && connection.GroupManager.GroupC.Count > 0)
            {
                //连接层有三组
                var createcount = Math.Max(connection.GroupManager.GroupA.Count, connection.GroupManager.GroupB.Count);
                createcount = Math.Max(createcount, connection.GroupManager.GroupC.Count);
                if (createcount == connection.GroupManager.GroupA.Count) //直接用A来放
                {
                    for (int i = 0; i < createcount; i++)
                    {
                        double lastWidth = 0;
                        double lastHeigh = 0;
                        // For each row, the largest height and the largest width among the groups
                        // that have this row are used. Example: heights 30, 45 and 20 in A, B and
                        // C give every group PixelConvertMillimetre(45) for that row.
                        lastHeigh = connection.GroupManager.GroupA[i].ConnectionHeight;
                        if (i <= connection.GroupManager.GroupB.Count - 1
                            && lastHeigh < connection.GroupManager.GroupB[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupB[i].ConnectionHeight;
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1
                            && lastHeigh < connection.GroupManager.GroupC[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupC[i].ConnectionHeight;
                        }
                        lastWidth = connection.GroupManager.GroupA[i].ConnectionWidth;
                        if (i <= connection.GroupManager.GroupB.Count - 1
                            && lastWidth < connection.GroupManager.GroupB[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupB[i].ConnectionWidth;
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1
                            && lastWidth < connection.GroupManager.GroupC[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupC[i].ConnectionWidth;
                        }

                        // Each group that has row i gets the same converted size, so rows line up
                        // across columns; groups without this row are left out.
                        connection.GroupManager.GroupA[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                        connection.GroupManager.GroupA[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        if (i <= connection.GroupManager.GroupB.Count - 1)
                        {
                            connection.GroupManager.GroupB[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupB[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1)
                        {
                            connection.GroupManager.GroupC[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupC[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                    }
                }
                else if (createcount == connection.GroupManager.GroupB.Count) //用B填充
                {
                    // Same alignment as the A branch, driven by B's count because B is the largest
                    // group here.
                    for (int i = 0; i < createcount; i++)
                    {
                        double lastWidth = 0;
                        double lastHeigh = 0;
                        lastHeigh = connection.GroupManager.GroupB[i].ConnectionHeight;
                        if (i <= connection.GroupManager.GroupA.Count - 1
                            && lastHeigh < connection.GroupManager.GroupA[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupA[i].ConnectionHeight;
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1
                            && lastHeigh < connection.GroupManager.GroupC[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupC[i].ConnectionHeight;
                        }
                        lastWidth = connection.GroupManager.GroupB[i].ConnectionWidth;
                        if (i <= connection.GroupManager.GroupA.Count - 1
                            && lastWidth < connection.GroupManager.GroupA[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupA[i].ConnectionWidth;
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1
                            && lastWidth < connection.GroupManager.GroupC[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupC[i].ConnectionWidth;
                        }

                        connection.GroupManager.GroupB[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                        connection.GroupManager.GroupB[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        if (i <= connection.GroupManager.GroupA.Count - 1)
                        {
                            connection.GroupManager.GroupA[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupA[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                        if (i <= connection.GroupManager.GroupC.Count - 1)
                        {
                            connection.GroupManager.GroupC[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupC[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                    }
                }
                else if (createcount == connection.GroupManager.GroupC.Count) //用C填充
                {
                    // Same alignment, driven by C's count when C alone is the largest group.
                    for (int i = 0; i < createcount; i++)
                    {
                        double lastWidth = 0;
                        double lastHeigh = 0;
                        lastHeigh = connection.GroupManager.GroupC[i].ConnectionHeight;
                        if (i <= connection.GroupManager.GroupB.Count - 1
                            && lastHeigh < connection.GroupManager.GroupB[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupB[i].ConnectionHeight;
                        }
                        if (i <= connection.GroupManager.GroupA.Count - 1
                            && lastHeigh < connection.GroupManager.GroupA[i].ConnectionHeight)
                        {
                            lastHeigh = connection.GroupManager.GroupA[i].ConnectionHeight;
                        }
                        lastWidth = connection.GroupManager.GroupC[i].ConnectionWidth;
                        if (i <= connection.GroupManager.GroupB.Count - 1
                            && lastWidth < connection.GroupManager.GroupB[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupB[i].ConnectionWidth;
                        }
                        if (i <= connection.GroupManager.GroupA.Count - 1
                            && lastWidth < connection.GroupManager.GroupA[i].ConnectionWidth)
                        {
                            lastWidth = connection.GroupManager.GroupA[i].ConnectionWidth;
                        }

                        connection.GroupManager.GroupC[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                        connection.GroupManager.GroupC[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        if (i <= connection.GroupManager.GroupA.Count - 1)
                        {
                            connection.GroupManager.GroupA[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupA[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                        if (i <= connection.GroupManager.GroupB.Count - 1)
                        {
                            connection.GroupManager.GroupB[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                            connection.GroupManager.GroupB[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                        }
                    }
                }
            }
            else
            {
                // Two-group case: A and B rows are paired by index, and both get the larger width
                // and the larger height of the pair.
                for (int i = 0; i < connection.GroupManager.GroupA.Count; i++)
                {
                    double lastWidth = 0;
                    double lastHeigh = 0;
                    lastHeigh = connection.GroupManager.GroupA[i].ConnectionHeight;
                    // With two groups, rows that exist only in B are converted by the loop after
                    // this one, because this loop runs over A's count.
                    if (i <= connection.GroupManager.GroupB.Count - 1
                        && connection.GroupManager.GroupA[i].ConnectionHeight < connection.GroupManager.GroupB[i].ConnectionHeight)
                    {
                        lastHeigh = connection.GroupManager.GroupB[i].ConnectionHeight;
                    }
                    lastWidth = connection.GroupManager.GroupA[i].ConnectionWidth;
                    if (i <= connection.GroupManager.GroupB.Count - 1
                        && connection.GroupManager.GroupA[i].ConnectionWidth < connection.GroupManager.GroupB[i].ConnectionWidth)
                    {
                        lastWidth = connection.GroupManager.GroupB[i].ConnectionWidth;
                    }

                    connection.GroupManager.GroupA[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                    connection.GroupManager.GroupA[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                    if (i <= connection.GroupManager.GroupB.Count - 1)
                    {
                        connection.GroupManager.GroupB[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(lastHeigh);
                        connection.GroupManager.GroupB[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(lastWidth);
                    }
                }
                // Rows that exist only in B have no partner, so each is converted from its own
                // measured size; the loop runs zero times when B is no longer than A.
                for (int i = connection.GroupManager.GroupA.Count; i < connection.GroupManager.GroupB.Count; i++)
                {
                    connection.GroupManager.GroupB[i].ConnectionHeight = ImageSizeUtils.PixelConvertMillimetre(connection.GroupManager.GroupB[i].ConnectionHeight);
                    connection.GroupManager.GroupB[i].ConnectionWidth = ImageSizeUtils.PixelConvertMillimetre(connection.GroupManager.GroupB[i].ConnectionWidth);
                }
            }
        }


        //重载答案设置
        protected override void SetAnswer(GetQuestionAddReq.Questionlist qs)
        {
            // Replaces any previous answers with one entry holding the box's answer text, with
            // score 0 and sequence "0". ConnectionContiner must already have been set by
            // CreateItemContainer.
            qs.answerlist = new List<GetQuestionAddReq.Answerlist>();
            string answer = ConnectionContiner.GetAnswer();
            qs.answerlist.Add(new GetQuestionAddReq.Answerlist() { content = answer, score = 0, sequenceno = "0" });
        }


    }
}
