/*
 * Code-behind for a WPF view that publishes a paper. It takes its PublishPaperViewModel from the
 * DataContext or from SetViewModel, and it subscribes to messenger notifications that it passes on
 * to that view model. Questions are grouped by level. Choosing a level or turning a page marks one
 * level as selected, counts that level's entries in LevelQuestions, sets up PagerCtrl, and refills
 * Paper.DisplayQuestions with the slice for the current page. GetQuestionEditStats runs before
 * selecting questions, choosing a level or paging, and blocks those actions while a question
 * editor is open under MyPaperEdit. The view also merges the knowledge and chapter picks into the
 * view model, checks edited scores and opens a paper analysis popup.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CustomControls.Paper;
using RalmeNix.JsonModel.Paper;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.View.CustomControl;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;

namespace RalmeNix.Paper.View.PaperView.PrepareCenter
{
    /// <summary>
    ///     PublishPaperView.xaml 的交互逻辑
    /// </summary>
    public partial class PublishPaperView : IResourceView
    {

        #region 属性
        /// <summary>
        /// 发布试卷ViewModel
        /// </summary>
        public PublishPaperViewModel PublishPaperVm;

        /// <summary>
        /// 试卷试题编辑保存回调方法
        /// </summary>
        public Action OnPaperQuestionEditSave { get; set; }

        #endregion

        #region 构造之后

        /// <summary>
        /// For each of the three messages, this instance is first unregistered and then registered,
        /// so each UnRegister/Register pair uses the same message key and this view as the owner.
        /// </summary>
        public PublishPaperView()
        {

            InitializeComponent();
            // The view model is wired in Loaded because DataContext may not be set yet while the
            // constructor runs.
            Loaded += PublishPaperView_Loaded;

            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();

            messangerService.GetMessanger().UnRegister(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE, this);
            messangerService.GetMessanger()
                            .Register(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE, SetPagerInfo, this);

            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFERENCE, this);
            messangerService.GetMessanger()
                            .Register(SystemMsg.MSG_REFERENCE, DragResourceComplate, this);

            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger()
                .Register(SystemMsg.MSG_APPMOUSEUP, GlobleMouseUp, this);
        }

        /// <summary>
        /// If DataContext is not a PublishPaperViewModel, nothing is wired. Otherwise the view
        /// model receives GetKnowledgeAndChapter as its callback for collecting property picks,
        /// plus a window service built on this view.
        /// </summary>
        private void PublishPaperView_Loaded(object sender, RoutedEventArgs e)
        {
            PublishPaperVm = this.DataContext as PublishPaperViewModel;
            if (PublishPaperVm != null)
            {
                PublishPaperVm.GetChapterAndKnowledgeAction = GetKnowledgeAndChapter;
                PublishPaperVm.OwnWindowService = new GetOwnWindowService(this);
            }
        }
        #endregion

        #region IResource

        /// <summary>
        /// 设置ViewModel
        /// </summary>
        /// <param name="viewModel">要设置的ViewModel</param>
        public void SetViewModel(object viewModel)
        {
            // Unlike the Loaded path, this path sets DataContext itself but does not assign
            // GetChapterAndKnowledgeAction. The null check inside always passes after the type
            // test. For imported papers, SetProperty runs only after DataContext is set.
            if (viewModel is PublishPaperViewModel)
            {
                PublishPaperVm = viewModel as PublishPaperViewModel;
                if (PublishPaperVm != null)
                {
                    PublishPaperVm.OwnWindowService = new GetOwnWindowService(this);
                }
                DataContext = PublishPaperVm;

                if (PublishPaperVm.PaperEnumType == PaperEnum.Import)
                {
                    PublishPaperVm.SetProperty();
                }
            }
        }

        /// <summary>
        /// 获取用于自定义的UIObject
        /// </summary>
        /// <returns>用于自定义的UIObject</returns>
        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 是否可以宿主于WindowsForm
        /// </summary>
        /// <returns>true表示可以宿主于WindowsForm,false表示不可以</returns>
        public bool IsWinFormHostable()
        {
            return false;
        }

        /// <summary>
        /// 用于释放组件资源
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// 选择试题
        /// </summary>
        public event RoutedEventHandler OnButtonSelectQuestion;

        /// <summary>
        /// While a question is being edited, the click is marked handled and external subscribers
        /// are not notified. Otherwise it is passed on to OnButtonSelectQuestion unchanged.
        /// </summary>
        private void ButtonSelectQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            if (GetQuestionEditStats())
            {
                e.Handled = true;
                return;
            }
            if (OnButtonSelectQuestion != null)
            {
                OnButtonSelectQuestion(sender, e);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public event RoutedEventHandler OnButtonCancel;

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnButtonCancel != null)
            {
                OnButtonCancel(sender, e);
            }
        }


        /// <summary>
        /// 选中试题控件层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PaperLayerControl_OnOnBdLayerMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (GetQuestionEditStats())
            {
                e.Handled = true;
                return;
            }
            // The sender must be a Border whose DataContext is a PaperLevel. Any other source is
            // ignored without changing the selection.
            if (PublishPaperVm == null || PublishPaperVm.Paper == null) return;
            if (!(sender is Border)) return;
            var bd = sender as Border;
            if (!(bd.DataContext is PaperLevel)) return;
            var paperLevel = bd.DataContext as PaperLevel;
            if (PublishPaperVm.Paper.paperLevelList == null) return;
            // All selection flags are cleared first, so only the clicked level is left flagged.
            // Paging and SetPagerInfo both find the active level by this flag.
            foreach (PaperLevel pl in PublishPaperVm.Paper.paperLevelList)
            {
                pl.IsSelectLeveled = false;
            }
            paperLevel.IsSelectLeveled = true;
            SetDisplayQuestions(paperLevel);
        }

        /// <summary>
        /// Restores the level's own remembered page, or page 1 if none is stored. PagingProcess
        /// receives the level's question count, not a page count. Example: 23 questions, PageSize
        /// 10 and a stored page of 3 give questions 21–23.
        /// </summary>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            if (PublishPaperVm.Paper == null) return;

            if (PublishPaperVm.Paper.DisplayQuestions == null)
                PublishPaperVm.Paper.DisplayQuestions = new ObservableCollection<Question>();
            PublishPaperVm.Paper.DisplayQuestions.Clear();
            var questionNb = PublishPaperVm.Paper.LevelQuestions.Count(question => question.LevelId == leveled.levelOrder);

            if (leveled.PageIndex <= 0)
            {
                leveled.PageIndex = 1;
            }
            PagerCtrl.PageIndex = leveled.PageIndex;
            PagerCtrl.PageCount = questionNb;
            PagerCtrl.PagingProcess(questionNb);
            SetQuestionDisplay(leveled,leveled.PageIndex,PagerCtrl.PageSize);
        }

        /// <summary>
        /// A property change makes the view model recompute the question type levels first and then
        /// the template questions, with a null argument.
        /// </summary>
        private void ResourcePropertyControl_OnResourcePropertyChanged(object sender,
  RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs> e)
        {
            if (PublishPaperVm != null)
            {
                PublishPaperVm.ChangQuestionTypeLevel();
                PublishPaperVm.ChangTemplateQuestion(null);
            }
        }

        /// <summary>
        /// While a question is being edited, the page change is undone. The pager is set back to
        /// the selected level's stored PageIndex and re-run with that level's count, so the visible
        /// page does not move.
        /// </summary>
        private void Pager_OnEventPaging(EventPagingArg e)
        {
            if (GetQuestionEditStats())
            {
                foreach (var paperLevel in PublishPaperVm.Paper.paperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        PagerCtrl.PageIndex = paperLevel.PageIndex;
                        var questionNb = PublishPaperVm.Paper.LevelQuestions.Count(question => question.LevelId == paperLevel.levelOrder);
                        PagerCtrl.PagingProcess(questionNb);
                        break;
                    }
                }
                return;
            }
            //还原试题列表
            if (PublishPaperVm == null || PublishPaperVm.Paper == null || PublishPaperVm.Paper.paperLevelList == null ||
                PublishPaperVm.Paper.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            // With a single level, that level is bound even if its selection flag is false. With
            // several levels, every flagged level is bound in turn.
            if (PublishPaperVm.Paper.paperLevelList.Count == 1)
            {
                BindData(PublishPaperVm.Paper.paperLevelList[0]);
            }
            else
            {
                foreach (var paperLevel in PublishPaperVm.Paper.paperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        BindData(paperLevel);
                    }
                }
            }
             

            // After rebinding, the editor scrolls to the top so the new page starts at its first
            // question.
            if (MyPaperEdit != null && MyPaperEdit.scrollviewer != null)
                MyPaperEdit.scrollviewer.ScrollToTop();

        }

        /// <summary>
        /// Runs when the page-query-complete message arrives. It reads the view model again from
        /// DataContext and resets the pager to page 1. It then binds the first flagged level, or
        /// the first level when none is flagged. An empty or missing level list gives an empty
        /// pager.
        /// </summary>
        public void SetPagerInfo()
        {
            PublishPaperVm = this.DataContext as PublishPaperViewModel;
            PagerCtrl.PageIndex = 1;
            if (PublishPaperVm == null || PublishPaperVm.Paper == null || PublishPaperVm.Paper.paperLevelList == null ||
                PublishPaperVm.Paper.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }
            var list = PublishPaperVm.Paper.paperLevelList.Where(o => o.IsSelectLeveled).ToList();
            if (!list.Any())
            {
                BindData(PublishPaperVm.Paper.paperLevelList[0]);
                return;
            }
            BindData(list[0]);
        }

        /// <summary>
        /// Uses whatever PageIndex the pager currently holds and stores it back on the level.
        /// SetDisplayQuestions and the edit-blocking branch of paging restore the page from that
        /// stored value.
        /// </summary>
        public void BindData(PaperLevel paperLevel)
        {
            if (PublishPaperVm == null || PublishPaperVm.Paper == null) return;
            var questionNb = PublishPaperVm.Paper.LevelQuestions.Count(question => question.LevelId == paperLevel.levelOrder);
            PagerCtrl.PageCount = questionNb;
            PagerCtrl.PagingProcess(questionNb);
            if (PublishPaperVm.Paper.DisplayQuestions == null)
                PublishPaperVm.Paper.DisplayQuestions = new ObservableCollection<Question>();
            PublishPaperVm.Paper.DisplayQuestions.Clear();
            SetQuestionDisplay(paperLevel, PagerCtrl.PageIndex, PagerCtrl.PageSize);
            paperLevel.PageIndex = PagerCtrl.PageIndex;
        }

        /// <summary>
        /// The index argument is adjusted only inside this method. If the page starts past the end
        /// of the level, it steps back one page. Example: 20 questions, size 10, page 3 gives 20
        /// &lt;= 20, so page 2 is shown (questions 11–20). It steps back only once.
        /// </summary>
        public void SetQuestionDisplay(PaperLevel paperLevel, int pagerIndex, int pagerSize)
        {
            if (PublishPaperVm == null || PublishPaperVm.Paper == null) return;

            int questionSequence = 0;
            if (PublishPaperVm.Paper.LevelQuestions.Where(o => o.LevelId == paperLevel.levelOrder).ToList().Count <=(pagerIndex - 1) * pagerSize)
            {
                pagerIndex--;
            } 

            // Iterating LevelQuestions in order gives each question of the level a 1-based
            // position within that level. Only questions on the current page get their
            // questionsequence rewritten. The others keep earlier values.
            foreach (var question in PublishPaperVm.Paper.LevelQuestions)
            {
                if (question.LevelId == paperLevel.levelOrder)
                {
                    questionSequence += 1;
                    // Page p of size s covers positions (p-1)*s+1 through p*s. For example, page 2
                    // of size 10 covers positions 11–20.
                    if (questionSequence > (pagerIndex - 1) * pagerSize && questionSequence <= pagerIndex * pagerSize)
                    {
                        question.questionsequence = questionSequence.ToString(CultureInfo.InvariantCulture);
                        PublishPaperVm.Paper.DisplayQuestions.Add(question);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if any UserControl below MyPaperEdit has the runtime type name
        /// PublishQuestionControl, and shows the save prompt before returning. Because the check
        /// shows a dialog, every true result also shows a message. The match is on the name string,
        /// so it follows that class name exactly.
        /// </summary>
        public bool GetQuestionEditStats()
        {
            var editQuestionUc = VisualTreeUtils.GetChildObjects<UserControl>(MyPaperEdit, "");
            if (editQuestionUc != null)
            {
                foreach (var userControl in editQuestionUc)
                {
                    if (userControl.GetType().Name == "PublishQuestionControl") //正在编辑的试题控件
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds the property control's chosen knowledge items and chapters to PropertyInfoList. An
        /// item is skipped when an entry with the same DictId already exists under the matching
        /// factor. Existing entries are never removed, so picks that are later deselected remain in
        /// the list.
        /// </summary>
        public void GetKnowledgeAndChapter()
        {
            if (PublishPaperVm.PropertyInfoList == null)
            {
                PublishPaperVm.PropertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }
            if (ResourcePropertyCtrl.SelectKnowledgeList != null)
            {
                foreach (var item in ResourcePropertyCtrl.SelectKnowledgeList)
                {
                    if (item != null)
                    {
                        if (!(from o in PublishPaperVm.PropertyInfoList
                              where o.PropertyFactor ==
                                    PropertyFactorEnum.KnowledgeFactor && o.DictId == item.DictId
                              select o).Any())
                        {
                            PublishPaperVm.PropertyInfoList.Add(item);
                        }
                    }
                }
            }
            if (ResourcePropertyCtrl.SelectChapterList != null)
            {
                foreach (var chapter in ResourcePropertyCtrl.SelectChapterList)
                {
                    if (chapter != null)
                    {
                        if (!(from o in PublishPaperVm.PropertyInfoList
                              where o.PropertyFactor ==
                                    PropertyFactorEnum.ChapterFactor && o.DictId == chapter.DictId select o).Any())
                        {
                            PublishPaperVm.PropertyInfoList.Add(chapter);
                        }
                    }
                }
            }
        }
         

        /// <summary>
        /// 拖拽元素释放
        /// </summary>
        private void DragResourceComplate()
        {
            // Passes the messenger's reference (drag) notification on to the view model.
            PublishPaperVm.DragResourceComplate();
        }

        private void GlobleMouseUp()
        {
            // Passes the application-wide mouse-up notification on to the view model.
            PublishPaperVm.MouseUp();
        }

        /// <summary>
        /// Cancel applies no score changes. It only checks EditCheckBox, which is the same final
        /// step that a successful OK takes.
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
               EditCheckBox.IsChecked = true;
        }

        /// <summary>
        /// Every QuestionDefaultScore must parse as a positive double in the current culture. For
        /// example, "0", "-1" or "abc" would fail. On the first failure a popup is shown and the
        /// method returns before ModifyQuestionsScore runs, with EditCheckBox left as it is.
        /// </summary>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            if (PublishPaperVm != null)
            {
                foreach (var info in PublishPaperVm.QuestionList)
                {
                    double value;
                    if (!double.TryParse(info.QuestionDefaultScore, out value) || value <= 0)
                    {
                        MsgBoxService.ShowPopupMsg("请输入正确的分数", "验证失败", MessageImage.Exclamation,
                            false);
                        return;
                    }
                }
                PublishPaperVm.ModifyQuestionsScore();
            }
            EditCheckBox.IsChecked = true;
        }

        /// <summary>
        /// Only warns. The text is left unchanged and nothing is reverted. The value must parse as
        /// a positive double and must also pass StringUtils.IsNumeric after the local decimal
        /// separator is replaced with ".".
        /// </summary>
        private void Score_LostFocus(object sender, RoutedEventArgs e)
        {
            var score = (sender as TextBox).Text;
            double value;
            if (score == null || !double.TryParse(score, out value) || (value <= 0) || !StringUtils.IsNumeric(score.Replace(StringUtils.GetLocalSdecimal(), ".")))
            {
                MsgBoxService.ShowPopupMsg("请输入正确的分数", "验证失败", MessageImage.Exclamation,
                                              false);
                return;
            }
        }

        /// <summary>
        /// Builds the analysis input from the whole paper's LevelQuestions, not just the displayed
        /// page. Scores are converted with ToString, and sequences are the values last written by
        /// SetQuestionDisplay. The popup is shown over this view's ancestor Window.
        /// </summary>
        private void ButtonPaperAnalysis_OnClick(object sender, RoutedEventArgs e)
        {
            var paperAnalysis = new PaperAnalysis(PublishPaperVm.Paper.LevelQuestions.Select(o=>new QuestionModelForPaperAnalysis()
            { questionId = o.questionid,
              typelevelId = o.typelevel,
              fraction = o.defaultscore.ToString(),
              degreeId = o.degree,
              questionSequence = o.questionsequence}).ToList());
            AiPopupWin.Show(VisualTreeUtils.GetAncestor<Window>(this), paperAnalysis, new Thickness(0, 0, 0, 0), "试卷分析", ModelStatus.None, true);
        }
    }
}
