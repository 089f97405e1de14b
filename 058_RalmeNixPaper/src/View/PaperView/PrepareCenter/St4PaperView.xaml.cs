/*
 * Displays a leveled paper for a teacher. A list of levels (itemLeveled) decides which questions
 * are shown and what the progress panel says. SetViewModel stores a TeacherSt4PaperViewModel and
 * makes it the DataContext. Clicking a level deselects the previous one, rebuilds
 * PaperInfo.DisplayQuestions from that level's chapters, and sets the next-level caption and
 * accuracy percentage. Mouse move and leave handlers recolor level borders for hover, keeping the
 * selected level's color distinct. The level methods return silently until a view model with
 * PaperInfo has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Paper.ViewModel.PaperViewModel;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.Paper.Service;
using RalmeNix.GlobalLanguage;
using System.Windows.Media;
using RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using System.Globalization;

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    /// <summary>
    /// St4PaperView.xaml 的交互逻辑
    /// </summary>
    public partial class St4PaperView : UserControl, IResourceView
    {
        /// <summary>
        /// Set only by SetViewModel; while it is null, SetDisplayQuestions and SetRightLeveledInfo
        /// do nothing.
        /// </summary>
        private TeacherSt4PaperViewModel st4PaperVM;

        public St4PaperView()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Forces a garbage collection whenever the paper detail area is shown or hidden.
        /// </summary>
        private void PaperDetail_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GC.Collect();
        }

        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            ObservableCollection<PaperLevel> paperLevels = itemLeveled.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevels == null)
            {
                return;
            }

            Border border = sender as Border;
            if (border == null)
            {
                return;
            }

            PaperLevel paperLevel = border.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }

            // Only the first level marked selected is cleared. Removing it and inserting it back
            // at the same index makes the collection raise change notifications, so the list
            // regenerates that item with its new flag and the #CAD1E3 background. When the clicked
            // level is the one already selected, it is cleared here and selected again below.
            List<PaperLevel> levels = paperLevels.Where(o => o.IsSelectLeveled).ToList();
            if (levels.Count > 0)
            {
                int levelindex = paperLevels.IndexOf(levels[0]);
                paperLevels.Remove(levels[0]);
                levels[0].IsSelectLeveled = false;
                levels[0].LayerBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CAD1E3"));
                paperLevels.Insert(levelindex, levels[0]);
                
            }

            // Questions and the progress panel are then refreshed from the clicked level.
            paperLevel.IsSelectLeveled = true;
            SetDisplayQuestions(paperLevel);
            SetRightLeveledInfo(paperLevel, paperLevels);
        }
        /// <summary>
        /// Clears DisplayQuestions and refills it with every question of the given level in chapter
        /// order, converting each one with QuestionModelConverter.
        /// </summary>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            if (st4PaperVM == null)
            {
                return;
            }

            PaperList paper = st4PaperVM.PaperInfo;
            if (paper == null)
            {
                return;
            }

            paper.DisplayQuestions.Clear();

            // Only questions that convert successfully are counted, so null entries and failed
            // conversions leave no gaps: with questions A, null, B, the sequences are 1 and 2.
            int i = 0;
            foreach (PaperChapterList paperChapter in leveled.paperChapterList)
            {
                foreach (PaperQuestionList paperQuestion in paperChapter.paperQuestionList)
                {
                    if (paperQuestion == null)
                    {
                        continue;
                    }

                    Question question = QuestionModelConverter.PublishConvertQuestion(paperQuestion);
                    if (question != null)
                    {
                        i++;
                        question.questionsequence = i.ToString(CultureInfo.InvariantCulture);
                        st4PaperVM.PaperInfo.DisplayQuestions.Add(question);
                    }
                }
            }
        }
        /// <summary>
        /// Sets the caption to advance to the next level, or to the done text for the last level,
        /// and copies the level's accuracy into Percent.
        /// </summary>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            
            if (st4PaperVM == null)
            {
                return;
            }

            PaperList paper = st4PaperVM.PaperInfo;
            if (paper == null)
            {
                return;
            }

            int index = paperLevels.IndexOf(paperLevel);
            // With three levels, index 0 or 1 shows the name of the following level, while index 2
            // is last and uses the done text with its own name.
            if (index + 1 >= paperLevels.Count)
            {
                //已完成
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";                
            }
            else
            {
                //进阶至
                paper.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[index + 1].levelName + "”";
            }
            
            // A null or empty accuracy is shown as 0.
            paper.Percent = paperLevel.accuracy;
            if (String.IsNullOrEmpty(paperLevels[index].accuracy))
            {
                paper.Percent = "0";
            }
        }
        /// <summary>
        /// Restores the resting color when the pointer leaves: #5c7ab8 for the selected level and
        /// #93A7CC for the others.
        /// </summary>
        private void BdLeveled_OnMouseLeave(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
            {
                return;
            }

            PaperLevel paperLevel = border.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }

            ObservableCollection<PaperLevel> paperLevels = itemLeveled.ItemsSource as ObservableCollection<PaperLevel>;
            if (paperLevels == null)
            {
                return;
            }

            if (paperLevel.IsSelectLeveled)
            {
                object color = ColorConverter.ConvertFromString("#5c7ab8");
                if (color != null)
                {
                    border.Background = new SolidColorBrush((Color)color);
                }
            }
            else
            {
                object color = ColorConverter.ConvertFromString("#93A7CC");
                if (color != null)
                {
                    border.Background = new SolidColorBrush((Color)color);
                }
            }
        }

        /// <summary>
        /// The hover highlight #CAD1E3 applies only to unselected levels; the selected one keeps
        /// its color.
        /// </summary>
        private void BdLeveled_OnMouseMove(object sender, MouseEventArgs e)
        {
            Border border = sender as Border;
            if (border == null)
            {
                return;
            }

            PaperLevel paperLevel = border.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }

            if (!paperLevel.IsSelectLeveled)
            {
                object color = ColorConverter.ConvertFromString("#CAD1E3");
                if (color != null)
                {
                    border.Background = new SolidColorBrush((Color)color);
                }
            }
        }
        /// <summary>
        /// Any other view model type is ignored, leaving the previous one and the DataContext in
        /// place.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
            if (viewModel is TeacherSt4PaperViewModel)
            {
                st4PaperVM = viewModel as TeacherSt4PaperViewModel;
                this.DataContext = viewModel as TeacherSt4PaperViewModel;
            }
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }
        public void Dispose()
        {
        }
    }
}
