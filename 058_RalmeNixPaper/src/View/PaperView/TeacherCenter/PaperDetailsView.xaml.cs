/*
 * Shows a paper's questions one page at a time inside a teacher-side resource view. SetViewModel
 * stores the PaperDetailViewModel and binds the first level. Every other path fills
 * PaperInfo.DisplayQuestions the same way: it flattens a level's chapters into their questions,
 * drops any that are null or fail conversion, sets the pager from that count and copies only the
 * current page. Clicking a level border makes it the only selected level and restores the page it
 * last showed. The pager's paging event rebinds the selected level. Each level remembers its page
 * in PageIndex.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter;
using RalmeNix.UIResources.Controls;
using System.Collections.ObjectModel;
using RalmeNix.CustomControls.Paper;
using MelroRex.LaunchUtils;
using System.Globalization;

namespace RalmeNix.Paper.View.PaperView.TeacherCenter
{
    /// <summary>
    /// PaperDetailsView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Ainori, UsageEnvironment = ResourceEnvironment.TeacherPc, ShowType = ResourceShowType.Other)]
    [ResourceContract(TypeHot = HotType.Ainori, UsageEnvironment = ResourceEnvironment.TeacherPc, ShowType = ResourceShowType.Review)]
    public partial class PaperDetailsView : IResourceView
    {
        /// <summary>
        /// Set by SetViewModel and cleared by Dispose; every data method first checks it and its
        /// PaperInfo for null and returns early.
        /// </summary>
        public PaperDetailViewModel PaperDetailVm;

        public PaperDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 分层设置鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (PaperDetailVm == null || PaperDetailVm.PaperInfo == null || PaperDetailVm.PaperInfo.paperLevelList == null || PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                return;
            }

            Border sender1 = sender as Border;
            if (sender1 == null)
            {
                return;
            }

            PaperLevel levelModel = sender1.DataContext as PaperLevel;
            if (levelModel == null)
            {
                return;
            }

            // Clear every flag first so only the clicked level stays selected, because
            // Pager_OnEventPaging rebinds each level whose IsSelectLeveled is true.
            foreach (PaperLevel pLevel in PaperDetailVm.PaperInfo.paperLevelList)
            {
                pLevel.IsSelectLeveled = false;
            }

            levelModel.IsSelectLeveled = true;
            //重新为界面赋值
            SetDisplayQuestions(levelModel);
            //右侧界面重新赋值
            SetRightLeveledInfo(levelModel, PaperDetailVm.PaperInfo.paperLevelList);
        }

        /// <summary>
        /// 为界面赋值
        /// </summary>
        /// <param name="paperLevel"></param>
        public void SetDisplayQuestions(PaperLevel paperLevel)
        {
            if (PaperDetailVm == null || PaperDetailVm.PaperInfo == null || PaperDetailVm.PaperInfo.paperLevelList == null)
            {
                return;
            }

            if (paperLevel != null)
            {
                if (PaperDetailVm.PaperInfo.DisplayQuestions == null)
                {
                    PaperDetailVm.PaperInfo.DisplayQuestions = new ObservableCollection<Question>();
                }

                PaperDetailVm.PaperInfo.DisplayQuestions.Clear();
                // Counted with the same null and conversion filters that SetQuestionDisplay uses,
                // so the pager total matches the numbering of the questions shown.
                var totalCount =
                    paperLevel.paperChapterList.SelectMany(chapter => chapter.paperQuestionList,
                                                           (chapter, question) => new { chapter, question })
                              .Where(a => a.question != null).Select(a => QuestionModelConverter.PublishConvertQuestion(a.question)).Where(
                                  question => question != null).Count();

                // A PageIndex of zero or less means this level has not been shown yet, so it opens
                // on page 1 and records it. Otherwise the page it was left on is restored.
                if (paperLevel.PageIndex <= 0)
                {
                    //默认是选中从哪层开始就从第几页开始
                    PagerCtrl.PageIndex = 1;
                    // PageCount is given the number of questions, not a number of pages, and
                    // PagingProcess receives the same total.
                    PagerCtrl.PageCount = totalCount;
                    PagerCtrl.PagingProcess(totalCount);
                    SetQuestionDisplay(paperLevel, 1, PagerCtrl.PageSize);
                    paperLevel.PageIndex = 1;
                }
                else
                {
                    PagerCtrl.PageIndex = paperLevel.PageIndex;
                    PagerCtrl.PageCount = totalCount;
                    PagerCtrl.PagingProcess(totalCount);
                    SetQuestionDisplay(paperLevel, paperLevel.PageIndex, PagerCtrl.PageSize);
                }
            }
        }

        /// <summary>
        /// Builds the requirement text for the selected level.
        /// </summary>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // When the level is the last in the list, the text uses the "done" wording with its
            // own name. Otherwise it uses "advance to" with the next level's name. For example,
            // selecting the second of three levels names the third.
            int i = paperLevels.IndexOf(paperLevel);
            if (i + 1 >= paperLevels.Count)
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”" + LanguageKeys.GlobalLanguage_Requires + "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }
            else
            {
                txtLayerSetting.Text = LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[i + 1].levelName + "”" + LanguageKeys.GlobalLanguage_Requires + "：" + LanguageKeys.GlobalLanguage_SubjectiveCompleted + LanguageKeys.GlobalLanguage_AccuracyObjectiveQuestions;
            }

            // An empty or null accuracy shows as "0%". A value such as "80" is appended as "80%".
            if (!string.IsNullOrEmpty(paperLevels[i].accuracy))
            {
                txtLayerSetting.Text = txtLayerSetting.Text + paperLevel.accuracy + "%";
            }
            else
            {
                txtLayerSetting.Text = txtLayerSetting.Text + "0" + "%";
            }

        }

        /// <summary>
        /// 文字放大事件
        /// </summary>
        public event RoutedEventHandler OntxtDetail;

        /// <summary>
        /// Stops media playback before passing the event on to OntxtDetail subscribers, if there
        /// are any.
        /// </summary>
        private void QuestionDetail_OnOntxtDetail(object sender, RoutedEventArgs e)
        {
            CloseMediaPlay();
            if (OntxtDetail != null)
            {
                OntxtDetail(sender, e);
            }
        }

        public void CloseMediaPlay()
        {
        }

        private void QuestionDetail_OnOnBtnPreviewNoteVideoOrAudio(object sender, RoutedEventArgs e)
        {
            GetChildQuestion();
        }


        private void QuestionDetail_OnOnBtnPreviewVideoOrAudio(object sender, RoutedEventArgs e)
        {
            GetChildQuestion();
        }

        public void GetChildQuestion()
        {
        }

        /// <summary>
        /// 答案解析按钮点击事件 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuestionDetail_OnOnbtnAnswerShow(object sender, RoutedEventArgs e)
        {
            // Toggles the answer and analysis area for one question item. gdProperty is found
            // through the name scope of the button's parent grid, and its Visibility decides
            // whether this click opens or closes it.
            Button button = sender as Button;
            if (button != null)
            {
                Grid itemGrid = button.Parent as Grid;
                Grid gdProperties = itemGrid.FindName("gdProperty") as Grid;
                //不等于完形填空题目的需要在为答案和解析赋值,等于完形题目的要把父题目的答案和解析赋值给子题目
                if (gdProperties != null && gdProperties.Visibility == Visibility.Collapsed)
                {
                    button.Content = LanguageKeys.GlobalLanguage_Collapse;
                    gdProperties.Visibility = Visibility.Visible;
                    QuestionItemConnection textAnswer = VisualTreeUtils.GetChildObject<QuestionItemConnection>(gdProperties, "QicAnswer"); //判断是否在界面中加载了QuestionItemConnection控件

                    //若为完形填空题目并且内容已经被加载了
                    Question sender1 = gdProperties.DataContext as Question;
                    // The QuestionItemConnection control is only built when no "QicAnswer" child
                    // exists yet, so repeated opens of a typelevel "8" question add it once. It
                    // goes into gdAnswerOrAnalysis at row 0, column 1, bound to the item grid's
                    // Question, and the rich text answer box is hidden in its place.
                    if (sender1 != null && textAnswer == null && sender1.typelevel == "8")
                    {
                        BindableRichTextBox richtxtAnswer = VisualTreeUtils.GetChildObject<BindableRichTextBox>(gdProperties, "myBoxAnswer"); //判断是否在界面中加载了RichTextBox控件
                        Grid gbitemGrid = gdProperties.FindName("gdAnswerOrAnalysis") as Grid;
                        var questionInfo = new QuestionItemConnection
                            {
                                Name = "QicAnswer",
                                IsLineShow = true,
                                DataContext = (itemGrid.DataContext as Question)
                            };
                        Grid.SetRow(questionInfo, 0);
                        Grid.SetColumn(questionInfo, 1);
                        gbitemGrid.Children.Add(questionInfo);
                        if (richtxtAnswer != null)
                            richtxtAnswer.Visibility = Visibility.Collapsed;

                    }

                }
                else
                {
                    // When closing, a button with an empty Uid gets the "answer or analysis" label
                    // back, and any other button gets "analysis".
                    if (string.IsNullOrEmpty(button.Uid))
                    {
                        button.Content = LanguageKeys.GlobalLanguage_AnswerOrAnalysis;
                    }
                    else
                    {
                        button.Content = LanguageKeys.GlobalLanguage_Analysis;
                    }

                    if (gdProperties != null)
                        gdProperties.Visibility = Visibility.Collapsed;

                }
            }
        }

        public void SetViewModel(object viewModel)
        {
            // Other view model types are ignored, and the previous model stays in place.
            if (viewModel is PaperDetailViewModel)
            {
                PaperDetailVm = viewModel as PaperDetailViewModel;

                // Fills DisplayQuestions for the first level before the model becomes the
                // DataContext.
                SetPagerInfo();

                DataContext = PaperDetailVm;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// Stops media, releases the view model and DataContext, then forces a garbage collection.
        /// </summary>
        public void Dispose()
        {
            CloseMediaPlay();
            DisposeQuestionEvent();
            DataContext = null;
            PaperDetailVm = null;
            GC.Collect();
        }

        public void DisposeQuestionEvent()
        {
        }

        /// <summary>
        /// 出题
        /// </summary>
        /// <param name="e"></param>

        private void Pager_OnEventPaging(EventPagingArg e)
        {
            // With no levels, the pager is reset to an empty state.
            if (PaperDetailVm == null || PaperDetailVm.PaperInfo == null || PaperDetailVm.PaperInfo.paperLevelList == null || PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            //界面上已经没有层结构了，第一层就为试卷的主体结构，因此这儿也不再进行判断，更改业务要求和实现
            if (PaperDetailVm.PaperInfo.paperLevelList.Count == 1)
            {
                BindData(PaperDetailVm.PaperInfo.paperLevelList[0]);
            }
            else
            {
                foreach (PaperLevel pLevel in PaperDetailVm.PaperInfo.paperLevelList)
                {
                    if (pLevel.IsSelectLeveled)
                    {
                        BindData(pLevel);
                    }
                }
            }

            // After a page change, the question list scrolls back to the first question of the new
            // page.
            if (Scrollviewer != null)
            {
                Scrollviewer.ScrollToTop();
            }
        }

        /// <summary>
        /// Always starts on page 1, so a newly supplied view model opens on the first page of level
        /// 0.
        /// </summary>
        public void SetPagerInfo()
        {
            PagerCtrl.PageIndex = 1;
            if (PaperDetailVm == null || PaperDetailVm.PaperInfo == null || PaperDetailVm.PaperInfo.paperLevelList == null || PaperDetailVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }
            else
            {
                //界面上已经没有层结构了，第一层就为试卷的主体结构，因此这儿也不再进行判断，更改业务要求和实现
                BindData(PaperDetailVm.PaperInfo.paperLevelList[0]);
            }
        }

        /// <summary>
        /// Pages with the pager's current PageIndex, unlike SetDisplayQuestions, which uses the
        /// level's saved page. Afterwards it stores that index back into the level so a later level
        /// click restores it.
        /// </summary>
        public void BindData(PaperLevel paperLevel)
        {
            var allQuestions =
                paperLevel.paperChapterList.SelectMany(chapter => chapter.paperQuestionList,
                                                       (chapter, question) => new { chapter, question })
                          .Where(a => a.question != null)
                          .Select(a => QuestionModelConverter.PublishConvertQuestion(a.question))
                          .Where(question => question != null)
                          .ToList();
            PagerCtrl.PageCount = allQuestions.Count();
            PagerCtrl.PagingProcess(allQuestions.Count());
            // SetQuestionDisplay only appends, so the collection must exist and be empty before it
            // runs.
            if (PaperDetailVm.PaperInfo.DisplayQuestions == null)
            {
                PaperDetailVm.PaperInfo.DisplayQuestions = new ObservableCollection<Question>();
            }

            PaperDetailVm.PaperInfo.DisplayQuestions.Clear();
            SetQuestionDisplay(paperLevel, PagerCtrl.PageIndex, PagerCtrl.PageSize);
            paperLevel.PageIndex = PagerCtrl.PageIndex;
        }

        /// <summary>
        /// Walks every chapter's questions in order, counting only those that convert to a non-null
        /// model. The count n is the question's 1-based position in the whole level. A question is
        /// added when (pagerIndex-1)*pagerSize &lt; n &lt;= pagerIndex*pagerSize. For example, with
        /// a size of 10, page 2 takes positions 11 to 20.
        /// </summary>
        public void SetQuestionDisplay(PaperLevel paperLevel, int pagerIndex, int pagerSize)
        {
            int allQuestionCount = 0; //总的试题数量
            foreach (var paperChapterList in paperLevel.paperChapterList)
            {
                foreach (var paperQuestionList in paperChapterList.paperQuestionList)
                {
                    if (paperQuestionList != null)
                    {
                        var model = QuestionModelConverter.PublishConvertQuestion(paperQuestionList);
                        if (model == null) continue;
                        allQuestionCount++;
                        if (allQuestionCount > (pagerIndex - 1) * pagerSize && allQuestionCount <= pagerIndex * pagerSize)
                        {
                            // Numbering uses the level-wide position, so numbers carry on across
                            // pages instead of restarting at 1.
                            model.questionsequence = allQuestionCount.ToString(CultureInfo.InvariantCulture); //试题序号
                            PaperDetailVm.PaperInfo.DisplayQuestions.Add(model);
                        }
                    }

                }
            }
        }
    }
}
