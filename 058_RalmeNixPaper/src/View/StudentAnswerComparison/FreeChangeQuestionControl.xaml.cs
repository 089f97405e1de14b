/*
 * Shows a leveled paper's questions one page at a time and lets the teacher pick a single question
 * to compare answers on. SetViewModel takes the view model, and SetPagerInfo finds the page and
 * level that hold the previously chosen question before BindData fills DisplayQuestions. Level
 * clicks and pager events go back through SetQuestionDisplay, which takes a page-sized slice of
 * the level's questions and numbers them. Each level keeps its own PageIndex, so returning to a
 * level reopens the page it was left on. The compare button checks that exactly one question is
 * ticked across all levels, broadcasts it through the messenger service and closes the resource
 * window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CustomControls.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.Paper.ViewModel.StudentAnswerComparison;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;
using AddinService.Message;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Paper.View.StudentAnswerComparison
{
    /// <summary>
    /// FreeChangeQuestionControl.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Hot160020005050, UsageEnvironment = ResourceEnvironment.TeacherPresentation, ShowType = ResourceShowType.Window)]
    public partial class FreeChangeQuestionControl : IResourceView
    {

        /// <summary>
        /// Set only by SetViewModel and cleared by Dispose; the handlers that open with a null
        /// check return early while it is null.
        /// </summary>
        public FreeChangeQuestionViewModel PaperDetailVm;

        public FreeChangeQuestionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Makes the clicked level the only selected one, then shows its questions at the page it
        /// last used and updates the text about what the next level requires.
        /// </summary>
        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (null == PaperDetailVm || null == PaperDetailVm.PaperInfo ||
                null == PaperDetailVm.PaperInfo.paperLevelList ||
                PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                return;
            }

            // The Border's DataContext is the PaperLevel it was bound to, so a sender that is not
            // a Border, or one with another DataContext, is ignored.
            var grid = sender as Border;
            if (null == grid)
            {
                return;
            }

            var paperLevel = grid.DataContext as PaperLevel;
            if (null == paperLevel)
            {
                return;
            }

            // Every level is cleared first so that exactly one level stays selected;
            // Pager_OnEventPaging rebinds whichever levels carry this flag.
            foreach (var item in PaperDetailVm.PaperInfo.paperLevelList)
            {
                item.IsSelectLeveled = false;
            }

            paperLevel.IsSelectLeveled = true;

            SetDisplayQuestions(paperLevel);

            SetRightLeveledInfo(paperLevel, PaperDetailVm.PaperInfo.paperLevelList);
        }

        /// <summary>
        /// 设置题目展示
        /// </summary>
        public void SetDisplayQuestions(PaperLevel paperLevel)
        {
            // Reuses the saved page of a level, or starts it at page 1 the first time it is shown.
            if (null == PaperDetailVm || null == PaperDetailVm.PaperInfo ||
                null == PaperDetailVm.PaperInfo.paperLevelList)
            {
                return;
            }

            if (null == PaperDetailVm.PaperInfo.DisplayQuestions)
            {
                // The collection is kept and cleared rather than replaced when it already exists.
                PaperDetailVm.PaperInfo.DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<Question>();
            }
            PaperDetailVm.PaperInfo.DisplayQuestions.Clear();

            // Counts only chapter entries that are non-null and that PublishConvertQuestion turns
            // into a non-null question; this count is what the pager is given, while the shown
            // questions come from each chapter's QuestionList.
            var questionCount = paperLevel.paperChapterList.SelectMany(chapter => chapter.paperQuestionList, (chapter, question) => new { chapter, question })
                .Where(a => a.question != null)
                .Select(a => QuestionModelConverter.PublishConvertQuestion(a.question))
                .Where(question => question != null).Count();

            // A PageIndex of zero or less means the level has never been paged, so it starts at
            // page 1 and records 1, which sends later visits to the else branch.
            if (paperLevel.PageIndex <= 0)
            {
                PagerCtrl.PageIndex = 1;
                PagerCtrl.PageCount = questionCount;
                PagerCtrl.PagingProcess(questionCount);
                SetQuestionDisplay(paperLevel, 1, PagerCtrl.PageSize);
                paperLevel.PageIndex = 1;
            }
            else
            {
                PagerCtrl.PageIndex = paperLevel.PageIndex;
                PagerCtrl.PageCount = questionCount;
                PagerCtrl.PagingProcess(questionCount);
                SetQuestionDisplay(paperLevel, paperLevel.PageIndex, PagerCtrl.PageSize);
            }
        }

        /// <summary>
        /// 命中层级信息
        /// </summary>
        /// <param name="paperLevel"></param>
        /// <param name="paperLevels"></param>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // The level's position decides the wording: if it is the last level, the text reports
            // it as done by name; otherwise it names the following level as the one to advance to.
            int index = paperLevels.IndexOf(paperLevel);
            // Example: with 3 levels and the clicked one at index 2, index + 1 is 3, which is not
            // below 3, so the last-level text is used.
            if ((index + 1) >= paperLevels.Count)
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_Done +
                                        "“" + paperLevel.levelName + "”" + LanguageKeys.GlobalLanguage_Requires +
                    "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }
            else
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_AdvanceTo +
                                        "“" + paperLevels[index + 1].levelName + "”" + LanguageKeys.GlobalLanguage_Requires +
                    "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }

            // The accuracy requirement is appended as a percentage, with "0%" standing in when the
            // level has no accuracy value.
            if (!string.IsNullOrEmpty(paperLevels[index].accuracy))
            {
                txtLayerSetting.Text += paperLevel.accuracy + "%";
            }
            else
            {
                txtLayerSetting.Text += "0%";
            }
        }
        #region IResourceView 相关
        /// <summary>
        /// 设置试卷数据
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // Only a FreeChangeQuestionViewModel is accepted; any other object leaves the control
            // unchanged.
            if (viewModel is FreeChangeQuestionViewModel)
            {
                PaperDetailVm = viewModel as FreeChangeQuestionViewModel;
                // Paging is set up before the DataContext is assigned, so DisplayQuestions already
                // holds the first page when the bindings first read it.
                this.SetPagerInfo();
                this.DataContext = PaperDetailVm;
            }
        }

        /// <summary>
        /// 获取包装之前的界面对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            // The control returns itself, since it is its own UI object.
            return this;
        }

        /// <summary>
        /// 是否可以包装成 winform
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            // The host is told not to wrap this control for WinForms.
            return false;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            //关闭之前，清除掉全局对象
            this.DataContext = null;
            // Dropping both references before GC.Collect releases this control's hold on the view
            // model and its question lists.
            PaperDetailVm = null;
            GC.Collect();
        }

        /// <summary>
        /// Dispose事件
        /// </summary>
        public void DisposeQuestionEvent()
        {

        }
        #endregion
        #region 分页

        /// <summary>
        /// 分页事件
        /// </summary>
        /// <param name="e"></param>
        private void Pager_OnEventPaging(EventPagingArg e)
        {
            // Without any level the pager is reset to an empty state.
            if (null == PaperDetailVm || null == PaperDetailVm.PaperInfo ||
                null == PaperDetailVm.PaperInfo.paperLevelList ||
                PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            // With a single level, that level is rebound to the new page whether or not it is
            // flagged as selected.
            if (PaperDetailVm.PaperInfo.paperLevelList.Count == 1)
            {
                BindData(PaperDetailVm.PaperInfo.paperLevelList[0]);
            }
            else
            {
                // With several levels, the level that is marked as selected is rebound to the
                // new page. When none is marked, the first level, which is shown on open, is used.
                if (!PaperDetailVm.PaperInfo.paperLevelList.Any(item => item.IsSelectLeveled))
                {
                    BindData(PaperDetailVm.PaperInfo.paperLevelList[0]);
                }
                foreach (var item in PaperDetailVm.PaperInfo.paperLevelList)
                {
                    if (item.IsSelectLeveled)
                    {
                        BindData(item);
                    }
                }
            }
        }

        /// <summary>
        /// 获取原来选中题目的所在显示页索引
        /// </summary>
        /// <returns></returns>
        private int GetOldQuestionsPageIndex(ref int levelIndex)
        {
            // Returns the 1-based page holding OldQuestion within its level, and through
            // levelIndex the position of that level; it returns page 1 and leaves levelIndex
            // unchanged when there is nothing to find.
            if (null == PaperDetailVm || null == PaperDetailVm.OldQuestion || null == PaperDetailVm.PaperInfo || CollectionUtils.IsEmpty(PaperDetailVm.PaperInfo.paperLevelList))
            {
                return 1;
            }

            for(var j = 0; j < PaperDetailVm.PaperInfo.paperLevelList.Count; j ++)
            {
                var paperLevel = PaperDetailVm.PaperInfo.paperLevelList[j];
                if (!CollectionUtils.IsEmpty(paperLevel.paperChapterList))
                {
                    // The counter restarts for each level, because the pages of a level are
                    // numbered from its own first question across all its chapters.
                    int index = 0;
                    foreach (var itemPaperChapter in paperLevel.paperChapterList)
                    {
                        if (!CollectionUtils.IsEmpty(itemPaperChapter.paperQuestionList))
                        {
                            foreach (var itemQuestionList in itemPaperChapter.paperQuestionList)
                            {
                                if (itemQuestionList.questionId == PaperDetailVm.OldQuestion.questionid)
                                {
                                    // The level holding the old question is flagged as selected,
                                    // which is what Pager_OnEventPaging later relies on to rebind
                                    // that level.
                                    paperLevel.IsSelectLeveled = true;
                                    levelIndex = j;
                                    // Example: with a PageSize of 10 and the match at zero-based
                                    // position 23 in its level, 23 / 10 + 1 gives page 3.
                                    return (index / PagerCtrl.PageSize) + 1;
                                }
                                index++;
                            }
                        }
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// 分页处理
        /// </summary>
        public void SetPagerInfo()
        {
            // Starts at level 0, so when no old question matches, the first level is bound.
            var index = 0;
            // PageIndex has to be set before BindData, because BindData reads the page to show
            // from the pager.
            PagerCtrl.PageIndex = GetOldQuestionsPageIndex(ref index);

            if (null == PaperDetailVm || null == PaperDetailVm.PaperInfo ||
                null == PaperDetailVm.PaperInfo.paperLevelList ||
                PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            // The true flag makes SetQuestionDisplay tick the old question again if it falls on
            // the page shown.
            BindData(PaperDetailVm.PaperInfo.paperLevelList[index], true);
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="paperLevel"></param>
        public void BindData(PaperLevel paperLevel, bool bCheckOld = false)
        {
            // The same count as in SetDisplayQuestions, taken from paperQuestionList after
            // conversion, feeds the pager.
            var questionCount = paperLevel.paperChapterList.SelectMany(chapter => chapter.paperQuestionList, (chapter, question) => new { chapter, question })
                .Where(a => a.question != null)
                .Select(a => QuestionModelConverter.PublishConvertQuestion(a.question))
                .Where(question => question != null).Count();

            PagerCtrl.PageCount = questionCount;
            PagerCtrl.PagingProcess(questionCount);

            if (null == PaperDetailVm.PaperInfo.DisplayQuestions)
            {
                PaperDetailVm.PaperInfo.DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<Question>();
            }
            // The list is cleared so that it holds only the page that is about to be filled.
            PaperDetailVm.PaperInfo.DisplayQuestions.Clear();

            // Uses whatever page the pager holds at this point, whether set by SetPagerInfo or by
            // a paging event.
            SetQuestionDisplay(paperLevel, PagerCtrl.PageIndex, PagerCtrl.PageSize, bCheckOld);

            // Saving the page on the level lets SetDisplayQuestions restore it when the level is
            // clicked again.
            paperLevel.PageIndex = PagerCtrl.PageIndex;
        }

        /// <summary>
        /// 设置题目展示
        /// </summary>
        public void SetQuestionDisplay(PaperLevel paperLevel, int pagerIndex, int pagerSize, bool bCheckOld = false)
        {
            //页内展示的为第“ 1,26 ”题： 
            int index = 0;
            // The running number spans all chapters of the level and skips null entries, so
            // numbering is continuous across chapters.
            foreach (var itemPaperChapter in paperLevel.paperChapterList)
            {
                foreach (var questionDetail in itemPaperChapter.QuestionList)
                {
                    if (null != questionDetail)
                    {
                        index++;
                        //开始
                        if (index > (pagerIndex - 1) * pagerSize
                            && index <= pagerIndex * pagerSize)
                        {
                            // The sequence shown is the question's position within the whole
                            // level, not its position on the page.
                            questionDetail.questionsequence = index.ToString(CultureInfo.InvariantCulture);
                            //============设置显示
                            if (null != PaperDetailVm.OldQuestion && bCheckOld && PaperDetailVm.OldQuestion.questionid == questionDetail.questionid)
                            {
                                // Only sets the tick, never clears it; ticks on questions from
                                // other pages or levels are left as they are.
                                questionDetail.IsCheckedPush = true;
                            }
                            PaperDetailVm.PaperInfo.DisplayQuestions.Add(questionDetail);
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 比对答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnComparisonAnswer_OnClick(object sender, RoutedEventArgs e)
        {
            // The same prompt is shown both when there is no paper data and when nothing is
            // ticked.
            if (null == PaperDetailVm.PaperInfo || null == PaperDetailVm.PaperInfo.paperLevelList ||
                PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PleaseQuestionComparison, MsgButton.OK);
                return;
            }

            // Ticked questions are collected from every level and chapter, not only from the page
            // on screen.
            var questionDetailList = new List<Question>();
            foreach (var paperLevel in PaperDetailVm.PaperInfo.paperLevelList)
            {
                if (paperLevel.paperChapterList == null) continue;
                foreach (var paperChapter in paperLevel.paperChapterList)
                {
                    foreach (var questionDetail in paperChapter.QuestionList)
                    {
                        if (questionDetail.IsCheckedPush)
                        {
                            questionDetailList.Add(questionDetail);
                        }
                    }
                }
            }
            if (questionDetailList.Count <= 0)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PleaseQuestionComparison, MsgButton.OK);
                return;
            }
            // Exactly one ticked question is required; more than one gets its own prompt.
            if (questionDetailList.Count > 1)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PleaseSelectOnlyQuestion, MsgButton.OK);
                return;
            }

            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            // The chosen question is sent to other parts of the program as a
            // PaperMsg.MSG_FREECHECKEDQUESTION message through DispatcherUtils.BeginInvoke.
            DispatcherUtils.BeginInvoke(() =>
            {
                iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_FREECHECKEDQUESTION, questionDetailList[0]);
            });
            // After the notification is handed off, the resource window is closed if the view
            // model holds one.
            PaperDetailVm._resourceInfo?.Close();
        }

        /// <summary>
        /// 点选题目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the choice single across the paper: every question whose id differs from the
            // clicked one is unticked, and the clicked question keeps whatever state the checkbox
            // gave it.
            var aiCheckBox = sender as AiCheckBox;
            if (null == aiCheckBox)
            {
                return;
            }

            var q = aiCheckBox.DataContext as Question;
            if (null == q)
            {
                return;
            }

            // This walks all levels and chapters, so a tick left on another page or level is
            // cleared as well.
            foreach (var paperLevel in PaperDetailVm.PaperInfo.paperLevelList)
            {
                if (paperLevel.paperChapterList == null) continue;
                foreach (var paperChapter in paperLevel.paperChapterList)
                {
                    foreach (var questionDetail in paperChapter.QuestionList)
                    {
                        if (questionDetail.questionid != q.questionid)
                        {
                            questionDetail.IsCheckedPush = false;
                        }
                    }
                }
            }
        }
    }

    
}
