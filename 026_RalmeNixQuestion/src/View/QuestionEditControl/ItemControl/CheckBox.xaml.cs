/*
 * Edits the answer options of a question, bound as an ObservableCollection<ItemModel> through
 * DataContext. Button handlers add, move up, move down and delete options, and each one that
 * changes the list ends with ReCalculateIndex, which keeps Index and sequenceno equal to each
 * option's position. The move and delete handlers find the clicked option by walking from the
 * button up through its StackPanel and Grid to the ContentPresenter that holds the item. They then
 * use sequenceno as the list position. Mouse handlers show an option's button panel only while the
 * pointer is over that option.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using UserControl = System.Windows.Controls.UserControl;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    /// CheckBox.xaml 的交互逻辑
    /// </summary>
    public partial class CheckBox : UserControl
    {
        /// <summary>
        /// Upper bound on the number of options. Button_Click refuses to add once Count reaches it,
        /// and the warning text includes this number; it is public, so a host can change it.
        /// </summary>
        public int MaxItemCount = 15;

        public CheckBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重新计算下标
        /// </summary>
        void ReCalculateIndex()
        {
            // Requires DataContext to be the option collection; every caller checks that before
            // calling. It rewrites each option's Index and sequenceno to its zero-based position,
            // so three options become "0", "1", "2". The move handlers depend on sequenceno
            // matching the position.
            var contentSource = DataContext as ObservableCollection<ItemModel>;
            for (int i = 0; i < contentSource.Count; i++)
            {
                contentSource[i].Index = i.ToString();
                contentSource[i].sequenceno = i.ToString();
            }
        }

        /// <summary>
        /// 增加选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var contentSource = DataContext as ObservableCollection<ItemModel>;

            if (contentSource != null)
            {
                // With the default of 15, the sixteenth add shows the warning instead of adding.
                if (contentSource.Count < MaxItemCount)
                {
                    string guid = string.Empty;
                    // The first option gets a fresh GUID and later options copy the first option's
                    // ThisGroupName, so every option in the list shares one group name.
                    if (contentSource.Count == 0)
                    {
                        guid = Guid.NewGuid().ToString();
                    }
                    else
                    {
                        guid = contentSource[0].ThisGroupName;
                    }
                    // sequenceno starts as Count-1, so with 3 options it is "2". ReCalculateIndex
                    // replaces it with "3" right after the Add.
                    ItemModel item = new ItemModel()
                    {
                        content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true),
                        sequenceno = contentSource.Count > 0 ? (contentSource.Count - 1).ToString() : "0"
                    };
                    // New options take the type of the first existing option, so the whole list
                    // keeps one labelling style.
                    if (contentSource.Count > 0)
                    {
                        item.Type = contentSource[0].Type;
                    }
                    else
                    {
                        //增加选项数量等于0时，从父节点获取题型
                        if (!(this.Parent is Grid))
                        {
                            // With no options yet, the type comes from the parent Grid's
                            // Questionlist. If the parent or its DataContext is not the expected
                            // kind, the add is abandoned without any message.
                            return;
                        }
                        Grid pNode = (Grid)this.Parent;
                        if (!(pNode.DataContext is GetQuestionAddReq.Questionlist))
                        {
                            return;
                        }
                        GetQuestionAddReq.Questionlist qs = (GetQuestionAddReq.Questionlist)pNode.DataContext;
                        if (string.IsNullOrEmpty(qs.rowlable))
                        {
                            item.Type = 0;
                        }
                        else
                        {
                            // rowlable is one-based, so "2" gives type 1. Convert.ToInt32 throws
                            // FormatException on non-numeric text.
                            item.Type = Convert.ToInt32(qs.rowlable) - 1;
                        }
                    }
                    //选项的从下标
                    switch (item.Type)
                    {
                        // Sets the initial label by type: 0 gives "A", 1 gives position plus one
                        // (the third option gets "3"), 2 gives "I", and any other type gives "A".
                        // ReCalculateIndex overwrites it right after the Add.
                        case 0:
                            //ABCD
                            item.Index = "A";
                            break;
                        case 1:
                            //123
                            item.Index = (contentSource.Count + 1).ToString();
                            break;
                        case 2:
                            //罗马
                            item.Index = "I";
                            break;
                        default:
                            item.Index = "A";
                            break;
                    }
                    //组名
                    item.ThisGroupName = guid;

                    contentSource.Add(item);

                    // Runs after Add so the new option's sequenceno becomes its real position.
                    ReCalculateIndex();
                }
                else
                {
                    // The message is the localized text, then MaxItemCount, then a unit word.
                    MsgBoxService.ShowPopupMsg(RalmeNix.Question.Language.LanguageFactory.LanguageKeys.msg_QuestionItemThan15 + MaxItemCount + LanguageKeys.GlobalLanguage_Individual,
                     LanguageKeys.GlobalLanguage_Warning, MessageImage.Warn);
                }
            }
        }

        private void BtnDown_OnClick(object sender, RoutedEventArgs e)
        {
            var contentSource = DataContext as ObservableCollection<ItemModel>;
            if (contentSource == null)
            {
                return;
            }

            // Fewer than two options leaves nothing to swap.
            if (contentSource.Count < 2)
            {
                return;
            }

            if (sender is FrameworkElement)
            {

                // Assumes the template nests the button in a StackPanel inside a Grid whose visual
                // parent is the item's ContentPresenter. The casts throw if that nesting changes.
                var parentObj = VisualTreeHelper.GetParent((Grid)((StackPanel)((FrameworkElement)sender).Parent).Parent);
                if (!(parentObj is ContentPresenter))
                {
                    return;
                }
                var contentPresenter = (ContentPresenter)parentObj;
                var itemObj = contentPresenter.Content;
                if (!(itemObj is ItemModel))
                {
                    return;
                }
                ItemModel itemModelObj = (ItemModel)itemObj;
                // sequenceno is trusted as the list position, which ReCalculateIndex maintains.
                // int.Parse throws on non-numeric text.
                int seq = int.Parse(itemModelObj.sequenceno);
                // The last option cannot move down.
                if (seq >= contentSource.Count - 1)
                {
                    return;
                }
                ItemModel down = contentSource[seq];
                down.sequenceno = (seq + 1).ToString();
                ItemModel up = contentSource[seq + 1];
                up.sequenceno = (seq).ToString();

                // Swaps through remove and insert. For [A,B,C] with seq 1: remove B gives [A,C],
                // insert C gives [A,C,C], removing C drops one copy to give [A,C], and inserting B
                // gives [A,C,B].
                contentSource.Remove(contentSource[seq]);
                contentSource.Insert(seq, up);
                contentSource.Remove(contentSource[seq + 1]);
                contentSource.Insert(seq + 1, down);
            }

            ReCalculateIndex();
        }

        private void BtnUp_OnClick(object sender, RoutedEventArgs e)
        {
            var contentSource = DataContext as ObservableCollection<ItemModel>;
            if (contentSource == null)
            {
                return;
            }

            if (contentSource.Count < 2)
            {
                return;
            }

            var parentObj = VisualTreeHelper.GetParent((Grid)((StackPanel)((FrameworkElement)sender).Parent).Parent);
            if (!(parentObj is ContentPresenter))
            {
                return;
            }
            var contentPresenter = (ContentPresenter)parentObj;
            var itemObj = contentPresenter.Content;
            if (!(itemObj is ItemModel))
            {
                return;
            }
            ItemModel itemModelObj = (ItemModel)itemObj;
            int seq = int.Parse(itemModelObj.sequenceno);


            // The first option cannot move up.
            if (seq <= 0)
            {
                return;
            }
            ItemModel up = contentSource[seq];
            up.sequenceno = (seq - 1).ToString();
            ItemModel down = contentSource[seq - 1];
            down.sequenceno = (seq).ToString();

            // Mirror of the move-down swap. For [A,B,C] with seq 1 the steps give [A,C], [A,A,C],
            // [A,C] and finally [B,A,C].
            contentSource.Remove(contentSource[seq]);
            contentSource.Insert(seq, down);
            contentSource.Remove(contentSource[seq - 1]);
            contentSource.Insert(seq - 1, up);
            ReCalculateIndex();
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer deletes; any other answer leaves the list unchanged.
            if (MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_MakeSureDelete, MsgButton.YesNo, LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Yes)
            {
                var contentSource = DataContext as ObservableCollection<ItemModel>;
                if (contentSource != null)
                {
                    var parentObj = VisualTreeHelper.GetParent((Grid)((StackPanel)((FrameworkElement)sender).Parent).Parent);
                    if (!(parentObj is ContentPresenter))
                    {
                        return;
                    }
                    var contentPresenter = (ContentPresenter)parentObj;
                    ItemModel itemModelObj = contentPresenter.Content as ItemModel;
                    // If the presenter's content is not an ItemModel, the cast gives null and
                    // Remove removes nothing.
                    contentSource.Remove(itemModelObj);
                    // Closes the gap left by the deletion. Removing the middle of three options
                    // leaves positions "0" and "1".
                    ReCalculateIndex();
                }
            }
        }

        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden rather than Collapsed keeps the panel's layout space, so the row does not
            // resize when the pointer leaves.
            var itemOpt = VisualTreeUtils.GetChildObject<StackPanel>((Grid)sender, "optStackPanel");
            if (itemOpt != null)
            {
                itemOpt.Visibility = Visibility.Hidden;
            }
        }

        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every mouse move over the option's Grid, so the button panel reappears
            // whenever the pointer is over that option.
            var itemOpt = VisualTreeUtils.GetChildObject<StackPanel>((Grid)sender, "optStackPanel");
            if (itemOpt != null)
            {
                itemOpt.Visibility = Visibility.Visible;
            }
        }
    }
}
