/*
 * Code-behind for a view that shows a game exercise paper's questions one level at a time, paged
 * by a pager control. A page-complete message from the messenger calls SetPagerInfo, which takes
 * the view model from DataContext and binds the selected level, or the first level if none is
 * selected. Clicking a level header selects only that level and reopens it at the page it was last
 * on. Pager events rebind the selected level. While a question is open for editing,
 * GetQuestionEditStats shows a prompt, and paging, level switching and question selection are
 * refused.
 */
using System.Windows.Input;
using RalmeNix.Core;
using RalmeNix.Core.Interface;
using AddinService.Message;
using System.Windows.Controls;
using System.Windows;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CustomControls.Paper;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;

namespace RalmeNix.Paper.View.GameExerciseView.PrepareCenter
{
    /// <summary>
    /// PublishGameExerciseView.xaml 的交互逻辑
    /// </summary>
    public partial class PublishGameExerciseView
    {
        public PublishGameExerciseView()
        {
            InitializeComponent();

            // Each message is unregistered for this view before it is registered, so this instance
            // keeps one handler per message.
            var messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE, this);
            messangerService.GetMessanger().Register(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE, SetPagerInfo, this);

            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFERENCE, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_REFERENCE, DragResourceComplate, this);

            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, GlobleMouseUp, this);

            this.Loaded += PublishGameExerciseView_Loaded;
            this.Unloaded += PublishGameExerciseView_Unloaded;
        }

        /// <summary>
        /// The window service is handed over only if PublishGameExerciseVm is already set, either
        /// by SetPagerInfo or by outside code through the public property.
        /// </summary>
        void PublishGameExerciseView_Loaded(object sender, RoutedEventArgs e)
        {
            if (PublishGameExerciseVm != null)
            {
                PublishGameExerciseVm.OwnWindowService = new GetOwnWindowService(this);
            }
        }

        /// <summary>
        /// Only the page-complete handler is removed here; the reference and mouse-up handlers stay
        /// registered.
        /// </summary>
        void PublishGameExerciseView_Unloaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE, this);
        }

        /// <summary>
        /// Assigned from DataContext in SetPagerInfo; most handlers below read the paper and its
        /// levels through it.
        /// </summary>
        public PublishGameExerciseViewModel PublishGameExerciseVm { get; set; }

        public bool IsModifyGameExercise { get; set; }

        public string PaperId;

        public string TemplateSwfPath;

        public string Titile = string.Empty;

        public string GameId = string.Empty;


        /// <summary>
        /// When an edit is open, the pager is put back on the selected level's stored page and
        /// recomputed, which undoes the page change. Otherwise the level is rebound at the pager's
        /// new page. A single level is bound whether or not it is selected. If several levels are
        /// flagged, each is bound in turn and the last one's questions stay displayed.
        /// </summary>
        private void Pager_OnEventPaging(EventPagingArg e)
        {
            if (GetQuestionEditStats())
            {
                foreach (var paperLevel in PublishGameExerciseVm.Paper.paperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        PagerCtrl.PageIndex = paperLevel.PageIndex;
                        var leveledQuestionCount =
                            PublishGameExerciseVm.Paper.LevelQuestions.Count(
                                question => question.LevelId == paperLevel.levelOrder);
                        PagerCtrl.PagingProcess(leveledQuestionCount);
                        break;
                    }
                }
                return;
            }
            // With no view model, paper or levels, the pager is reset to zero pages.
            if (PublishGameExerciseVm == null || PublishGameExerciseVm.Paper == null || PublishGameExerciseVm.Paper.paperLevelList == null || PublishGameExerciseVm.Paper.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            if (PublishGameExerciseVm.Paper.paperLevelList.Count == 1)
            {
                BindData(PublishGameExerciseVm.Paper.paperLevelList[0]);
            }
            else
            {
                foreach (var paperLevel in PublishGameExerciseVm.Paper.paperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        BindData(paperLevel);
                    }
                }
            }
            // The edit area is scrolled to the top so a new page starts at its first question.
            if (MyPaperEdit != null && (MyPaperEdit.scrollviewer as ScrollViewer) != null)
            {
                (MyPaperEdit.scrollviewer as ScrollViewer).ScrollToTop();
            }
        }

        /// <summary>
        /// Always restarts at page 1 and binds the first selected level, falling back to the first
        /// level in the list.
        /// </summary>
        public void SetPagerInfo()
        {
            PublishGameExerciseVm = DataContext as PublishGameExerciseViewModel;
            PagerCtrl.PageIndex = 1;

            if (PublishGameExerciseVm == null || PublishGameExerciseVm.Paper == null || PublishGameExerciseVm.Paper.paperLevelList == null || PublishGameExerciseVm.Paper.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }
            var selectedList = PublishGameExerciseVm.Paper.paperLevelList.Where(o => o.IsSelectLeveled).ToList();
            if (!selectedList.Any())
            {
                BindData(PublishGameExerciseVm.Paper.paperLevelList[0]);
                return;
            }
            BindData(selectedList[0]);
        }

        /// <summary>
        /// The pager's PageCount and PagingProcess both receive the level's question count. The
        /// page shown is then written back to the level so that selecting the level again restores
        /// it.
        /// </summary>
        public void BindData(PaperLevel paperLevel)
        {
            if (PublishGameExerciseVm == null || PublishGameExerciseVm.Paper == null) return;

            var leveledQuestionCount = PublishGameExerciseVm.Paper.LevelQuestions.Count(question => question.LevelId == paperLevel.levelOrder);
            PagerCtrl.PageCount = leveledQuestionCount;
            PagerCtrl.PagingProcess(leveledQuestionCount);

            if (PublishGameExerciseVm.Paper.DisplayQuestions == null)
            {
                PublishGameExerciseVm.Paper.DisplayQuestions = new ObservableCollection<Question>();
            }
            // The display list is cleared first, because SetQuestionDisplay only appends.
            PublishGameExerciseVm.Paper.DisplayQuestions.Clear();
            SetQuestionDisplay(paperLevel, this.PagerCtrl.PageIndex, PagerCtrl.PageSize);
            paperLevel.PageIndex = PagerCtrl.PageIndex;
        }

        /// <summary>
        /// Counts only this level's questions as it walks LevelQuestions in order, so count is the
        /// 1-based position within the level. Positions in ((page-1)*size, page*size] are shown;
        /// for example, with size 5 and page 2, positions 6 to 10 are shown.
        /// </summary>
        public void SetQuestionDisplay(PaperLevel paperLevel, int pagerIndex, int pagerSize)
        {
            if (PublishGameExerciseVm == null || PublishGameExerciseVm.Paper == null) return;
            int count = 0;
            var leveledQuestionCount = PublishGameExerciseVm.Paper.LevelQuestions.Where(o => o.LevelId == paperLevel.levelOrder).ToList().Count;
            // If the page starts past the level's last question, it steps back one page. For
            // example, 10 questions, size 5 and page 3 give 10 <= 10, so page 2 is shown. It only
            // steps back once.
            if (leveledQuestionCount <= (pagerIndex - 1) * pagerSize)
            {
                pagerIndex--;
            }
            foreach (var question in PublishGameExerciseVm.Paper.LevelQuestions)
            {
                if (question.LevelId == paperLevel.levelOrder)
                {
                    count++;
                    if (count > (pagerIndex - 1) * pagerSize && count <= pagerIndex * pagerSize)
                    {
                        // The number is the position within the level, formatted with the
                        // invariant culture so the digits do not depend on locale.
                        question.questionsequence = count.ToString(CultureInfo.InvariantCulture);
                        PublishGameExerciseVm.Paper.DisplayQuestions.Add(question);
                    }
                }
            }

        }

        /// <summary>
        /// Raised for the select-question button unless an edit is in progress.
        /// </summary>
        public event RoutedEventHandler OnButtonSelectQuestion;

        private void ButtonSelectQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            if (GetQuestionEditStats())
            {
                // Marking the event handled stops it routing further while the edit prompt is
                // shown.
                e.Handled = true;
                return;
            }
            if (OnButtonSelectQuestion != null)
            {
                OnButtonSelectQuestion(sender, e);
            }
        }

        public event RoutedEventHandler OnButtonCancel;

        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnButtonCancel != null)
            {
                OnButtonCancel(sender, e);
            }
        }

        /// <summary>
        /// Searches the visual children of MyPaperEdit for a UserControl whose runtime type name is
        /// exactly "PublishQuestionControl". Finding one means a question is open for editing: a
        /// modal prompt is shown and true is returned at the first match. Because the prompt is a
        /// side effect, each call on a true result shows it again.
        /// </summary>
        public bool GetQuestionEditStats()
        {
            var childObjectsList = VisualTreeUtils.GetChildObjects<UserControl>(MyPaperEdit, "");
            if (childObjectsList != null)
            {
                foreach (var userControl in childObjectsList)
                {
                    if (userControl.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                            MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ModelDialog);
                        return true;
                    }
                }
            }
            return false;
        }

        public void ScrollToLeftEnd()
        {
        }

        /// <summary>
        /// The clicked Border's DataContext is the PaperLevel it displays. Every level is cleared
        /// before the clicked one is set, so at most one level stays selected.
        /// </summary>
        private void GameExerciseLayerControl_OnOnBdLayerMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (GetQuestionEditStats())
            {
                e.Handled = true;
                return;
            }

            if (PublishGameExerciseVm == null || PublishGameExerciseVm.Paper == null) return;
            var border = sender as Border;
            if (border == null) return;

            PaperLevel leveled = border.DataContext as PaperLevel;
            if (leveled == null) return;

            if (PublishGameExerciseVm.Paper.paperLevelList == null) return;
            foreach (var paperLevel in PublishGameExerciseVm.Paper.paperLevelList)
            {
                paperLevel.IsSelectLeveled = false;
            }
            leveled.IsSelectLeveled = true;

            SetDisplayQuestions(leveled);
        }

        /// <summary>
        /// Unlike BindData, this restores the level's saved page into the pager before paging,
        /// using page 1 when none has been stored (PageIndex &lt;= 0). It expects
        /// PublishGameExerciseVm to be set, which the mouse-down handler checks before calling.
        /// </summary>
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            if (PublishGameExerciseVm.Paper == null) return;
            if (PublishGameExerciseVm.Paper.DisplayQuestions == null)
            {
                PublishGameExerciseVm.Paper.DisplayQuestions = new ObservableCollection<Question>();
            }
            PublishGameExerciseVm.Paper.DisplayQuestions.Clear();
            var leveledQuestionCount =
                PublishGameExerciseVm.Paper.LevelQuestions.Count(
                    question => question.LevelId == leveled.levelOrder);
            if (leveled.PageIndex <= 0)
            {
                leveled.PageIndex = 1;
            }
            PagerCtrl.PageIndex = leveled.PageIndex;
            PagerCtrl.PageCount = leveledQuestionCount;
            PagerCtrl.PagingProcess(leveledQuestionCount);

            SetQuestionDisplay(leveled, leveled.PageIndex, PagerCtrl.PageSize);
        }

        /// <summary>
        /// Forwards the messenger's reference notification to the view model.
        /// </summary>
        private void DragResourceComplate()
        {
            PublishGameExerciseVm.DragResourceComplate();
        }

        /// <summary>
        /// Forwards the application-wide mouse-up notification to the view model.
        /// </summary>
        private void GlobleMouseUp()
        {
            PublishGameExerciseVm.MouseUp();
        }

        /// <summary>
        /// Cancel only checks EditCheckBox and does not apply any score changes.
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            EditCheckBox.IsChecked = true;
        }

        /// <summary>
        /// Score changes are applied through the view model before EditCheckBox is checked, the
        /// same end state that Cancel reaches.
        /// </summary>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            if (PublishGameExerciseVm != null)
            {
                PublishGameExerciseVm.ModifyQuestionsScore();
            }
            EditCheckBox.IsChecked = true;
        }
    }
}
