/*
 * Code-behind for a paper-editing view that shows one page of a paper level's questions and lets
 * the user reorder, delete and edit them in place. The page list is this control's DataContext,
 * while the whole paper (AllQuestionList, DisplayQuestions and paperLevelList) is read through
 * GetPaperModel from the view model on the ancestor Grid named GdPaper. Each reorder or delete
 * changes both the paper-wide list and the page, then renumbers the page with
 * ComputeQuestionSequence. Editing swaps a question's QuestionDetailControl for an editor control
 * from the question service and shows the CanvasCtrl overlay. BtnOk hands the editor to the
 * service with PaperQuestionEditSave as its callback, while BtnCancel, SetQuestionEditStatus and
 * the messenger handler swap the editor out again. Sequence numbers are 1-based positions within a
 * level across pages, so most index arithmetic converts between them and page slots using
 * PageSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.CustomControls.Paper;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using RalmeNix.UIResources.Controls;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM;
using System.Collections.ObjectModel;
using MelroRex.LaunchUtils;
using System.Globalization;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// PaperEdit.xaml 的交互逻辑
    /// </summary>
    public partial class PaperEdit : UserControl
    {
        /// <summary>
        /// Page of questions shown by itemsPaper. It is reassigned from DataContext before deletes
        /// and reorders, and from the paper's DisplayQuestions in ScrollToQuestion, so it only
        /// reflects the last of those assignments.
        /// </summary>
        public ObservableCollection<GetQuestionDetailResp.Question> Questions;
        private Button btnEdit;
        /// <summary>
        /// qsDetailCtrl, gdQuestion and qsEditCtrl are filled in BtnOk_OnClick with the detail
        /// view, its gdquestion grid and the editor, so that PaperQuestionEditSave can remove the
        /// editor and show the detail view again.
        /// </summary>
        private QuestionDetailControl qsDetailCtrl;
        private Grid gdQuestion;
        private UserControl qsEditCtrl;
        /// <summary>
        /// Code of the question currently being edited. PaperQuestionEditSave falls back to it when
        /// the saved question's code has no match, and it is reset to empty on cancel and after a
        /// save.
        /// </summary>
        private string editQuestionCode = "";

        public Action QuestionEditSave { get; set; }

        /// <summary>
        /// Questions per page, used to turn a level-wide sequence into a page slot: slot = sequence
        /// - (PageIndex - 1) * PageSize - 1, e.g. sequence 14 on page 2 with 10 per page is slot 3.
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(PaperEdit),
                                        new PropertyMetadata(Pager.DefaultPageSize));

        public Visibility IsEidtVisibility
        {
            get { return (Visibility)GetValue(IsEidtVisibilityProperty); }
            set { SetValue(IsEidtVisibilityProperty, value); }
        }

        public static DependencyProperty IsEidtVisibilityProperty =
            DependencyProperty.Register("IsEidtVisibility", typeof(Visibility), typeof(PaperEdit),
                                        new PropertyMetadata(Visibility.Visible));

        public PaperEdit()
        {
            InitializeComponent();
            this.Unloaded += PaperEdit_Unloaded;
            // Registers CanvalCtrlVisiibility for the hide-OK-and-cancel message with this control
            // as recipient, so that message reverts any open editor on this page and hides the
            // overlay.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(AddinService.Message.PaperMsg.MSG_HIDEOKANDCANCELCTRL, CanvalCtrlVisiibility, this);
         
        }

        void PaperEdit_Unloaded(object sender, RoutedEventArgs e)
        {

            // On unload, clears the correction menus' content and style through
            // DisposeAiMenuButton.
            DisposeAiMenuButton();
        }

        /// <summary>
        /// 试题上移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveUp_OnClick(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the question of its item-template row; a row
            // without one is ignored.
            var button = (Button)sender;
            var questionDetail = button.DataContext as GetQuestionDetailResp.Question;
            if (questionDetail == null)
            {
                return;
            }
            var paper = GetPaperModel();
            if (paper == null || paper.paperLevelList == null) return;
            // questionsequence is the level-wide number, not the page slot: with 10 per page, the
            // first question on page 2 holds 11 and can still move up to 10, which lies on page 1.
            var rankNum = System.Convert.ToInt32(questionDetail.questionsequence);
            // Sequence 1 is the level's first question, so there is nothing above it to swap with.
            if (rankNum - 1 <= 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_TheFirstQuestionCannotMoveUp, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // The target is one number lower; ChangeSequence decides whether that number is on
            // this page or on another.
            ChangeSequence(paper, questionDetail, rankNum, rankNum - 1);
        }

        /// <summary>
        /// 试题下移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveDown_OnClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var questionDetail = button.DataContext as GetQuestionDetailResp.Question;
            var paper = GetPaperModel();
            if (paper == null || paper.paperLevelList == null) return;
            int order = System.Convert.ToInt32(questionDetail.questionsequence);

            // The upper bound is the number of questions in this level across the whole paper, not
            // on the page; e.g. with 23 questions in the level, sequence 23 cannot move down.
            var questionCount = paper.AllQuestionList.Where(o => o.LevelId == questionDetail.LevelId).ToList().Count;
            if (order + 1 > questionCount)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_TheLastQuestionCannotMoveDown, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            ChangeSequence(paper, questionDetail, order, order + 1);
        }


        /// <summary>
        /// 更正顺序后 更新排序
        /// </summary>
        /// <param name="newQuestion"></param>
        /// <param name="questionDetail"></param>
        void UpdateQuestionNumber(GetQuestionDetailResp.Question newQuestion, GetQuestionDetailResp.Question questionDetail)
        {
            // Moves questionDetail (the clicked question) in AllQuestionList into the slot
            // currently held by newQuestion (the question at the target sequence); Move shifts the
            // items in between. E.g. with codes A,B,C,D at 0..3, clicking D with target B gives
            // oldIndex 1 and newIndex 3, and the order becomes A,D,B,C.
            try
            {
                var paper = GetPaperModel();
                if (paper == null)
                {
                    return;
                }
                // Both lookups go by questioncode and take the first match; a code that is not
                // found leaves its index at 0.
                var oldList = paper.AllQuestionList.Where(o => o.questioncode == newQuestion.questioncode).ToList();
                int oldIndex = 0;
                if (oldList.Count > 0)
                {
                    oldIndex = paper.AllQuestionList.IndexOf(oldList[0]);
                }
                var newList = paper.AllQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                int newIndex = 0;
                if (newList.Count > 0)
                {
                    newIndex = paper.AllQuestionList.IndexOf(newList[0]);
                }
                paper.AllQuestionList.Move(newIndex, oldIndex);
            }
            catch (Exception ex)
            {
                // Failures are only logged; ChangeSequence still reorders the page list after this
                // returns.
                Log.Write(Log.LogType.Error, "试题上移、下移失败", "详细信息：" + ex);
            }
        }

        /// <summary>
        /// 删除试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveDel_OnClick(object sender, RoutedEventArgs e)
        {
            // Asks first; only a Cancel result aborts, and any other result goes ahead with the
            // delete.
            if (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_ConfirmDeleteQuestion,
                                      MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Cancel)
            {
                return;
            }
            var button = (Button)sender;
            var questionDetail = button.DataContext as GetQuestionDetailResp.Question;
            if (questionDetail == null)
            {
                return;
            }
            // The page collection comes from DataContext; without it nothing is removed.
            Questions = DataContext as ObservableCollection<GetQuestionDetailResp.Question>;
            if (Questions == null)
            {
                return;
            }
            // Nearest Grid ancestor of Paper, with no name filter; its Parent is used below as the
            // PaperDetailsControl to rebind.
            var gdPaper = VisualTreeUtils.GetParentObject<Grid>(Paper, "");
            if (gdPaper == null)
            {
                return;
            }
            var paper = GetPaperModel();
            if (paper == null || paper.paperLevelList == null || paper.AllQuestionList == null) return;
            List<GetQuestionDetailResp.Question> removeQuetionList;
            // Matches by questionid when it is set, otherwise by questioncode. Every match is
            // removed from AllQuestionList, so duplicates go too.
            if (!string.IsNullOrEmpty(questionDetail.questionid))
            {
                removeQuetionList = paper.AllQuestionList.Where(o => o.questionid == questionDetail.questionid).ToList();
            }
            else
            {
                removeQuetionList = paper.AllQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
            }
            if (removeQuetionList.Any())
            {
                foreach (var detail in removeQuetionList)
                {
                    paper.AllQuestionList.Remove(detail);
                }
            }
            // The page list removes the clicked instance itself, by reference.
            Questions.Remove(questionDetail);
            // Finds the question's level to get its PageIndex, or numbers the page as page 1 when
            // no level matches. E.g. deleting one of ten questions on page 3 with 10 per page
            // renumbers the remaining nine from 21 to 29.
            var paperLevelList = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
            if (paperLevelList.Any())
            {
                ComputeQuestionSequence(Questions, paperLevelList[0].PageIndex);
            }
            else
            {
                ComputeQuestionSequence(Questions, 1);
            }
            if (paperLevelList.Any())
            {
                var paperDetailsControl = gdPaper.Parent as PaperDetailsControl;
                if (paperDetailsControl == null)
                {
                    return;
                }
                // Rebinds the level through the hosting PaperDetailsControl; if the parent is not
                // one, the method returns here and the view model below is not updated.
                paperDetailsControl.BindData(paperLevelList[0]);
            }
            // Tag carries the view model. SetSelectLevelInfo is called, and the first
            // TempQuestionList entry with the same id, or the same code when the id is empty, is
            // dropped.
            if (Tag is PaperDetailsControlViewModel)
            {
                var viewModel = Tag as PaperDetailsControlViewModel;
                viewModel.SetSelectLevelInfo();
                if (viewModel.TempQuestionList != null)
                {
                    var tempQuestionList = viewModel.TempQuestionList.Where(o => o.questionid == questionDetail.questionid).ToList();
                    if (string.IsNullOrEmpty(questionDetail.questionid))
                        tempQuestionList = viewModel.TempQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                    if (tempQuestionList.Count > 0)
                    {
                        viewModel.TempQuestionList.Remove(tempQuestionList[0]);
                    }

                }

            }
        }

        /// <summary>
        /// Writes level-wide numbers onto the page in its current order: number = index + 1 +
        /// (pagerIndex - 1) * PageSize, e.g. 10 per page on page 3 gives 21, 22, and so on. An
        /// empty collection is left as is. The invariant culture keeps the digits plain so
        /// Convert.ToInt32 can read them back.
        /// </summary>
        public void ComputeQuestionSequence(ObservableCollection<GetQuestionDetailResp.Question> questions, int pagerIndex)
        {
            for (int i = 0; i < questions.Count; i++)
            {
                questions[i].questionsequence = (i + 1 + (pagerIndex - 1) * PageSize).ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// 编辑试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMoveEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Only one editor at a time: if a PublishQuestionControl already sits inside Paper,
            // the user is told to save it first and nothing else happens.
            var questionControl = Paper.GetChildObjects<UserControl>("");
            if (questionControl != null)
            {
                foreach (var control in questionControl)
                {
                    if (control.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_EditQuestionNeedSave, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                }
            }
            // The handler only works for AiButton senders; btnEdit is then used to find the item's
            // grid and its button panel.
            btnEdit = sender as AiButton;
            if (btnEdit == null)
            {
                return;
            }
            // gdquestion is the item template's grid, which holds the detail view and, while
            // editing, the editor as well.
            var gdquestion = VisualTreeUtils.GetParentObject<Grid>(btnEdit, "gdquestion");
            if (gdquestion == null)
            {
                return;
            }

            var questionDetailControl = gdquestion.GetChildObject<QuestionDetailControl>("");
            if (questionDetailControl == null)
            {
                return;
            };
            var questionDetail = questionDetailControl.DataContext as GetQuestionDetailResp.Question;
            if (questionDetail == null)
            {
                return;
            }
            // Questions whose isAllowEdit is "0" are left untouched, with no message shown.
            if (questionDetail.isAllowEdit == "0")
            {
                return;
            }
            // Hides the read-only view and flags the question. editQuestionCode lets the save
            // callback find this row even if the saved question comes back with another code.
            questionDetailControl.Visibility = Visibility.Collapsed;

            questionDetail.IsQuestionEdit = true;
            editQuestionCode = questionDetail.questioncode;
            // The editor is given the object returned by CopyObject rather than the bound
            // question. Its last-but-one flag is true when the question has no questionid.
            var tempCopyQuestion = questionDetail.CopyObject<GetQuestionDetailResp.Question>();
            AddinService.Interface.Question.Service.IQuestionService questionService = AddinService.Interface.CoreService.QuestionFactory.GetQuestionService();
            var questionControl2 = questionService.ShowQuestionControl(QuestionType.QuestionPaperAdd,
                                                                     tempCopyQuestion, false, new List<GetGameTemplateRsp.QuestionRule>(), true, string.IsNullOrEmpty(questionDetail.questionid), false);
            // The editor goes into row 1, column 2 of gdquestion. The button panel
            // StkQuestionEditCtrl is then removed and re-added at row 0 spanning four columns,
            // which also places it after the editor in child order.
            Grid.SetRow(questionControl2, 1);
            Grid.SetColumn(questionControl2, 2);
            gdquestion.Children.Add(questionControl2);
            var stack = VisualTreeUtils.GetParentObject<StackPanel>(btnEdit, "StkQuestionEditCtrl");
            if (stack != null)
            {
                gdquestion.Children.Remove(stack);
                Grid.SetRow(stack, 0);
                Grid.SetColumn(stack, 0);
                Grid.SetColumnSpan(stack, 4);
                gdquestion.Children.Add(stack);
            }
            if (Tag is PaperDetailsControlViewModel)
            {
                var viewModel = Tag as PaperDetailsControlViewModel;
                viewModel.IsNowQuestionEdit = true;
            }
            // Shows the OK/cancel overlay 10 units above the editor's top, measured in
            // scrollviewer coordinates; scrollviewer_ScrollChanged keeps it aligned after that.
            CanvasCtrl.Visibility = Visibility.Visible;
            var point = questionControl2.TransformToAncestor(scrollviewer).Transform(new Point(0, 0));
            CanvasCtrl.Margin = new Thickness(0, point.Y - 10, 0, 0);
        }
       
        public void SetDisplayQuestions(PaperList paper)
        {
            // The level used is the level of the shown questions.
            string leveled = "0";
            // Reads the first level of the Tag view model's paper before the null checks below;
            // that value is replaced whenever DisplayQuestions has items.
            if (Tag is PaperDetailsControlViewModel)
            {
                var viewModel = Tag as PaperDetailsControlViewModel;
                leveled = viewModel.PaperInfo.paperLevelList[0].levelOrder;
            }
            if (paper == null || paper.paperLevelList == null || paper.AllQuestionList == null) return;
          
            // Only a non-empty page is renumbered, using the PageIndex of the level of its first
            // question, or page 1 when that level is not in paperLevelList. E.g. PageIndex 2 with
            // 10 per page numbers the page 11, 12, and so on.
            if (paper.DisplayQuestions.Count > 0)
            {
                leveled = paper.DisplayQuestions[0].LevelId;
                var paperList = paper.paperLevelList.Where(o => o.levelOrder == leveled).ToList();
                if (paperList.Any())
                {
                    ComputeQuestionSequence(paper.DisplayQuestions,paperList[0].PageIndex);
                }
                else
                {
                    ComputeQuestionSequence(paper.DisplayQuestions,1);
                }
            }
        }

        /// <summary>
        /// Keeps the overlay beside the open editor while scrolling. The editor's top Y is taken in
        /// scrollviewer coordinates. If the editor ends above the viewport (Y + height &lt;= 0) or
        /// starts below itemsPaper's height, the overlay is hidden. If its top is scrolled above
        /// the viewport, the overlay pins at 10; otherwise it follows Y. E.g. Y = -40 with height
        /// 300 pins the overlay at 10, and Y = 120 places it at 120.
        /// </summary>
        private void scrollviewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var questionControl = this.GetChildObjects<UserControl>("");
            if (questionControl == null) return;
            foreach (var control in questionControl)
            {
                if (control.GetType().Name == "PublishQuestionControl")
                {
                    var point = control.TransformToAncestor(scrollviewer).Transform(new Point(0, 0));
                    if (point.Y + control.ActualHeight <= 0 || point.Y > itemsPaper.ActualHeight)
                    {
                        CanvasCtrl.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (point.Y <= 0)
                        {
                            CanvasCtrl.Margin = new Thickness(0, 10, 0, 0);
                        }
                        else
                        {
                            CanvasCtrl.Margin = new Thickness(0, point.Y, 0, 0);
                        }
                        CanvasCtrl.Visibility = Visibility.Visible;
                    }

                }
            }
        }

        /// <summary>
        /// 编辑试题ok
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Scans each item container; items without a generated container are skipped, as are
            // rows that have no editor.
            for(int index = 0; index < itemsPaper.Items.Count; index ++)
            {
                var obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null) continue;
                var contentPresenter = obj as ContentPresenter;
                if (contentPresenter == null) continue;
                var dataTemplate = contentPresenter.ContentTemplate;
                if (dataTemplate == null) continue;
                // gdquestion is looked up by name inside each item's template instance.
                var gdquestion = dataTemplate.FindName("gdquestion", contentPresenter) as Grid;
                if (gdquestion == null) continue;
                var questionControl = gdquestion.GetChildObjects<UserControl>("");
                if (questionControl == null) continue;
                UserControl publishqs = null;
                foreach (var control in questionControl)
                {
                    if (control.GetType().Name == "PublishQuestionControl")
                    {
                        publishqs = control;
                        break;
                    }
                }

                if (publishqs == null) continue;
                var detailControl = gdquestion.GetChildObject<QuestionDetailControl>("");
                if (detailControl == null)
                {
                    continue;
                }
                // The detail view stays hidden here; PaperQuestionEditSave shows it again when the
                // save callback runs.
                detailControl.Visibility = Visibility.Collapsed;
                detailControl.CorrectButtonVisibility = Visibility.Collapsed;
                AddinService.Interface.Question.Service.IQuestionService questionService = AddinService.Interface.CoreService.QuestionFactory.GetQuestionService();
                if (questionService != null)
                {
                    var iquestionService = questionService;
                    // If the editor lacks knowledge points, the user is told and the loop ends
                    // with return, so later rows are not saved either.
                    bool isKnow = iquestionService.IsQuestionLackOfKnowledge(publishqs);
                    if (isKnow)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SetQuestionKnowledge, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                    // PaperQuestionEditSave is wired as the service's callback before the save is
                    // started.
                    iquestionService.OnPaperQuestionEdit = PaperQuestionEditSave;
                    iquestionService.PaperQuetsionEditSave(publishqs);
                    // These fields are assigned after the save call returns and hold the last row
                    // processed; PaperQuestionEditSave uses them to swap the editor out.
                    qsDetailCtrl = detailControl;
                    gdQuestion = gdquestion;
                    qsEditCtrl = publishqs;
                }
            }
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Discards every open editor without saving. It removes each PublishQuestionControl,
            // shows the detail view again, clears IsQuestionEdit, hides the overlay and clears
            // editQuestionCode.
            for(int index = 0; index < itemsPaper.Items.Count; index ++)
            {
                var obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null) continue;
                var contentPresenter = obj as ContentPresenter;
                if (contentPresenter == null) continue;
                var dataTemplate = contentPresenter.ContentTemplate;
                if (dataTemplate == null) continue;
                var gdquestion = dataTemplate.FindName("gdquestion", contentPresenter) as Grid;
                if (gdquestion == null) continue;
                var questionControl = gdquestion.GetChildObjects<UserControl>("");
                if (questionControl == null) continue;
                UserControl publishqs = null;
                foreach (var control in questionControl)
                {
                    if (control.GetType().Name == "PublishQuestionControl")
                    {
                        publishqs = control;
                        break;
                    }
                }
                if (publishqs == null) continue;
                var detailControl = gdquestion.GetChildObject<QuestionDetailControl>("");
                if (detailControl == null)
                {
                    continue;
                }
                detailControl.CorrectButtonVisibility = Visibility.Collapsed;
                gdquestion.Children.Remove(publishqs);
                detailControl.Visibility = Visibility.Visible;
                var questionDetail = detailControl.DataContext as GetQuestionDetailResp.Question;
                if (questionDetail == null)
                {
                    continue;
                }
                questionDetail.IsQuestionEdit = false;
                CanvasCtrl.Visibility = Visibility.Collapsed;
                editQuestionCode = "";
            }
        }

        /// <summary>
        /// Messenger handler for the hide message. It reverts the editors the same way a cancel
        /// does, then hides the overlay even when no editor was found.
        /// </summary>
        public void CanvalCtrlVisiibility()
        {
            SetQuestionEditStatus();
            CanvasCtrl.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Same revert as BtnCancel_OnClick, but it skips presenters that are not loaded, leaves
        /// editQuestionCode as it is, and logs failures row by row so one bad row does not stop the
        /// rest.
        /// </summary>
        private void SetQuestionEditStatus()
        {
            for (int index = 0; index < itemsPaper.Items.Count; index++)
            {
                var obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null) continue;
                try
                {
                    var contentPresenter = obj as ContentPresenter;
                    if (contentPresenter == null) continue;
                    if (!contentPresenter.IsLoaded) continue;//在数据发生变化的时候 可以把没用的过滤掉
                    var dataTemplate = contentPresenter.ContentTemplate;
                    if (dataTemplate == null) continue;
                    var gdquestion = dataTemplate.FindName("gdquestion", contentPresenter) as Grid;
                    if (gdquestion == null) continue;
                    var questionControl = gdquestion.GetChildObjects<UserControl>("");
                    if (questionControl == null) continue;
                    UserControl publishqs = null;
                    foreach (var control in questionControl)
                    {
                        if (control.GetType().Name == "PublishQuestionControl")
                        {
                            publishqs = control;
                            break;
                        }
                    }
                    if (publishqs == null) continue;
                    var detailControl = gdquestion.GetChildObject<QuestionDetailControl>("");
                    if (detailControl == null)
                    {
                        continue;
                    }
                    detailControl.CorrectButtonVisibility = Visibility.Collapsed;
                    gdquestion.Children.Remove(publishqs);
                    detailControl.Visibility = Visibility.Visible;
                    var questionDetail = detailControl.DataContext as GetQuestionDetailResp.Question;
                    if (questionDetail == null)
                    {
                        continue;
                    }
                    questionDetail.IsQuestionEdit = false;
                    CanvasCtrl.Visibility = Visibility.Collapsed;
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace.ToString(CultureInfo.InvariantCulture), "设置试题编辑状态失败");
                }
            }
        }

        /// <summary>
        /// 试卷试题编辑
        /// </summary>
        /// <param name="parameter"></param>
        public void PaperQuestionEditSave(object parameter)
        {
            // Replaces the edited question in both AllQuestionList and DisplayQuestions at the
            // same positions, then renumbers the page. The parameter's type picks the path; paper
            // may be null, and each path checks it before touching the lists.
            var paper = GetPaperModel();
            if (parameter is QuestionParam)
            {//单题保存

                // Single-question save: the question is reloaded from the paper service by
                // QuestionId, and IsModify is carried over from the parameter.
                var questionParam = parameter as QuestionParam;

                var questionDetail = AddinService.Interface.CoreService.PaperFactory.GetPaperService.GetQuestionDetail(questionParam.QuestionId).question;
                questionDetail.IsModify = questionParam.IsModify;
                if (paper != null && paper.AllQuestionList != null)
                {
                    // Looks up the reloaded code first and falls back to editQuestionCode, so a
                    // code that changed on save still finds the old row.
                    var list = paper.AllQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                    if (list.Count <= 0)
                    {
                        list = paper.AllQuestionList.Where(o => o.questioncode == editQuestionCode).ToList();
                    }
                    var displayList = paper.DisplayQuestions.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                    if (displayList.Count <= 0)
                    {
                        displayList = paper.DisplayQuestions.Where(o => o.questioncode == editQuestionCode).ToList();
                    }
                    if (list.Count > 0)
                    {
                        // Keeps the old LevelId and sequence, then removes the old object and
                        // inserts the new one at the same index in each list; e.g. old at
                        // AllQuestionList index 7 and page index 2 leaves the new object at 7 and
                        // 2. The row must also be on the shown page, because displayList[0] is
                        // indexed directly.
                        var index = paper.AllQuestionList.IndexOf(list[0]);
                        var displayIndex = paper.DisplayQuestions.IndexOf(displayList[0]);
                        questionDetail.LevelId = list[0].LevelId;
                        questionDetail.questionsequence = list[0].questionsequence;
                        paper.AllQuestionList.Remove(list[0]);
                        paper.DisplayQuestions.Remove(displayList[0]);
                        paper.DisplayQuestions.Insert(displayIndex, questionDetail);
                        paper.AllQuestionList.Insert(index, questionDetail);
                        if (paper.DisplayQuestions == null)
                        {
                            paper.DisplayQuestions = new ObservableCollection<GetQuestionDetailResp.Question>();
                        }
                        SetDisplayQuestions(paper);
                    }

                }
            }
            else if (parameter is List<GetQuestionAddReq.Questionlist>)
            {
                // List save: element 0 becomes the question shown in the paper and element 1 the
                // entry kept in TempQuestionList, so the list needs at least two items.
                var list = parameter as List<GetQuestionAddReq.Questionlist>;
                var tempQuestion = QuestionModelConverter.AddQuestionConvertQuestionDetail(list[1]);
                var questionDetail = QuestionModelConverter.AddQuestionConvertQuestionDetail(list[0]);
                tempQuestion.IsQuestionEdit = false;
                questionDetail.IsQuestionEdit = false;
                // Validation errors show the error image on both objects and append each message
                // plus CRLF to both tooltips, e.g. two errors add "e1\r\ne2\r\n". With no errors
                // the image stays collapsed.
                var errDetailError = AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionDetailValidation(questionDetail);
                questionDetail.ErrImageVisibility = Visibility.Collapsed;
                if (errDetailError != null && errDetailError.Count > 0)
                {
                    questionDetail.ErrImageVisibility = Visibility.Visible;
                    tempQuestion.ErrImageVisibility = Visibility.Visible;
                    foreach (var error in errDetailError)
                    {
                        tempQuestion.ErrToolTip += error + "\r\n";
                        questionDetail.ErrToolTip += error + "\r\n";
                    }
                }
                if (paper != null && paper.AllQuestionList != null)
                {
                    // Matching here is by code only, and the matched object is also used to find
                    // the index in DisplayQuestions.
                    var matchingQuestions = paper.AllQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                    //编辑不能在跨级  所以姐姐和展示是一样的 试卷类型的题 也不能跨级
                    if (matchingQuestions.Count > 0)
                    {
                        var index = paper.AllQuestionList.IndexOf(matchingQuestions[0]);
                        var displayIndex = paper.DisplayQuestions.IndexOf(matchingQuestions[0]);
                        questionDetail.LevelId = matchingQuestions[0].LevelId;
                        questionDetail.questionsequence = matchingQuestions[0].questionsequence;
                        paper.AllQuestionList.Remove(matchingQuestions[0]);
                        paper.DisplayQuestions.Remove(matchingQuestions[0]);
                        paper.DisplayQuestions.Insert(displayIndex, questionDetail);
                        paper.AllQuestionList.Insert(index, questionDetail);
                        if (paper.DisplayQuestions == null)
                        {
                            paper.DisplayQuestions = new ObservableCollection<GetQuestionDetailResp.Question>();
                        }
                        SetDisplayQuestions(paper);
                    }


                    // The view model's TempQuestionList is created if null. The first entry with
                    // tempQuestion's code is replaced; if none exists, tempQuestion is simply
                    // added. Either way tempQuestion takes the matched row's LevelId and sequence
                    // when a row was found.
                    if (Tag is PaperDetailsControlViewModel)
                    {
                        var viewModel = Tag as PaperDetailsControlViewModel;
                        if (viewModel.TempQuestionList == null)
                        {
                            viewModel.TempQuestionList = new List<GetQuestionDetailResp.Question>();
                        }
                        if (viewModel.TempQuestionList != null)
                        {
                            var tempList = viewModel.TempQuestionList.Where(o => o.questioncode == tempQuestion.questioncode).ToList();
                            if (tempList.Count > 0)
                            {
                                viewModel.TempQuestionList.Remove(tempList[0]);
                            }
                            if (matchingQuestions.Count > 0)
                            {
                                tempQuestion.LevelId = matchingQuestions[0].LevelId;
                                tempQuestion.questionsequence = matchingQuestions[0].questionsequence;
                            }
                            viewModel.TempQuestionList.Add(tempQuestion);
                        }
                    }
                }
            }
            // Common tail for both paths: swaps the editor out using the fields set in
            // BtnOk_OnClick, clears the edit state, hides the overlay and refreshes the view
            // model's level info.
            if (qsDetailCtrl != null && gdQuestion != null && qsEditCtrl != null)
            {
                gdQuestion.Children.Remove(qsEditCtrl);
                qsDetailCtrl.Visibility = Visibility.Visible;
            }
            editQuestionCode = "";
            CanvasCtrl.Visibility = Visibility.Collapsed;
            if (Tag is PaperDetailsControlViewModel)
            {
                var viewModel = Tag as PaperDetailsControlViewModel;
                viewModel.SetSelectLevelInfo();
            }
        }

        /// <summary>
        /// 更正顺势力
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRankSubmit_OnClick(object sender, RoutedEventArgs e)
        {
            // The question comes from the open CorrectButton menu's bdQuestion border. If several
            // menus are open, the last one in the walk wins; an open menu without that border ends
            // the handler.
            GetQuestionDetailResp.Question questionDetail = null;
            var correctBtns = this.GetChildObjects<AiMenuButton>("CorrectButton");
            if (correctBtns == null) return;
            foreach (var correctBtn in correctBtns)
            {
                if (correctBtn.IsOpen)
                {
                    var bd = VisualTreeUtils.GetParentObject<Border>(correctBtn, "bdQuestion");
                    if (bd == null)
                    {
                        return;
                    }
                    questionDetail = bd.DataContext as GetQuestionDetailResp.Question;

                }
            }
            if (questionDetail == null) return;
            var paper = GetPaperModel();
            if (paper == null || paper.paperLevelList == null) return;
            var paperLevel = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
            var questionCount = paper.AllQuestionList.Where(o => o.LevelId == questionDetail.LevelId).ToList().Count;
            // The typed number is in AiTxtSequence, found in the Grid two parents above the
            // clicked button.
            var btn = sender as AiButton;
            if (btn != null)
            {
                var border = btn.Parent as Border;
                if (border == null)
                {
                    return;
                }
                var gdPanel = border.Parent as Grid;
                if (gdPanel == null)
                {
                    return;
                }
                var textBox = gdPanel.GetChildObject<AiTextBox>("AiTxtSequence");
                if (textBox == null)
                {
                    return;
                }
                var str = textBox.Text;
                // Assigning Text replaces the OneWay binding, so the binding is set back to
                // questionsequence and the box shows the current number again, whatever was typed.
                textBox.Text = string.Empty;
                var ds = new Binding("questionsequence") { Mode = BindingMode.OneWay };
                textBox.SetBinding(TextBox.TextProperty, ds);
                // Checks in this order: empty, not an integer, not positive, beyond the level's
                // question count. E.g. with 23 questions in the level, "a", 0, -1 and 24 are all
                // rejected. Any rejection returns before the menus below are closed.
                if (string.IsNullOrEmpty(str))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_QuestionOrderContNull, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                int num;
                if (!int.TryParse(str, out num))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_QuestionOrderMustPositiveIntegers, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (num <= 0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_QuestionOrderCant0, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (num > questionCount)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_QuestionOrderError, MsgButton.Confirm, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                // Moves the question from its current sequence to the typed one, which may lie on
                // another page.
                int orderNum = System.Convert.ToInt32(questionDetail.questionsequence);
                ChangeSequence(paper, questionDetail, orderNum, num);
            }
            // After a processed submit, every correction menu is closed, not only the open one.
            var correctBtn1 = this.GetChildObjects<AiMenuButton>("CorrectButton");
            if (correctBtn1 == null) return;
            foreach (var correctBtn in correctBtn1)
            {
                correctBtn.IsOpen = false;
            }
        }

        /// <summary>
        /// Moves questionDetail from oldSequence to newSequence (both 1-based within its level) in
        /// AllQuestionList and on the page, then renumbers the page and scrolls to the question.
        /// paperLevelList[0] is read before any check, so the question's level must be in
        /// paperLevelList.
        /// </summary>
        private void ChangeSequence(PaperList paper, GetQuestionDetailResp.Question questionDetail, int oldSequence, int newSequence)
        {
            Questions = DataContext as ObservableCollection<GetQuestionDetailResp.Question>;
            if (Questions == null)
            {
                return;
            }
            var paperLevelList = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
            // The target is on this page when (PageIndex - 1) * PageSize < newSequence <=
            // PageIndex * PageSize. E.g. with 10 per page on page 2, moving 15 to 14 stays within
            // 11..20, so the page list moves slot 4 to slot 3.
            if (paperLevelList[0].PageIndex * PageSize >= newSequence && newSequence > (paperLevelList[0].PageIndex - 1) * PageSize)
            {
                var detaiOldQuestion = Questions[newSequence - (paperLevelList[0].PageIndex - 1) * PageSize - 1];//取到该位置的试题信息
                // The paper-wide list must move before the page list, because UpdateQuestionNumber
                // finds both questions by code in AllQuestionList and moves the clicked one into
                // the target's slot.
                UpdateQuestionNumber(detaiOldQuestion, questionDetail);
                Questions.Move(oldSequence - (paperLevelList[0].PageIndex - 1) * PageSize - 1, newSequence - (paperLevelList[0].PageIndex - 1) * PageSize - 1);

            }
            else
            {
                // Target off this page: the question at newSequence is read from the level's
                // questions in AllQuestionList, and the page list itself is not moved here.
                var detaiOldQuestion = paper.AllQuestionList.Where(o => o.LevelId == questionDetail.LevelId).ToList()[newSequence - 1];//取到该位置的试题信息
                UpdateQuestionNumber(detaiOldQuestion, questionDetail);
                // Uses GdPaper's Parent; if it is not a PaperDetailsControl, PageIndex stays
                // unchanged.
                var gdPaper = VisualTreeUtils.GetParentObject<Grid>(Paper, "GdPaper");
                var paperDetailsControl = gdPaper.Parent as PaperDetailsControl;

                if (paperDetailsControl != null && paperLevelList.Any())
                {
                    // Moving back before this page: new PageIndex = PageIndex - (PageIndex *
                    // PageSize - newSequence) / PageSize, using integer division. E.g. with 10 per
                    // page on page 3, newSequence 5 gives 3 - 25/10 = 1, 11 gives 3 - 19/10 = 2,
                    // and 10 gives 3 - 20/10 = 1.
                    if (newSequence - (paperLevelList[0].PageIndex - 1) * PageSize < 0) //重新排序后 小于该页题目的开始位置  比如15 16 17为第3页 重排后20题该第2页18 19 20 该页开始位置为该页第一题
                    {
                        if (((paperLevelList[0].PageIndex - 1) * PageSize - newSequence) % PageSize == 0)
                        {
                            paperLevelList[0].PageIndex = paperLevelList[0].PageIndex - (paperLevelList[0].PageIndex * PageSize - newSequence) / PageSize;
                        }
                        else
                        {
                            paperLevelList[0].PageIndex = paperLevelList[0].PageIndex - System.Convert.ToInt32(Math.Truncate(System.Convert.ToDouble((paperLevelList[0].PageIndex * PageSize - newSequence) / PageSize)));
                        }
                    }
                    else
                    {
                        // Moving forward, or to the last number of the previous page: PageIndex +
                        // (newSequence - PageIndex * PageSize) / PageSize, plus 1 when the offset
                        // from the page start is not a multiple of PageSize. E.g. with 10 per page
                        // on page 1, 25 gives 1 + 15/10 + 1 = 3 and 20 gives 1 + 10/10 = 2; on
                        // page 3, 20 gives 3 + (-10)/10 = 2.
                        if ((newSequence - (paperLevelList[0].PageIndex - 1) * PageSize) % PageSize == 0)
                        {
                            paperLevelList[0].PageIndex = paperLevelList[0].PageIndex + (newSequence - paperLevelList[0].PageIndex * PageSize) / PageSize;
                        }
                        else
                        {
                            paperLevelList[0].PageIndex = paperLevelList[0].PageIndex + System.Convert.ToInt32(Math.Truncate(System.Convert.ToDouble((newSequence - paperLevelList[0].PageIndex * PageSize) / PageSize))) + 1;
                        }
                    }
                    // The hosting control receives the level with its new PageIndex.
                    paperDetailsControl.SetDisplayQuestions(paperLevelList[0]);
                }
            }

            // Renumbers the collection taken from DataContext at the start, using the level's
            // PageIndex, which may have just been updated.
            if (paperLevelList.Any())
            {
                ComputeQuestionSequence(Questions, paperLevelList[0].PageIndex);
            }
            else
            {
                ComputeQuestionSequence(Questions, 1);
            }
            ScrollToQuestion(questionDetail);
        }

        /// <summary>
        /// Brings the moved question into view within DisplayQuestions: scrolls to the top for the
        /// first item, to the bottom for the last, and otherwise uses the container's offset inside
        /// itemsPaper as the vertical offset. UpdateLayout runs first so the containers reflect the
        /// new order. The middle case is queued at Background priority so it runs after pending
        /// layout, and an offset of 0 or less leaves the scroll unchanged.
        /// </summary>
        void ScrollToQuestion(GetQuestionDetailResp.Question questionDetail)
        {
            var paper = GetPaperModel();
            if (paper.DisplayQuestions == null || paper.DisplayQuestions.Count <= 0) return;
            Questions = paper.DisplayQuestions;
            if (Questions == null)
            {
                return;
            }
            UpdateLayout();
            var index = Questions.IndexOf(questionDetail);
            if (index < 0) return;
            if (index == 0)
            {
                scrollviewer.ScrollToTop();
            }
            else if (index == Questions.Count - 1)
            {

                scrollviewer.ScrollToBottom();
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var point = (itemsPaper.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement).TranslatePoint(new Point(0, 0), itemsPaper);
                    if (point.Y > 0)
                    {
                        scrollviewer.ScrollToVerticalOffset(point.Y);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background, null);
            }

        }

        /// <summary>
        /// 关闭更正菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMenuRankClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes every correction menu on this control, whichever one is open.
            var correctBtns = this.GetChildObjects<AiMenuButton>("CorrectButton");
            if (correctBtns == null) return;
            foreach (var correctBtn in correctBtns)
            {
                correctBtn.IsOpen = false;
            }
        }

        /// <summary>
        /// Returns the PaperInfo of the PaperDetailsControlViewModel set as DataContext on the
        /// ancestor Grid named GdPaper. It returns null when that grid is missing or its
        /// DataContext is of another type. Callers fetch it afresh each time.
        /// </summary>
        public PaperList GetPaperModel()
        {
            PaperList paper = null;
            var gdPaper = VisualTreeUtils.GetParentObject<Grid>(Paper, "GdPaper");
            if (gdPaper == null)
            {
                return null;
            }

            if (gdPaper.DataContext is PaperDetailsControlViewModel)
            {
                paper = (gdPaper.DataContext as PaperDetailsControlViewModel).PaperInfo;
            }
            return paper;
        }

        /// <summary>
        /// 试题修正菜单清空
        /// </summary>
        private void DisposeAiMenuButton()
        {
            // For each item with a generated container, clears ShowContent and Style on its
            // CorrectButton menu; items without a container are skipped.
            for (int index = 0; index < itemsPaper.Items.Count; index++)
            {
                var obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null) continue;
                var contentPresenter = obj as ContentPresenter;
                if (contentPresenter == null) continue;
                var dataTemplate = contentPresenter.ContentTemplate;
                if (dataTemplate == null) continue;
                var gdquestion = dataTemplate.FindName("gdquestion", contentPresenter) as Grid;
                if (gdquestion == null) continue;
                var questionContrl = gdquestion.GetChildObject<AiMenuButton>("CorrectButton");
                if (questionContrl != null)
                {
                    questionContrl.ShowContent = null;
                    questionContrl.Style = null;
                }
            }
        }
    }
}
