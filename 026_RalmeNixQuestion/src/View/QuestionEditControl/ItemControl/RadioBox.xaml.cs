/*
 * Code-behind for an editable list of radio-style options whose DataContext is an
 * ObservableCollection of ItemModel. Button_Click appends a new option that shares the list's
 * group name and numbering type, up to MaxItemCount. The up, down and delete handlers find their
 * row's ItemModel by walking up from the clicked element: its parent StackPanel, then that panel's
 * parent Grid, then the Grid's visual parent ContentPresenter, whose Content is the item. Every
 * change to the list ends with ReCalculateIndex, which keeps each item's sequenceno equal to its
 * position; the move handlers depend on this when they parse it back.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MelroRex.LaunchUtils;
using Convert = System.Convert;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    ///     RadioBox.xaml 的交互逻辑
    /// </summary>
    public partial class RadioBox
    {
        /// <summary>
        /// Upper limit on the number of options. It is a public field, so it can be changed per
        /// instance, and the warning shown at the limit includes its value.
        /// </summary>
        public int MaxItemCount = 15;

        public RadioBox()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not this collection type, the click does nothing.
            ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel> list =
                DataContext as ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
            if (list != null)
            {
                if (list.Count < MaxItemCount)
                {
                    // Every option in one list must share a group name. The first option gets a
                    // fresh GUID, and each later option copies the name from list[0].
                    string groupName = string.Empty;
                    if (list.Count == 0)
                    {
                        groupName = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        groupName = list[0].ThisGroupName;
                    }

                    var itemModel = new CommonUIControl.QuestionControl.Core.ItemModel
                    {
                        content = CommonUIControl.QuestionControl.XamlHtmlConvert.HtmlToXamlConverter.ConvertHtmlToXaml(
                            BusinessCommon.HtmlService.QuestionFlag.INPUT, true, false, false, false)
                    };
                    // This value is provisional, because ReCalculateIndex rewrites it. For
                    // example, with 3 existing items it is set to "2" here and becomes "3" once
                    // the new item is added and renumbered.
                    itemModel.sequenceno = list.Count <= 0 ? "0" : (list.Count - 1).ToString();

                    // The numbering type is copied from the first item, so all options in the list
                    // keep the same type.
                    if (list.Count > 0)
                    {
                        itemModel.Type = list[0].Type;
                    }
                    else
                    {
                        // With an empty list, the type comes from the question in the parent
                        // Grid's DataContext. If the parent is not a Grid, or that DataContext is
                        // not a Questionlist, no item is added.
                        var grid = this.Parent as Grid;
                        if (grid == null)
                        {
                            return;
                        }
                        var q = grid.DataContext as JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
                        if (q == null)
                        {
                            return;
                        }
                        if (string.IsNullOrEmpty(q.rowlable))
                        {
                            itemModel.Type = 0;
                        }
                        else
                        {
                            // rowlable is taken as one-based, so "2" gives Type 1. A non-numeric
                            // rowlable makes Convert.ToInt32 throw a FormatException.
                            itemModel.Type = Convert.ToInt32(q.rowlable) - 1;
                        }
                    }
                    // These labels are provisional, because ReCalculateIndex replaces every Index
                    // with its zero-based position, which the Index setter turns into the label of its type.
                    switch (itemModel.Type)
                    {
                        case 0:
                            itemModel.Index = "A";
                            break;

                        case 1:
                            // For type 1, the label is the new item's one-based position. For
                            // example, with 3 existing items it is "4".
                            itemModel.Index = (list.Count + 1).ToString();
                            break;

                        case 2:
                            itemModel.Index = "I";
                            break;

                        default:
                            itemModel.Index = "A";
                            break;
                    }

                    itemModel.ThisGroupName = groupName;
                    list.Add(itemModel);
                    ReCalculateIndex();
                }
                else
                {
                    // Reached only when the list already holds MaxItemCount items. The message is
                    // built from language keys with the limit in the middle, for example 15.
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(
                        RalmeNix.Question.Language.LanguageFactory.LanguageKeys.msg_QuestionItemThan15 + MaxItemCount +
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Individual,
                        GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning,
                        UIResources.Enums.MessageImage.Warn, false);
                }
            }
        }

        /// <summary>
        /// Renumbers position i with Index and sequenceno both set to i.ToString(). For example,
        /// after the middle of three items is deleted, the remaining two become "0" and "1". The
        /// move handlers rely on this to treat sequenceno as the item's list index.
        /// </summary>
        private void ReCalculateIndex()
        {
            var list = DataContext as ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
            for (int i2 = 0; i2 < list.Count; i2++)
            {
                list[i2].Index = i2.ToString();
                list[i2].sequenceno = i2.ToString();
            }
        }

        private void BtnDown_OnClick(object sender, MouseButtonEventArgs e)
        {
            var list = DataContext as ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
            if (list == null)
            {
                return;
            }
            if (list.Count < 2)
            {
                return;
            }
            // Walks up from the clicked element to the row's ContentPresenter, as described above.
            // If the layout differs from StackPanel inside Grid, the casts yield null.
            var parent1 = VisualTreeHelper.GetParent(((sender as FrameworkElement).Parent as StackPanel).Parent as Grid);
            var sp = parent1 as ContentPresenter;
            if (sp == null)
            {
                return;
            }
            var item = sp.Content as CommonUIControl.QuestionControl.Core.ItemModel;
            if (item == null)
            {
                return;
            }
            // sequenceno is used as the row's index in the list. The last row cannot move down.
            int index = int.Parse(item.sequenceno);
            if (index >= list.Count - 1)
            {
                return;
            }
            // The two remove/insert pairs swap positions index and index+1. For example, with
            // index 1 in a three-item list, items 1 and 2 trade places. The sequenceno values set
            // here are then overwritten by ReCalculateIndex.
            CommonUIControl.QuestionControl.Core.ItemModel itemDown = list[index];
            itemDown.sequenceno = (index + 1).ToString();
            CommonUIControl.QuestionControl.Core.ItemModel itemUp = list[index + 1];
            itemUp.sequenceno = index.ToString();

            list.Remove(list[index]);
            list.Insert(index, itemUp);

            list.Remove(list[index + 1]);
            list.Insert(index + 1, itemDown);
            ReCalculateIndex();
        }

        private void BtnUp_OnClick(object sender, MouseButtonEventArgs e)
        {
            var list = DataContext as ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
            if (list == null)
            {
                return;
            }

            if (list.Count < 2)
            {
                return;
            }

            var sp = sender as FrameworkElement;
            if (sp != null)
            {
                var presenter =
                    VisualTreeHelper.GetParent((sp.Parent as StackPanel).Parent as Grid)
                        as ContentPresenter;
                if (presenter == null)
                {
                    return;
                }
                var item = presenter.Content as CommonUIControl.QuestionControl.Core.ItemModel;
                if (item == null)
                {
                    return;
                }
                // Same lookup as the down handler. The top row, with index 0, cannot move up.
                int index = int.Parse(item.sequenceno);
                if (index <= 0)
                {
                    return;
                }
                // The remove/insert pairs swap positions index-1 and index. For example, index 2
                // trades places with index 1.
                CommonUIControl.QuestionControl.Core.ItemModel itemUp = list[index];
                itemUp.sequenceno = (index - 1).ToString();
                CommonUIControl.QuestionControl.Core.ItemModel itemDown = list[index - 1];
                itemDown.sequenceno = index.ToString();

                list.Remove(list[index]);
                list.Insert(index, itemDown);

                list.Remove(list[index - 1]);
                list.Insert(index - 1, itemUp);
            }
            ReCalculateIndex();
        }

        private void BtnDelete_OnClick(object sender, MouseButtonEventArgs e)
        {
            // The option is removed only if the user confirms with OK in the modal prompt.
            if (BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MakeSureDelete, UIResources.Enums.MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.Modal)
                == UIResources.Enums.MsgResult.OK)
            {
                var list = DataContext as ObservableCollection<CommonUIControl.QuestionControl.Core.ItemModel>;
                if (list != null)
                {
                    var obj =
                        VisualTreeHelper.GetParent(((sender as FrameworkElement).Parent as StackPanel).Parent as Grid)
                            as ContentPresenter;
                    if (obj != null)
                    {
                        CommonUIControl.QuestionControl.Core.ItemModel item =
                            obj.Content as CommonUIControl.QuestionControl.Core.ItemModel;
                        // Removes the row's own ItemModel, then renumbers the items that remain.
                        list.Remove(item);
                        ReCalculateIndex();
                    }
                }
            }
        }

        /// <summary>
        /// Hides the row's edit buttons when the pointer leaves. Hidden keeps their layout space,
        /// so the row does not shift.
        /// </summary>
        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = (Grid)sender;

            var stackPanel = VisualTreeUtils.GetChildObject<StackPanel>(grid, "optStackPanel");
            if (stackPanel != null)
            {
                stackPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Runs on every mouse move over the row, so the buttons reappear as soon as the pointer is
        /// back over it.
        /// </summary>
        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = (Grid)sender;

            var stackPanel = VisualTreeUtils.GetChildObject<StackPanel>(grid, "optStackPanel");
            if (stackPanel != null)
            {
                stackPanel.Visibility = Visibility.Visible;
            }
        }
    }
}
