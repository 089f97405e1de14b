/*
 * Shows a paper's questions one page at a time, lets the user switch between the paper's levels,
 * and lets them edit question scores. SetPaperList sets the publish label and hands the response
 * to the view model. It then calls SetPagerInfo, which starts the pager at page 1 with 10 per page
 * and binds the first level. Later pager events and clicks on a level border go through BindData
 * or SetDisplayQuestions; each of these clears the view model's DisplayQuestions and refills it
 * with SetQuestionDisplay. Each PaperLevel keeps its own PageIndex, so going back to a level
 * restores its page. DetailModel comes from the DataContext on Loaded and must be set before
 * SetPaperList runs, and TeachClass is a separate bindable record of class, grade, section and
 * subject with a checked flag.
 */
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using RalmeNix.CustomControls.Paper;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;

namespace RalmeNix.ExamCenter.View
{
    public class TeachClass : ModelBase
    {
        public string classId { get; set; }

        public string className { get; set; }

        public string gradeId { get; set; }

        public string gradeName { get; set; }

        public string sectionId { get; set; }

        public string sectionName { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }
        /// <summary>
        /// Backing field for IsCheked. The setter raises the change notice on every assignment,
        /// even when the value is the same, so bound check boxes refresh each time.
        /// </summary>
        private bool _isCheked;
        public bool IsCheked
        {
            get{return _isCheked;}
            set{_isCheked = value;RaisePropertyChanged("IsCheked");}
        }


    }
    /// <summary> 
    /// PaperDetailsControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaperDetailsControl : UserControl, IResourceView
    {
        /// <summary>
        /// Defaults to Visible when no binding or caller sets it.
        /// </summary>
        public static DependencyProperty IsEidtVisibilityProperty =
            DependencyProperty.Register("IsEidtVisibility", typeof(Visibility), typeof(PaperDetailsControl), new PropertyMetadata(Visibility.Visible));

        public Visibility IsEidtVisibility
        {
            get { return (Visibility)GetValue(IsEidtVisibilityProperty); }
            set { SetValue(IsEidtVisibilityProperty, value); }
        }

        /// <summary>
        /// Set by the Loaded handler or through the public property. SetPaperList and the paging
        /// methods read it, and most of them do not check it for null first.
        /// </summary>
        private PaperDetailsControlViewModel _detailModel;

        public PaperDetailsControlViewModel DetailModel
        {
            get
            {
                return _detailModel;
            }
            set
            {
                _detailModel = value;
            }
        }

        public PaperDetailsControl()
        {
            InitializeComponent();
            // Hooked in the constructor so DetailModel is filled only once the DataContext is in
            // place.
            this.Loaded += this.PaperDetailsControl_Loaded;
        }

        void PaperDetailsControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not this view model type, DetailModel keeps its earlier value,
            // which may be null.
            if (this.DataContext is PaperDetailsControlViewModel)
            {
                this.DetailModel = this.DataContext as PaperDetailsControlViewModel;
            }
            // Loaded can fire more than once, for example when the control is re-added to the
            // tree. Removing the handler before adding it keeps exactly one subscription, so a
            // page change binds once and not several times.
            this.PagerCtrl.EventPaging -= new EventPagingHandler(PagerCtrl_EventPaging);
            this.PagerCtrl.EventPaging += new EventPagingHandler(PagerCtrl_EventPaging);
        }

