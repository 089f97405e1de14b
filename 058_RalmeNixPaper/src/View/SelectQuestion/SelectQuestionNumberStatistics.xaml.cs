/*
 * Code-behind for a WPF control that shows a paper's levels in the ItemHierarchy list and lets the
 * user select, rename, delete and reorder them through mouse clicks, a context menu and drag and
 * drop. Each handler reads the ObservableCollection<PaperLevel> from ItemHierarchy.ItemsSource and
 * changes the flags on PaperLevel (IsEdit, IsSelectLeveled, LevelQuestionInfoVisibility) that the
 * item template responds to. While any level has IsEdit set, selecting another level is refused
 * and its context menu is hidden. After a level is removed, UpdatePaperLevelOrder renumbers
 * levelOrder and rewrites the LevelId of that level's questions. The view model taken from
 * DataContext is then asked to refresh through SetSelectLevelInfo and, on delete,
 * SetTopQuestionInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.View.SelectQuestion
{
    /// <summary>
    /// SelectQuestionNumberStatistics.xaml 的交互逻辑
    /// </summary>
    public partial class SelectQuestionNumberStatistics : UserControl
    {
        #region -- 构造函数 --

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectQuestionNumberStatistics()
        {
            // Builds the visual tree from the XAML, which wires up the handlers below;
            // ItemHierarchy and its ItemsSource are only usable after this call.
            InitializeComponent();
        }
        #endregion
        #region -- 右键菜单事件 --

        /// <summary>
        /// 层级设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuSettingHierarchy_OnClick(object sender, RoutedEventArgs e)
        {
            // The view model is read from DataContext on each call, so a control without a
            // matching DataContext silently ignores the command.
            if (GetSelectQuestionNumberStatisticsViewModel() == null)
            {
                return;
            }
            GetSelectQuestionNumberStatisticsViewModel().SettingLayerInfo();
        }

        /// <summary>
        /// 右键菜单操作->修改
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void MenuMoidfy_OnClick(object sender, RoutedEventArgs e)
        {
            // The level comes from the ContextMenu's DataContext, which BdPathDown_OnMouseDown
            // sets when it opens the menu; without it the menu item does nothing.
            PaperLevel paperLevel = GetMenuDataContext(sender);
            if (paperLevel == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // Clearing IsEdit on every level first keeps at most one level in edit mode, which
            // ValidateLeveledEdit relies on to block selection of other levels.
            foreach (PaperLevel level in paperLevelList)
            {
                level.IsEdit = false;
            }
            // Setting the name to empty and back makes the setter run twice with a changed value,
            // so any change notification tied to levelName fires although the final text is
            // unchanged.
            string beforeIndex = paperLevel.levelName;
            paperLevel.levelName = string.Empty;
            paperLevel.levelName = beforeIndex;
            paperLevel.IsEdit = true;

            // 右键菜单选中后，光标定位到修改位置
            MenuItem itemFunMenu = sender as MenuItem;
            if (itemFunMenu != null)
            {
                // The TextBox is found through the menu's PlacementTarget, the StackPanel the menu
                // was opened on; if the menu was not opened on a StackPanel, edit mode is still
                // set but focus is not moved.
                var clickMenu = itemFunMenu.Parent as ContextMenu;
                if (clickMenu == null)
                {
                    return;
                }
                var stkLeveled = clickMenu.PlacementTarget as StackPanel;
                if (stkLeveled == null)
                {
                    return;
                }
                // Walks up from the StackPanel to the Grid named header_read and then down to the
                // TextBox named txtHierarchy, so both names must stay in the item template.
                var gridLayer = VisualTreeUtils.GetParentObject<Grid>(stkLeveled, "header_read");
                if (gridLayer == null)
                {
                    return;
                }
                var tb = VisualTreeUtils.GetChildObject<TextBox>(gridLayer, "txtHierarchy");
                if (tb != null)
                {
                    // Selecting the whole text before focusing lets the user overwrite the old
                    // name by simply typing.
                    tb.Select(0, tb.Text.Length);
                    tb.Focus();
                }
            }
        }

        /// <summary>
        /// 右键菜单操作->删除
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void MenuDelete_OnClick(object sender, RoutedEventArgs e)
        {
            // Deleting a level removes it from the list and renumbers the rest, reselects the
            // first level if needed, and makes sure at least one level remains.
            PaperLevel paperLevel = GetMenuDataContext(sender);
            if (paperLevel == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            //删除含有题目的层级弹出提示操作
            if (ValidationLeveledContainQuestion(paperLevel))
            {
                // The confirmation only appears when some chapter of the level has
                // DisplayQuestions; a level without displayed questions is removed without asking,
                // and Cancel leaves the list untouched.
                if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("msg_LayerDelete"), MsgButton.OkCancel,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal) == MsgResult.Cancel)
                    return;
            }

            paperLevelList.Remove(paperLevel);
            // Renumbering right after Remove closes the gap in levelOrder; for example with orders
            // 1, 2, 3 and level 2 deleted, the old level 3 becomes 2 and its questions get LevelId
            // "2".
            UpdatePaperLevelOrder();
            if (paperLevelList.Count > 0)
            {
                // Only when the deleted level was the selected one is the selection moved to the
                // first remaining level, whose question info is also shown.
                if (paperLevel.IsSelectLeveled)
                {
                    foreach (PaperLevel p in paperLevelList)
                    {
                        p.IsSelectLeveled = false;
                    }
                    paperLevelList[0].IsSelectLeveled = true;
                    paperLevelList[0].LevelQuestionInfoVisibility = Visibility.Visible;
                }                
            }

            //当删除界面层级时因为无层级界面出现异常
            if (this.GetSelectQuestionNumberStatisticsViewModel() != null &&
                this.GetSelectQuestionNumberStatisticsViewModel().PaperLevelList != null &&
                paperLevelList.Count <= 0)
            {
                //班级界面无初始化的层级，其他界面需要初始化一个层级，否则后续的逻辑会出现异常
                PaperLevel level = new PaperLevel()
                {
                    levelName = LanguageFactory.LanguageKeys.GlobalLanguage_Elementary,
                    levelOrder = "1",
                    IsEdit = false,
                    IsSelectLeveled = true,
                    accuracy = "100",
                    responseRate = "100",
                    AccuracyInfo = string.Format(RalmeNix.Paper.Language.LanguageFactory.LanguageKeys.Paper_SubjectiveQuestionsAllFinished, paperLevel.accuracy),
                    LevelQuestionInfoVisibility = Visibility.Visible,
                    IsFirstAdd = true,
                    IsLoadAdd = true,
                    paperChapterList = new List<PaperChapter>(),
                };
                // An empty list is replaced by a single default level with order "1", marked
                // selected and IsFirstAdd; it is added to the view model's PaperLevelList.
                this.GetSelectQuestionNumberStatisticsViewModel().PaperLevelList.Add(level);
            }

            // Both refresh calls run for every delete, so the top summary and the selected level's
            // details reflect the new list.
            this.GetSelectQuestionNumberStatisticsViewModel().SetTopQuestionInfo();
            this.GetSelectQuestionNumberStatisticsViewModel().SetSelectLevelInfo();
            //删除层级，也去掉题库已选中状态
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_UNSELECTEDQUESTION);
        }

        /// <summary>
        /// 右键菜单操作->上移
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void MenuUp_OnClick(object sender, RoutedEventArgs e)
        {
            // Move up swaps the level with its upper neighbour; for example in [A, B, C] moving C
            // gives index 2, insert index 1, and after Remove and Insert the list is [A, C, B].
            PaperLevel sourceLevel = this.GetMenuDataContext(sender);
            if (sourceLevel == null)
                return;
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // A single level, or a level already at index 0, cannot move up, so both cases return
            // without changing the list.
            if (paperLevelList.Count <= 1)
                return;
            var index = paperLevelList.IndexOf(sourceLevel);
            if (index <= 0)
                return;
            var insertIndex = index - 1;
            // Removing before inserting is what makes index - 1 the correct target, because the
            // items below it shift only after the removal.
            paperLevelList.Remove(sourceLevel);
            paperLevelList.Insert(insertIndex, sourceLevel);
        }

        /// <summary>
        /// 右键菜单操作->下移
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">路由事件参数</param>
        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Move down mirrors move up; for example in [A, B, C] moving A gives insert index 1,
            // after Remove the list is [B, C], and Insert yields [B, A, C].
            PaperLevel sourceLevel = this.GetMenuDataContext(sender);
            if (sourceLevel == null)
                return;
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            if (paperLevelList.Count <= 1)
                return;
            var index = paperLevelList.IndexOf(sourceLevel);
            // The last level has index + 1 equal to Count and is left where it is.
            if (index + 1 >= paperLevelList.Count)
                return;
            var insertIndex = index + 1;
            paperLevelList.Remove(sourceLevel);
            paperLevelList.Insert(insertIndex, sourceLevel);
        }

        /// <summary>
        /// 获得菜单的上下文
        /// </summary>
        /// <param name="sender">菜单</param>
        /// <returns>Hierarchy，层级</returns>
        public PaperLevel GetMenuDataContext(object sender)
        {
            // Returns the PaperLevel that the clicked menu item's ContextMenu is bound to, or null
            // when the sender is not a MenuItem inside a ContextMenu or the DataContext is not a
            // PaperLevel.
            var funcMenu = sender as MenuItem;
            if (funcMenu == null)
            {
                return null;
            }
            var clickMenu = funcMenu.Parent as ContextMenu;
            if (clickMenu == null)
            {
                return null;
            }
            PaperLevel paperLevel = clickMenu.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return null;
            }
            return paperLevel;
        }

        #endregion
        #region -- 事件方法  --

        /// <summary>
        /// 确认重命名，文本值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Confirms a rename: the Grid named gdLayer around the button holds both the
            // txtHierarchy box and, as DataContext, the level being renamed.
            var gridItem = VisualTreeUtils.GetParentObject<Grid>(sender as AiButton, "gdLayer");
            if (gridItem == null)
            {
                return;
            }
            var txtHierarchy = VisualTreeUtils.GetChildObject<AiTextBox>(gridItem, "txtHierarchy");
            if (txtHierarchy == null)
            {
                return;
            }
            // A name that is empty or only whitespace is refused with a message, and the level
            // stays in edit mode.
            if (string.IsNullOrEmpty(txtHierarchy.Text) || txtHierarchy.Text.TrimStart().TrimEnd() == "")
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_LayerNameEmpty"), MsgButton.Cancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return;
            }
            var currLevel = gridItem.DataContext as PaperLevel;
            if (currLevel == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // The duplicate check only runs when there are at least two levels, because a single
            // level has nothing to clash with.
            if (paperLevelList.Count > 1)
            {
                foreach (var level in paperLevelList)
                {
                    // Names are compared with the trimmed input, and the level being edited is
                    // excluded by its levelOrder, so keeping the same name is allowed; for example
                    // " A " clashes with another level named "A".
                    if (level.levelName.Equals(txtHierarchy.Text.TrimStart().TrimEnd()) && level.levelOrder != currLevel.levelOrder)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_LayerNameSame"), MsgButton.Cancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                        return;
                    }
                } 
            }

            // The text is stored as typed, and leaving edit mode also clears IsFirstAdd, so a
            // later cancel no longer removes this level.
            currLevel.levelName = txtHierarchy.Text;
            currLevel.IsEdit = false;
            currLevel.IsFirstAdd = false;
        }

        /// <summary>
        /// 取消重命名，关闭TextBox框。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancels a rename; a level still marked IsFirstAdd is treated as never confirmed and
            // is removed instead of kept.
            var gridItem = VisualTreeUtils.GetParentObject<Grid>(sender as Button, "gdLayer");
            if (gridItem == null)
            {
                return;
            }
            PaperLevel paperLevel = gridItem.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // Edit mode is cleared before anything else, so even a level that is about to be
            // removed no longer blocks selection through ValidateLeveledEdit.
            paperLevel.IsEdit = false;
            if (paperLevel.IsFirstAdd)
            {
                paperLevelList.Remove(paperLevel);
                if (paperLevelList.Count > 0)
                {
                    foreach (PaperLevel p in paperLevelList)
                    {
                        p.IsSelectLeveled = false;
                    }
                    // After removing the unconfirmed level, the selection always moves to the
                    // first remaining level, whether or not the removed level was selected.
                    paperLevelList[0].IsSelectLeveled = true;
                    paperLevelList[0].LevelQuestionInfoVisibility = Visibility.Visible;
                }
                //保存层级后，如果没有层级，该层级设置为选中状态页面能正常显示层级信息
                if (paperLevelList.Count <= 0)
                {
                    //班级界面无初始化的层级，其他界面需要初始化一个层级，否则后续的逻辑会出现异常
                    PaperLevel level = new PaperLevel()
                    {
                        levelName = LanguageFactory.LanguageKeys.GlobalLanguage_Elementary,
                        levelOrder = "1",
                        IsEdit = false,
                        IsSelectLeveled = true,
                        accuracy = "100",
                        responseRate = "100",
                        AccuracyInfo = string.Format(RalmeNix.Paper.Language.LanguageFactory.LanguageKeys.Paper_SubjectiveQuestionsAllFinished, paperLevel.accuracy),
                        LevelQuestionInfoVisibility = Visibility.Visible,
                        IsFirstAdd = true,
                        IsLoadAdd = true,
                        paperChapterList = new List<PaperChapter>(),
                    };
                    // When the list becomes empty, the default level takes over the cancelled
                    // level's chapters so its questions are not lost.
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (PaperChapter chapter in paperLevel.paperChapterList)
                        {
                            // Each chapter is copied into a new PaperChapter with new lists; the
                            // lists hold the same Question and PaperQuestion objects as the
                            // original, not copies of them.
                            PaperChapter tempchapter = new PaperChapter
                            {
                                EditFlag = chapter.EditFlag,
                                partName = chapter.partName,
                                IsLoaded = chapter.IsLoaded,
                                partNo = chapter.partNo,
                                partScore = chapter.partScore,
                                paperQuestionList = new List<PaperQuestion>(),
                                DisplayQuestions =
                                    new ObservableCollection<Question>()
                            };
                            if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Any())
                            {
                                foreach (var item in chapter.DisplayQuestions)
                                {
                                    tempchapter.DisplayQuestions.Add(item);
                                }
                            }
                            if (chapter.paperQuestionList != null && chapter.paperQuestionList.Any())
                            {
                                foreach (var item in chapter.paperQuestionList)
                                {
                                    tempchapter.paperQuestionList.Add(item);
                                }
                            }
                            level.paperChapterList.Add(tempchapter);
                        }
                    }
                    // The new level is renumbered right after it is added, so its levelOrder and
                    // its questions' LevelId match its position.
                    paperLevelList.Add(level);
                    UpdatePaperLevelOrder();
                }
            }
            // Runs on every cancel, whether or not a level was removed, so the details panel
            // follows the current selection.
            this.GetSelectQuestionNumberStatisticsViewModel().SetSelectLevelInfo();
        }

        /// <summary>
        /// 层级排序
        /// </summary>
        public void UpdatePaperLevelOrder()
        {
            // Renumbers levels 1..n in list order and moves each level's questions to the new
            // number; callers use it after a level has been removed.
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // The first pass only rewrites question LevelIds, looking levels up by their old
            // levelOrder.
            int i = 1;
            foreach (PaperLevel level in paperLevelList)
            {
                // All old orders are read before any is overwritten, because
                // UpdatePaperQuestionLevel uses them to find the matching level. Writing the new
                // orders in a second pass keeps a renumbered level from matching a later old order.
                UpdatePaperQuestionLevel(level.levelOrder, i);
                i++;
            }
            // The second pass writes the new levelOrder values as strings, for example "1", "2",
            // "3" for three levels.
            i = 1;
            foreach (PaperLevel level in paperLevelList)
            {
                level.levelOrder = i.ToString();
                i++;
            }
        }

        /// <summary>
        /// 更新试卷里面的题目层级
        /// </summary>
        /// <param name="oldLevel"></param>
        /// <param name="newLevel"></param>
        public void UpdatePaperQuestionLevel(string oldLevel, int newLevel)
        {
            // Questions are looked up in the view model's PaperLevelList; without a view model or
            // list, nothing is rewritten.
            if (this.GetSelectQuestionNumberStatisticsViewModel() == null)
            {
                return;
            }

            if (this.GetSelectQuestionNumberStatisticsViewModel().PaperLevelList == null)
            {
                return;
            }
            // Every level whose levelOrder equals oldLevel is included, so if two levels share an
            // order, the questions of both get the new LevelId.
            var currentLevelList =
                this.GetSelectQuestionNumberStatisticsViewModel().PaperLevelList.Where(o => o.levelOrder == oldLevel);
            foreach (var level in currentLevelList)
            {
                if (level.paperChapterList == null || level.paperChapterList.Count <= 0)
                {
                    continue;
                }
                foreach (var chapter in level.paperChapterList)
                {
                    if (chapter.DisplayQuestions == null || chapter.DisplayQuestions.Count <= 0)
                    {
                        continue;
                    }
                    foreach (var question in chapter.DisplayQuestions)
                    {
                        // Only questions in DisplayQuestions get the new LevelId; chapters with no
                        // displayed questions are skipped.
                        question.LevelId = newLevel.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// 拖拽实现移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdLayer_OnDrop(object sender, DragEventArgs e)
        {
            // The drop target is found by hit-testing at the drop point within ItemHierarchy and
            // walking up to the nearest Grid, whose DataContext is the target level.
            var result = VisualTreeHelper.HitTest(ItemHierarchy, e.GetPosition(ItemHierarchy));
            if (result == null)
            {
                return;
            }
            var dropgd = VisualTreeUtils.GetParentObject<Grid>(result.VisualHit, null);
            if (dropgd == null)
            {
                return;
            }
            var dropHierarchy = dropgd.DataContext as PaperLevel;
            if (dropHierarchy == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            // The level being moved is the selected one, not the drag data;
            // GdLayer_OnMouseLeftButtonDown selects a level before it starts the drag.
            List<PaperLevel> leveledList = paperLevelList.Where(o => o.IsSelectLeveled).ToList();
            if (!leveledList.Any())
            {
                return;
            }
            var leveled = leveledList[0];

            int index = paperLevelList.IndexOf(dropHierarchy);
            if (index == -1)
            {
                return;
            }
            //拖动时操作层级与当前层级是否一样
            if (dropHierarchy.levelOrder == leveled.levelOrder)
            {
                // Dropping a level onto itself is detected by equal levelOrder and changes
                // nothing.
                return;
            }
            // The selected level takes the target's old index; for example in [A, B, C] with A
            // dragged onto C, index 2 gives [B, C] then [B, C, A], and with C dragged onto A it
            // gives [C, A, B].
            paperLevelList.Remove(leveled);
            paperLevelList.Insert(index, leveled);
        }

        /// <summary>
        /// 鼠标左键单击事件实现选中此层级， 拖拽事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdLayer_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //判断是否为编辑只读双击状态
            if (e.ClickCount >= 2)
            {
                // Double clicks are left to GdLayer_OnMouseDown, which toggles the question info
                // instead of selecting and dragging.
                return;
            }
            // While any level is being renamed, the click shows an error popup and hides the
            // sender's context menu instead of selecting.
            if (!ValidateLeveledEdit())
            {
                //正在编辑状态时无法选中其他层级
                MsgBoxService.ShowPopupMsg(RalmeNix.Paper.Language.LanguageFactory.LanguageKeys.msg_LeveledEdit, LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, MessageImage.Error, false);
                var stkLeveled = sender as StackPanel;
                if (stkLeveled == null)
                {
                    return;
                }
                //屏蔽右键菜单操作
                stkLeveled.ContextMenu.Visibility = Visibility.Collapsed;
                return;
            }
            // Only a Grid sender with a PaperLevel DataContext can be selected and dragged.
            Grid grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            PaperLevel level = grid.DataContext as PaperLevel;
            if (level == null)
            {
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }

            if (!level.IsSelectLeveled)
            {
                List<PaperLevel> leveledList = paperLevelList.Where(o => o.IsSelectLeveled).ToList();
                if (leveledList.Count > 0)
                {
                    // The previously selected level is removed and reinserted at the same index,
                    // so the collection raises Remove and Add notifications and the list rebuilds
                    // that item while its position stays the same.
                    int index = paperLevelList.IndexOf(leveledList[0]);
                    paperLevelList.Remove(leveledList[0]);
                    leveledList[0].IsSelectLeveled = false;
                    leveledList[0].LevelQuestionInfoVisibility = Visibility.Collapsed; //点击标题栏之外，题目问题信息隐藏起来
                    paperLevelList.Insert(index, leveledList[0]);
                }
            }
            // Selecting also shows this level's question info, and the view model then loads the
            // details for the new selection.
            level.IsSelectLeveled = true;
            level.LevelQuestionInfoVisibility = Visibility.Visible;
            GetSelectQuestionNumberStatisticsViewModel().SetSelectLevelInfo();

            // The drag starts only while the left button is still down, so a quick click selects
            // without starting a drag.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            var dependencyObject = sender as DependencyObject;
            var parentItem = VisualTreeUtils.GetParentObject<Grid>(dependencyObject, null);
            var obj = new DataObject(typeof(Grid), parentItem);//捕捉控件
            // DoDragDrop does not return until the drag ends; the DataObject carries the parent
            // Grid, but GdLayer_OnDrop locates the moved level through IsSelectLeveled instead.
            DragDrop.DoDragDrop(dependencyObject, obj, DragDropEffects.Move);
        }

        /// <summary>
        /// 鼠标右键单击事件实现选中此层级,单击弹出右键菜单中修改、删除
        /// 双击问题详情Visibility属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GdLayer_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same edit guard as the left-button handler, but here the context menu is found as
            // the child StackPanel named stkLeveled inside the sender Grid.
            if (!ValidateLeveledEdit())
            {
                //正在编辑状态时无法选中其他层级
                MsgBoxService.ShowPopupMsg(RalmeNix.Paper.Language.LanguageFactory.LanguageKeys.msg_LeveledEdit, LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, MessageImage.Error, false);
                var levelGd = sender as Grid;
                if (levelGd == null)
                {
                    return;
                }
                var stkLeveled = VisualTreeUtils.GetChildObject<StackPanel>(levelGd, "stkLeveled");
                if (stkLeveled == null)
                {
                    return;
                }
                //屏蔽右键菜单操作
                stkLeveled.ContextMenu.Visibility = Visibility.Collapsed;
                return;
            }
            ObservableCollection<PaperLevel> paperLevelList = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevelList == null)
            {
                return;
            }
            var data = sender as Grid;
            if (data == null)
            {
                return;
            }
            PaperLevel level = data.DataContext as PaperLevel;
            if (level == null)
            {
                return;
            }
            // A left double click collapses the question info of every other level (compared by
            // levelOrder) and shows this level's info if it was hidden, without changing
            // IsSelectLeveled.
            if (e.ClickCount >= 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                foreach (var item in paperLevelList)
                {
                    if (item.levelOrder != level.levelOrder)
                    {
                        //点击标题栏之外，题目问题信息隐藏起来
                        item.LevelQuestionInfoVisibility = Visibility.Collapsed;
                    }
                }

                if (level.LevelQuestionInfoVisibility == Visibility.Collapsed)
                {
                    // The view model refresh runs before the info is made visible, and only when
                    // it was collapsed, so a second double click leaves an open panel unchanged.
                    this.GetSelectQuestionNumberStatisticsViewModel().SetSelectLevelInfo();
                    level.LevelQuestionInfoVisibility = Visibility.Visible;
                }
                return;
            }

            // Unlike the left-button handler, this path changes only IsSelectLeveled and does not
            // call SetSelectLevelInfo or touch LevelQuestionInfoVisibility.
            if (!level.IsSelectLeveled)
            {
                List<PaperLevel> leveledList = paperLevelList.Where(o => o.IsSelectLeveled).ToList();
                if (leveledList.Count > 0)
                {
                    int index = paperLevelList.IndexOf(leveledList[0]);
                    paperLevelList.Remove(leveledList[0]);
                    leveledList[0].IsSelectLeveled = false;
                    paperLevelList.Insert(index, leveledList[0]);
                }
            }
            level.IsSelectLeveled = true;

            // Only a right click goes on to show the context menu.
            if (e.RightButton != MouseButtonState.Pressed)
            {
                return;
            }
            var parent = VisualTreeUtils.GetChildObject<StackPanel>(data, "stkLeveled");
            if (parent == null)
            {
                return;
            }
            // Shows the menu again in case an earlier click during editing collapsed it.
            parent.ContextMenu.Visibility = Visibility.Visible;
            // Marking the event handled keeps parent elements from reacting to the same right
            // click.
            e.Handled = true; 
        }

        /// <summary>
        /// 层级ItemControl容器中GridCell中的TextBox文本是否处于编辑状态
        /// </summary>
        /// <returns></returns>
        public bool ValidateLeveledEdit()
        {
            // Returns false as soon as one level has IsEdit set; with no bound list, or a list
            // where no level is being edited, it returns true.
            var questionLevels = ItemHierarchy.ItemsSource as ObservableCollection<PaperLevel>;
            if (questionLevels == null)
            {
                return true;
            }
            foreach (var t in questionLevels)
            {
                if (t.IsEdit)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 编号排序
        /// </summary>
        /// <param name="questions"></param>
        public void ComputeQuestionSequence(ObservableCollection<Question> questions)
        {
            // Numbers the questions by position, starting at 1; for example three questions get
            // "1", "2" and "3", and an empty collection is left as it is.
            for (int i = 0; i < questions.Count; i++)
            {
                questions[i].questionsequence = (i + 1).ToString();
            }
        }

        /// <summary>
        /// 删除含有题目的层级
        /// </summary>
        /// <param name="paperLevel">被删除选中层级</param>
        /// <returns></returns>
        public bool ValidationLeveledContainQuestion(PaperLevel paperLevel)
        {
            // Returns true when at least one chapter of the level has a non-empty DisplayQuestions
            // collection; a null level or a level with no chapters gives false.
            if (paperLevel == null)
            {
                return false;
            }
            if (paperLevel.paperChapterList == null || paperLevel.paperChapterList.Count <= 0)
            {
                return false;
            }
            bool res = false;
            foreach (var chapter in paperLevel.paperChapterList)
            {
                if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                {
                    res = true;
                }
            }
            return res;
        }
        #endregion
        #region -- 其他方法 --

        /// <summary>
        /// 从绑定中获取SelectQuestionViewModel的数据模型
        /// </summary>
        /// <returns>SelectQuestionViewModel</returns>
        public SelectQuestionNumberStatisticsViewModel GetSelectQuestionNumberStatisticsViewModel()
        {
            // Returns null when DataContext is not this view model type, which callers check
            // before use.
            if (this.DataContext is SelectQuestionNumberStatisticsViewModel)
            {
                return this.DataContext as SelectQuestionNumberStatisticsViewModel;
            }
            return null;
        }
        /// <summary>
        /// 题目问题信息弹出右键菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdPathDown_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the level's context menu from the arrow border by walking up to the gdLayer
            // Grid and down to its stkLeveled StackPanel.
            var border = sender as Border;
            if (border == null)
            {
                return;
            }
            var gridLayer = VisualTreeUtils.GetParentObject<Grid>(border, "gdLayer");
            if (gridLayer == null)
            {
                return;
            }
            var stkLeveled = VisualTreeUtils.GetChildObject<StackPanel>(gridLayer, "stkLeveled");
            if (stkLeveled == null)
            {
                return;
            }
            stkLeveled.ContextMenu.Visibility = Visibility.Visible;
            // Setting the menu's DataContext to the level is what lets GetMenuDataContext find the
            // level when a menu item is clicked.
            stkLeveled.ContextMenu.DataContext = gridLayer.DataContext;
            // Opening the menu in code shows it at the click without needing a right click on the
            // StackPanel.
            stkLeveled.ContextMenu.IsOpen = true;
            // Handling the event keeps it from bubbling to the level Grid, where it would also be
            // treated as a click that selects the level.
            e.Handled = true;
        }
        #endregion
    }
}
