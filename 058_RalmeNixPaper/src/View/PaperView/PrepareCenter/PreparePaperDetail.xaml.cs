/*
 * WPF user control for a test paper's detail view, registered through two resource contracts for
 * the preparation environments. Clicking a score-level border marks that level as selected, clears
 * the previous selection, rebuilds the paper's displayed question list from that level's chapters,
 * and sets the "advance to" text and accuracy percent. Mouse move and leave handlers recolour the
 * level borders by selection state. SetViewModel must supply the view model before any level is
 * clicked, because the display methods read PaperInfo through it.
 */
#region

using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using static RalmeNix.GlobalLanguage.LanguageFactory;

#endregion

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    [ResourceContract(TypeHot = HotType.TestPaper,
        UsageEnvironment = ResourceEnvironment.AddinPrePare,
        ShowType = ResourceShowType.BackTableChange)]
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit)]
    public partial class PreparePaperDetail : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable
    {
        #region 成员

        /// <summary>
        /// Assigned only by SetViewModel; stays null until then.
        /// </summary>
        public PreparePaperDetailViewModel PaperDetailVm;

        #endregion

        #region 构造函数 Constructor

        public PreparePaperDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 防止UI界面驻留内存
        /// </summary>
        private void PaperDetail_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs a full collection on every visibility change, when the control is shown as well
            // as when it is hidden.
            GC.Collect();
        }

        /// <summary>
        /// 点击成绩分层事件
        /// </summary>
        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handler needs the bound level list to be an ObservableCollection; any other
            // source type makes the click do nothing.
            ObservableCollection<PaperLevel> levelList = itemLeveled.ItemsSource as ObservableCollection<PaperLevel>;
            if (levelList == null) return;

            Border bd = sender as Border;
            if (bd == null) return;
            PaperLevel currentLevel = bd.DataContext as PaperLevel;
            if (currentLevel == null) return;

            //将之前选取的成绩分层状态变更
            var allSelected = (from o in levelList where o.IsSelectLeveled select o).ToList();
            if (allSelected.Count > 0)
            {
                // Only the first selected level is reset. Removing it and reinserting it at the
                // same index raises collection-change notifications, so its template is
                // re-rendered with the cleared flag and the reset background.
                int index = levelList.IndexOf(allSelected[0]);
                levelList.Remove(allSelected[0]);
                allSelected[0].IsSelectLeveled = false;

                var color = ColorConverter.ConvertFromString("#ddeaf6");
                if (color != null) allSelected[0].LayerBackground = new SolidColorBrush((Color)color);

                levelList.Insert(index, allSelected[0]);
            }
            currentLevel.IsSelectLeveled = true;

            //设置显示试题信息
            SetDisplayQuestions(currentLevel);

            //设置成绩分层的文字区域
            SetRightLeveledInfo(currentLevel, levelList);
        }

        /// <summary>
        /// 组合用于显示的试题信息
        /// </summary>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            PaperList paperList = PaperDetailVm.PaperInfo;
            if (paperList == null) return;

            //清除显示的试题信息
            paperList.DisplayQuestions.Clear();

            //重新组合试题信息
            int sequence = 0;
            // Numbering runs through all chapters without restarting. Null questions and failed
            // conversions take no number, so chapters with 2 and 1 questions give 1, 2, 3.
            foreach (PaperChapterList chapterItem in leveled.paperChapterList)
            {
                foreach (PaperQuestionList questionItem in chapterItem.paperQuestionList)
                {
                    if (questionItem == null) continue;

                    var questionData = QuestionModelConverter.PublishConvertQuestion(questionItem);
                    if (questionData == null) continue;
                    sequence++;
                    questionData.questionsequence = sequence.ToString(CultureInfo.InvariantCulture);

                    PaperDetailVm.PaperInfo.DisplayQuestions.Add(questionData);
                }
            }
        }

        /// <summary>
        /// 设置成绩分层的文字区域信息
        /// </summary>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            PaperList paperList = PaperDetailVm.PaperInfo;
            if (paperList == null) return;

            int index = paperLevels.IndexOf(paperLevel);
            // The last level gets Done plus its own quoted name, and any other level gets
            // AdvanceTo plus the next level's name. With levels A, B and C, clicking B (index 1)
            // gives AdvanceTo "C", and clicking C (index 2, where 3 >= 3) gives Done "C".
            if (index + 1 >= paperLevels.Count) paperList.BackHierarchyName = LanguageKeys.GlobalLanguage_Done + "\u201c" + paperLevel.levelName + "\u201d";
            else
                paperList.BackHierarchyName = LanguageKeys.GlobalLanguage_AdvanceTo + "\u201c" +
                                              paperLevels[index + 1].levelName + "\u201d";

            paperList.Percent = paperLevel.accuracy;

            //解决换一份时未清空正确率百分比问题
            if (string.IsNullOrEmpty(paperLevels[index].accuracy)) paperList.Percent = "0";
        }

        /// <summary>
        /// On leave, restores the selected-level or unselected-level colour on the border itself,
        /// rather than on the item's LayerBackground.
        /// </summary>
        private void BdLeveled_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;
            if (bd == null) return;
            PaperLevel pl = bd.DataContext as PaperLevel;
            if (pl == null) return;

            ObservableCollection<PaperLevel> levelList = itemLeveled.ItemsSource as ObservableCollection<PaperLevel>;
            if (levelList == null) return;

            if (pl.IsSelectLeveled)
            {
                var color = ColorConverter.ConvertFromString("#8ebde6");
                if (color != null)
                    bd.Background = new SolidColorBrush((Color)color);
            }
            else
            {
                var color = ColorConverter.ConvertFromString("#cce1f0");
                if (color != null)
                    bd.Background = new SolidColorBrush((Color)color);
            }
        }

        /// <summary>
        /// Shows the hover colour only on unselected levels, so the selected colour set on leave is
        /// not replaced.
        /// </summary>
        private void BdLeveled_OnMouseMove(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;
            if (bd == null) return;
            PaperLevel pl = bd.DataContext as PaperLevel;
            if (pl == null) return;

            if (!pl.IsSelectLeveled)
            {
                var color = ColorConverter.ConvertFromString("#ddeaf6");
                if (color != null)
                    bd.Background = new SolidColorBrush((Color)color);
            }
        }

        #endregion

        #region IResource接口实现

        public void SetViewModel(object viewModel)
        {
            // A view model of any other type is ignored, and the DataContext and the field keep
            // their previous values.
            if (viewModel is PreparePaperDetailViewModel)
            {
                PaperDetailVm = viewModel as PreparePaperDetailViewModel;
                this.DataContext = PaperDetailVm;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 是否可以通过WinFormHostHelper进行启动处理导入主窗体中的内容
        /// </summary>
        public bool IsWinFormHostable()
        {
            // Returning false means this control is not loaded into the main window through the
            // WinForm host path.
            return false;
        }

        #endregion IResource接口实现结束

        #region IDispose接口实现

        //释放自身内存

        public void Dispose()
        {
            // Only forces a garbage collection. The view model and bindings are not released here.
            GC.Collect();
        }

        #endregion IDispose接口实现结束
    }
}