        /// <summary>
        /// 页面Uloaded处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StudentResultControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Drops the hosted content and the paging subscription on unload. The Loaded handler
            // subscribes again if the control comes back.
            this.Ctent.Content = null;
            this.PagerCtrl.EventPaging -= PagerCtrl_EventPaging;
        }

        /// <summary>
        /// 试卷list赋值
        /// </summary>
        /// <param name="paperInfoResp">试卷对象</param>
        /// <param name="examStatus">发布状态</param>
        public void SetPaperList(GetPaperInfoResp paperInfoResp, string examStatus)
        {
            // Only the value "1" (spaces ignored) counts as published; any other status shows the
            // unpublished label.
            if (examStatus.Trim() == "1")
            {
                this.DetailModel.ExamStatusName = LanguageFactory.GetStringByKey("GlobalLanguage_Published");
            }
            else
            {
                this.DetailModel.ExamStatusName = LanguageFactory.GetStringByKey("GlobalLanguage_UnPublish");
            }
            // The view model must hold the new PaperInfo before SetPagerInfo reads its level list.
            this.DetailModel.SetPaperList(paperInfoResp);
            this.PagerCtrl.Visibility = Visibility.Visible;
            this.SetPagerInfo();
            // Asks WPF to re-check CanExecute on the UI thread, so buttons bound to commands
            // update for the new paper.
            DispatcherUtils.Invoke(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// 分页事件
        /// </summary>
        /// <param name="e">一个包含事件数据的对象。</param>
        void PagerCtrl_EventPaging(EventPagingArg e)
        {
            // With no paper or no levels the pager is emptied and nothing is bound.
            if (this.DetailModel == null || this.DetailModel.PaperInfo == null || this.DetailModel.PaperInfo.paperLevelList == null || this.DetailModel.PaperInfo.paperLevelList.Count <= 0)
            {
                this.PagerCtrl.PageCount = 0;
                this.PagerCtrl.PagingProcess(0);
                return;
            }
            // With a single level, that level is used whether or not it is marked as selected.
            if (this.DetailModel.PaperInfo.paperLevelList.Count == 1)
            {
                this.BindData(this.DetailModel.PaperInfo.paperLevelList[0]);
            }
            else
            {
                // Every level marked as selected is bound in turn. If none is marked, the
                // displayed list is left as it was.
                foreach (var leveled in this.DetailModel.PaperInfo.paperLevelList)
                {
                    if (leveled.IsSelectLeveled)
                    {
                        this.BindData(leveled);
                    }
                }
            }
        }

        /// <summary>
        /// 设置分页数据
        /// </summary>
        public void SetPagerInfo()
        {
            // Each new paper restarts at page 1 with 10 questions per page.
            this.PagerCtrl.PageIndex = 1;
            this.PagerCtrl.PageSize = 10;
            if (this.DetailModel == null || this.DetailModel.PaperInfo == null || this.DetailModel.PaperInfo.paperLevelList == null || this.DetailModel.PaperInfo.paperLevelList.Count <= 0)
            {
                this.PagerCtrl.PageCount = 0;
                this.PagerCtrl.PagingProcess(0);
                return;
            }
            // The first level is bound by default; no level is marked selected here.
            this.BindData(this.DetailModel.PaperInfo.paperLevelList[0]);

        }

        /// <summary>
        /// 绑定左侧数据
        /// </summary>
        /// <param name="paperLevel"></param>
        public void BindData(PaperLevel paperLevel)
        {
            // Scrolls the question view back to the top so a new page does not open partway down.
            this.PaperEditCtrl.scrollviewer.ScrollToVerticalOffset(1);
            // The page count given to the pager is the size of the whole paper's AllQuestionList,
            // with null entries included.
            int num = this.DetailModel.PaperInfo.AllQuestionList.Count;
            this.PagerCtrl.PageCount = num;
            this.PagerCtrl.PagingProcess(num);
            if (this.DetailModel.PaperInfo.DisplayQuestions == null)
            {
                this.DetailModel.PaperInfo.DisplayQuestions = new ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            }
            this.DetailModel.PaperInfo.DisplayQuestions.Clear();
            this.SetQuestionDisplay(this.DetailModel.PaperInfo.AllQuestionList, paperLevel, this.PagerCtrl.PageIndex, this.PagerCtrl.PageSize);
            // Stores the page shown on this level so SetDisplayQuestions can return to it later.
            paperLevel.PageIndex = this.PagerCtrl.PageIndex;
        }

        /// <summary>
        /// 设置显示question
        /// </summary>
        /// <param name="allQuestions"></param>
        /// <param name="paperLevel"></param>
        /// <param name="pagerIndex"></param>
        /// <param name="pagerSize"></param>
        public void SetQuestionDisplay(
            ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question> allQuestions, PaperLevel paperLevel, int pagerIndex, int pagerSize)
        {
            if (allQuestions == null || allQuestions.Count <= 0)
            {
                return;
            }
            // number is the 1-based position among non-null questions, so null entries neither
            // show nor shift the numbering.
            int number = 0;
            foreach (var question in allQuestions)
            {
                if (question == null)
                {
                    continue;
                }
                number++;
                // Keeps positions in the window for the page. For example, page 2 with size 10
                // keeps numbers 11 to 20, because 11 > 10 and 20 <= 20.
                if (number > (pagerIndex - 1) * pagerSize && number <= pagerIndex * pagerSize)
                {
                    // Tags each shown question with the level's order and its running position.
                    // The position is written with the invariant culture, so "12" never picks up
                    // local digit formatting.
                    question.LevelId = paperLevel.levelOrder;
                    question.questionsequence = number.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    this.DetailModel.PaperInfo.DisplayQuestions.Add(question);
                }
            }

        }

        /// <summary>
        /// 分层mouse down事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bdLeveled_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handler expects a Border whose DataContext is a PaperLevel; any other sender is
            // ignored.
            Border bdLeveled = sender as Border;
            if (bdLeveled == null)
            {
                return;
            }
            PaperLevel paperLevel = bdLeveled.DataContext as PaperLevel;
            if (paperLevel == null)
            {
                return;
            }
            if (this.DetailModel == null || this.DetailModel.PaperInfo == null)
            {
                return;
            }
            // Clears the selection and resets the grey background on every level, so after the
            // click only the clicked level is selected and highlighted.
            if (this.DetailModel.PaperInfo != null && this.DetailModel.PaperInfo.paperLevelList != null)
            {
                foreach (var leveled in this.DetailModel.PaperInfo.paperLevelList)
                {
                    leveled.IsSelectLeveled = false;
                    var bgColorStr = ColorConverter.ConvertFromString("#EDEDED");
                    if (bgColorStr != null)
                    {
                        leveled.LayerBackground = new SolidColorBrush((Color)bgColorStr);
                    }
                }
            }
            // Highlights the clicked level in blue. DisplayQuestions is then refilled, and the
            // next-level caption and accuracy on the right are updated.
            paperLevel.LayerBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5FADDB"));
            paperLevel.IsSelectLeveled = true;
            this.SetDisplayQuestions(paperLevel);
            this.SetRightLeveledInfo(paperLevel, this.DetailModel.PaperInfo.paperLevelList);
            // The two visibilities are always opposite: an upgrade-exercise level hides one area
            // and shows the other.
            this.DetailModel.UpgradeExcerciseVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Collapsed : Visibility.Visible;
            this.DetailModel.UpgradeBlankklVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 设置显示题目
        /// </summary>
        /// <param name="leveled"></param>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            if (this.DetailModel.PaperInfo == null)
            {
                return;
            }
            if (this.DetailModel.PaperInfo.DisplayQuestions == null)
            {
                this.DetailModel.PaperInfo.DisplayQuestions = new ObservableCollection<RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>();
            }
            this.DetailModel.PaperInfo.DisplayQuestions.Clear();
            // Counts this level's questions across all its chapters, leaving out null entries and
            // any that QuestionModelConverter.PublishConvertQuestion turns into null. This count
            // is given to the pager, while the page itself is cut from the paper's
            // AllQuestionList.
            var questionCount = leveled.paperChapterList.SelectMany(chapter => chapter.paperQuestionList,
                            (chapter, question) => new { chapter, question })
                        .Where(a => a.question != null).Select(a => QuestionModelConverter.PublishConvertQuestion(a.question))
                        .Where(question => question != null).Count();

            // A PageIndex of 0 or less means the level has not been shown yet, so it opens at page
            // 1 and records that page.
            if (leveled.PageIndex <= 0)
            {
                this.PagerCtrl.PageIndex = 1;
                this.PagerCtrl.PageCount = questionCount;
                this.PagerCtrl.PagingProcess(questionCount);
                this.SetQuestionDisplay(this.DetailModel.PaperInfo.AllQuestionList, leveled, 1, this.PagerCtrl.PageSize);
                leveled.PageIndex = 1;
            }
            else
            {
                // Otherwise the level's saved page is restored. The page size stays whatever the
                // pager already holds.
                this.PagerCtrl.PageIndex = leveled.PageIndex;
                this.PagerCtrl.PageCount = questionCount;
                this.PagerCtrl.PagingProcess(questionCount);
                this.SetQuestionDisplay(this.DetailModel.PaperInfo.AllQuestionList, leveled, leveled.PageIndex, this.PagerCtrl.PageSize);
            }
        }

        /// <summary>
        /// Builds the caption for the step after the given level and copies that level's accuracy
        /// into PaperInfo.Percent.
        /// </summary>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            if (this.DetailModel.PaperInfo == null)
            {
                return;
            }
            int index = paperLevels.IndexOf(paperLevel);
            // For the last level the caption is the "done" text plus that level's own name.
            // Otherwise it names the next level: with three levels, clicking the second (index 1)
            // gives 2 < 3, so the caption uses paperLevels[2].
            if ((index + 1) >= paperLevels.Count)
            {
                this.DetailModel.PaperInfo.BackHierarchyName = LanguageFactory.GetStringByKey("GlobalLanguage_Done") +
                                                               paperLevel.levelName + "”";
            }
            else
            {
                this.DetailModel.PaperInfo.BackHierarchyName = LanguageFactory.GetStringByKey("GlobalLanguage_AdvanceTo") +
                                                               paperLevels[index + 1].levelName + "”";
            }
            // An empty or null accuracy is shown as "0", not as a blank.
            this.DetailModel.PaperInfo.Percent = paperLevel.accuracy;
            if (string.IsNullOrEmpty(paperLevels[index].accuracy))
            {
                this.DetailModel.PaperInfo.Percent = "0";
            }
        }

        #region IResourceView 成员

        /// <summary>
        /// Intentionally empty: the view model arrives through DataContext on Loaded, not through
        /// this call.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Forces a full garbage collection; it releases nothing held by the control itself.
        /// </summary>
        public void Dispose()
        {
            System.GC.Collect();
        }
        #endregion

        /// <summary>
        /// Checks every score before saving anything, then returns the edit check box to checked.
        /// An invalid score returns early and leaves the check box unchanged.
        /// </summary>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {

            if (this.DetailModel != null)
            {
                foreach (var question in this.DetailModel.QuestionList)
                {
                    // double.TryParse uses the current culture and fails on text that is not a
                    // number. The first score that is not a number or is zero or less stops the
                    // save, so no score is modified.
                    double score;
                    if (!double.TryParse(question.QuestionDefaultScore, out score) || score <= 0)
                    {
                        MsgBoxService.ShowPopupMsg(@"请输入正确的分数","验证失败", RalmeNix.UIResources.Enums.MessageImage.Warn);
                        return;
                    }
                }
                // Runs only after every question in QuestionList has passed the check above.
                this.DetailModel.ModifyQuestionsScore();
            }
            // Also runs when DetailModel is null, so the check box is reset even though nothing
            // was saved.
            this.EditCheckBox.IsChecked = true;
        }

        /// <summary>
        /// Puts the edit check box into the same state as after a save, but skips both the score
        /// check and ModifyQuestionsScore.
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            this.EditCheckBox.IsChecked = true;
        }

        /// <summary>
        /// Warns when a score box loses focus with a value that is not numeric or is zero or less.
        /// The text is kept as typed, and BtnOk_OnClick checks it again on save.
        /// </summary>
        private void Score_LostFocus(object sender, RoutedEventArgs e)
        {
            var text = ((TextBox)sender).Text;
            // The numeric check replaces the local decimal separator with ".", but double.Parse
            // reads the original text with the current culture. Because of the short-circuit, the
            // parse runs only once the text has passed the numeric check.
            if (text == null || !StringUtils.IsNumeric(text.Replace(StringUtils.GetLocalSdecimal(), ".")) || double.Parse(text) <= 0)
            {
                MsgBoxService.ShowPopupMsg(@"请输入正确的分数", "验证失败", RalmeNix.UIResources.Enums.MessageImage.Warn);
                return;
            }
        }
    }
}
