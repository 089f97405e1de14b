/*
 * Code-behind for the paper editing list: it shows one page of a level's questions and lets the
 * user move, delete, renumber, replace and edit them inline. Most actions find the paper through
 * the DataContext of the nearest Grid above Paper and change the whole level list (LevelQuestions)
 * and the page collection bound to DataContext together. They then renumber the page with
 * ComputeQuestionSequence and ask the view model in Tag to refresh its selection and level info.
 * Inline editing takes three steps: BtnMoveEdit_OnClick swaps a question's detail control for an
 * editor, BtnOk_OnClick hands the editor to the question service with PaperQuestionEditSave as
 * callback, and that callback puts the saved question into the lists and removes the editor, while
 * BtnCancel_OnClick removes it without saving. A replaced item is highlighted for three seconds by
 * a one-shot timer, which Unloaded disposes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Question.Service;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.View.GameExerciseView.PrepareCenter;
using RalmeNix.Paper.View.PaperView.PrepareCenter;
using RalmeNix.Paper.View.SmartOrganizePaper;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;
using RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter;
using RalmeNix.CustomControls.Paper;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using QuestionRule = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;

namespace RalmeNix.Paper.View.CustomControl
{
    /// <summary>
    /// PaperEdit.xaml 的交互逻辑
    /// </summary>
    public partial class PaperEdit
    {
        /// <summary>
        /// Page collection taken from this control's DataContext; each handler that uses it
        /// re-reads it from DataContext first.
        /// </summary>
        public ObservableCollection<Question> Questions;

        /// <summary>
        /// Questioncode of the question open in the inline editor, set by BtnMoveEdit_OnClick and
        /// reset to empty by cancel and by PaperQuestionEditSave. PaperQuestionEditSave falls back
        /// to it when the saved question's code matches no entry, so the old slot can still be
        /// found.
        /// </summary>
        private string editQuestionCode = "";

        /// <summary>
        /// 单页最大试题数
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(PaperEdit), new PropertyMetadata(Pager.DefaultPageSize));

        /// <summary>
        /// Every conversion between a level-wide sequence number and a position on the page
        /// multiplies by this value; with 10, page 2 holds sequences 11 to 20.
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public Action QuestionEditSave { get; set; }


        /// <summary>
        /// Edit button that opened the current editor; BtnMoveEdit_OnClick walks up from it to the
        /// question grid and the button panel.
        /// </summary>
        private Button btnEdit;

        /// <summary>
        /// Detail control hidden for the editor that BtnOk_OnClick last submitted;
        /// PaperQuestionEditSave shows it again when the save callback arrives.
        /// </summary>
        private QuestionDetailControl qsDetailCtrl;

        /// <summary>
        /// Question grid holding that editor; set together with qsDetailCtrl and qsEditCtrl in
        /// BtnOk_OnClick, and all three must be non-null for PaperQuestionEditSave to remove the
        /// editor.
        /// </summary>
        private Grid gdQuestion;

        /// <summary>
        /// Editor control submitted for saving; PaperQuestionEditSave removes it from gdQuestion.
        /// </summary>
        private UserControl qsEditCtrl;

        public PaperEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the clicked question one place earlier within its level. The sequence counts
        /// across the whole level, so 1 means the first question of the level and is refused with a
        /// prompt; any other value goes to ChangeSequence with the sequence minus one.
        /// </summary>
        private void BtnMoveUp_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;

            Question questionDetail = btn.DataContext as Question;
            if (null == questionDetail)
            {
                return;
            }

            PaperModel paper = GetPaperModel();

            if (paper == null || paper.paperLevelList == null)
                return;

            // A question at sequence 1 gives 0 here and gets the prompt; one at 5 moves to 4.
            var oldSequence = Convert.ToInt32(questionDetail.questionsequence);
            if ((oldSequence - 1) <= 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TheFirstQuestionCannotMoveUp"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                return;
            }

            ChangeSequence(paper, questionDetail, oldSequence, oldSequence - 1);
        }

        /// <summary>
        /// Moves the clicked question one place later; the upper bound is the count of
        /// LevelQuestions entries with the same LevelId, so in a level of 7 questions the one at 7
        /// is refused.
        /// </summary>
        private void BtnMoveDown_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = (Button) sender;
            var questionDetail = btn.DataContext as Question;

            PaperModel paper = GetPaperModel();

            if (paper == null || paper.paperLevelList == null)
                return;

            var oldSequence = Convert.ToInt32(questionDetail.questionsequence);
            var questionCount = paper.LevelQuestions.Where(o => o.LevelId == questionDetail.LevelId).ToList().Count;
            if (oldSequence + 1 > questionCount)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TheLastQuestionCannotMoveDown"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
                return;
            }

            ChangeSequence(paper, questionDetail, oldSequence, oldSequence + 1);
        }

        /// <summary>
        /// 更新试题序号
        /// </summary>
        private void UpdateQuestionNumber(Question newQuestion, Question questionDetail)
        {
            // Applies a reorder to the whole level list: the question that holds the target slot
            // is found by questioncode, and the moved question is shifted to its index with Move,
            // which slides the entries in between by one. Example: list A, B, C, D, moving D onto
            // B's slot gives A, D, B, C.
            try
            {
                PaperModel paper = GetPaperModel();

                if (paper == null)
                    return;

                var tempList = paper.LevelQuestions.Where(o => o.questioncode == newQuestion.questioncode).ToList();
                // If no entry matches the code, newIndex stays 0 and the question goes to the
                // front of the level list.
                int newIndex = 0;
                if (tempList.Count > 0)
                {
                    newIndex = paper.LevelQuestions.IndexOf(tempList[0]);
                }
                int oldIndex = paper.LevelQuestions.IndexOf(questionDetail);
                // IndexOf returns -1 when questionDetail is no longer in the list. Move then
                // throws, and the catch only logs it, so the level order stays unchanged.
                paper.LevelQuestions.Move(oldIndex, newIndex);

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "试题上移、下移失败", "详细信息：" + ex, "");
            }

        }

        /// <summary>
        /// Deletes the clicked question after confirmation, and refuses while any inline editor, a
        /// UserControl whose type name is PublishQuestionControl, exists under Paper. The question
        /// leaves LevelQuestions, the page collection and, for a paper view model,
        /// TempQuestionList; the page is then renumbered and the parent views redisplay the level.
        /// </summary>
        private void BtnMoveDel_OnClick(object sender, RoutedEventArgs e)
        {
            var list = Paper.GetChildObjects<UserControl>();
            if (list != null)
            {
                foreach (var s in list)
                {
                    if (s.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.OnlyMainWindow);
                        return;
                    }
                }
            }

            // The confirmation comes before the question and paper are read, so cancel returns
            // with nothing changed.
            var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ConfirmDeleteQuestion"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OnlyMainWindow);
            if (result == MsgResult.Cancel)
            {
                return;
            }

            var btn = (Button)sender;
            var questionDetail = btn.DataContext as Question;
            if (questionDetail == null)
            {
                return;
            }

            Questions = DataContext as ObservableCollection<Question>;
            if (Questions == null)
            {
                return;
            }

            // Returns early when Paper sits in no Grid; GetPaperModel repeats this lookup and
            // reads the paper from that Grid's DataContext.
            var grid = this.Paper.GetParentObject<Grid>();
            if (grid == null)
                return;

            PaperModel paper = GetPaperModel();


            if (paper == null || paper.paperLevelList == null || paper.LevelQuestions == null)
                return;

            List<Question> tempList;

            // Questions with a questionid are matched by it, those without by questioncode; every
            // match is removed, so repeated entries of the same question in the level go together.
            if (!string.IsNullOrEmpty(questionDetail.questionid))
            {
                tempList = paper.LevelQuestions.Where(o => o.questionid == questionDetail.questionid).ToList();
            }
            else
            {
                tempList = paper.LevelQuestions.Where(o => o.questioncode == questionDetail.questioncode).ToList();
            }

            if (tempList.Any())
            {
                foreach (var item in tempList)
                {
                    paper.LevelQuestions.Remove(item);
                }
            }
            // Removal from the page collection is by reference, so only the instance bound to the
            // clicked button is dropped here.
            Questions.Remove(questionDetail);

            List<PaperLevel> paperLevel;
            // A level's levelOrder is compared with the question's LevelId to find its level and
            // so the page it currently shows.
            paperLevel = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();

            if (paperLevel.Any())
            {
                // Renumbers the remaining items from the level's current page; on page 3 with
                // PageSize 10 the first item becomes 21.
                ComputeQuestionSequence(Questions, paperLevel[0].PageIndex);
            }
            else
            {
                ComputeQuestionSequence(Questions, 1);
            }


            PublishPaperView paperView;
            PublishGameExerciseView publishGameExerciseView;
            // Either parent view may be absent; the null-conditional calls refresh whichever one
            // contains this control so it refills the page after the removal.
            paperView = VisualTreeUtils.GetParentObject<PublishPaperView>(this.Paper, "PaperControl");
            publishGameExerciseView = VisualTreeUtils.GetParentObject<PublishGameExerciseView>(this.Paper, "gameHomework");
            if (paperLevel.Any())
            {
                paperView?.SetDisplayQuestions(paperLevel[0]);
                publishGameExerciseView?.SetDisplayQuestions(paperLevel[0]);
            }
         

            // TempQuestionList is matched by questionid, or by questioncode when the deleted
            // question has none; only the first match is removed.
            if (Tag is PublishPaperViewModel)
            {
                var vm = Tag as PublishPaperViewModel;
                if (vm.TempQuestionList != null)
                {
                    var tempLists = vm.TempQuestionList.Where(o => o.questionid == questionDetail.questionid).ToList();

                    if (string.IsNullOrEmpty(questionDetail.questionid))
                    {
                        tempLists = vm.TempQuestionList.Where(o => o.questioncode == questionDetail.questioncode).ToList();
                    }

                    if (tempLists.Count > 0)
                    {
                        vm.TempQuestionList.Remove(tempLists[0]);
                    }
                }
                vm.SetSelectQuestionInfo();
                vm.SetLevelInfo();
            }

            // For a game exercise view model only the selection and level info are refreshed.
            if (Tag is PublishGameExerciseViewModel)
            {
                var vm = Tag as PublishGameExerciseViewModel;
                vm.SetSelectQuestionInfo();
                vm.SetLevelInfo();
            }
        }

        /// <summary>
        /// 重新编排序号
        /// </summary>
        public void ComputeQuestionSequence(ObservableCollection<Question> questions, int pagerIndex)
        {
            // Numbers the items consecutively from the page's offset: sequence = index + 1 +
            // (pagerIndex - 1) * PageSize. With PageSize 10 and pagerIndex 2 the items get 11, 12,
            // 13 and so on.
            for (int i = 0; i < questions.Count; i++)
            {
                questions[i].questionsequence = ((i + 1) + (((pagerIndex - 1) * PageSize))).ToString(CultureInfo.InvariantCulture);
            }

        }

        /// <summary>
        /// Opens the inline editor for the clicked question in place of its detail control. It
        /// refuses while another editor is open and when the question's isAllowEdit is "0".
        /// </summary>
        private void BtnMoveEdit_OnClick(object sender, RoutedEventArgs e)
        {
            var list = Paper.GetChildObjects<UserControl>();
            if (list != null)
            {
                foreach (var s in list)
                {
                    if (s.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.OnlyMainWindow);
                        return;
                    }
                }
            }

            // Only AiButton senders are handled; any other sender returns here.
            btnEdit = sender as AiButton;
            if (btnEdit == null)
            {
                return;
            }

            //试题界面
            Grid gdQuestion = VisualTreeUtils.GetParentObject<Grid>(btnEdit, "gdquestion");
            // gdquestion is the per-question grid in the item template; the editor and the button
            // panel both go into it.
            if (gdQuestion == null)
                return;

            //试题控件
            QuestionDetailControl questionCtrl = gdQuestion.GetChildObject<QuestionDetailControl>();
            if (questionCtrl == null)
                return;

            //试题详情
            var tempQuestion = questionCtrl.DataContext as Question;
            if (tempQuestion == null)
                return;
            if (tempQuestion.isAllowEdit == "0")
            {
                return;
            }


            // Hidden keeps the detail control's layout space while the editor sits in another
            // cell; cancel and save set it back to Visible.
            questionCtrl.Visibility = Visibility.Hidden;
            tempQuestion.IsQuestionEdit = true;
            // Remembered so PaperQuestionEditSave can still find the original entry if the saved
            // question comes back under another code.
            editQuestionCode = tempQuestion.questioncode;


            // The editor is given the object returned by CopyObject, not the instance bound to the
            // detail control.
            Question questionDetail=JsonConvertUtils.CopyObject(tempQuestion);

            IQuestionService questionService = QuestionFactory.GetQuestionService();
            var gameRuleList = new List<QuestionRule>();

            // For a game exercise the selected template's rules go to the editor; otherwise the
            // rule list passed is empty.
            if (Tag is PublishGameExerciseViewModel)
            {
                gameRuleList = (Tag as PublishGameExerciseViewModel).SelectGameTemplateInfo.ruleList;
            }

            var isModify = string.IsNullOrEmpty(questionDetail.questionid);

            UserControl questionEdit = questionService.ShowQuestionControl(QuestionType.TestPaper, questionDetail, false, gameRuleList, true, isModify,false);

            Grid.SetRow(questionEdit, 1);
            Grid.SetColumn(questionEdit, 2);
            gdQuestion.Children.Add(questionEdit);



            // The button panel is removed and added again so it is the grid's last child and draws
            // above the editor, now in row 0 across four columns.
            var btnCtrl = VisualTreeUtils.GetParentObject<StackPanel>(btnEdit, "StkQuestionEditCtrl");
            if (btnCtrl != null)
            {
                gdQuestion.Children.Remove(btnCtrl);
                Grid.SetRow(btnCtrl, 0);
                Grid.SetColumn(btnCtrl, 0);
                Grid.SetColumnSpan(btnCtrl, 4);

                gdQuestion.Children.Add(btnCtrl);
            }

            // The view model flag is set only when Tag is a paper view model.
            if (Tag is PublishPaperViewModel)
            {
                (Tag as PublishPaperViewModel).IsNowQuestionEdit = true;
            }
            //显示canvas
            CanvasCtrl.Visibility = Visibility.Visible;
            // CanvasCtrl is aligned with the editor's top in scrollviewer coordinates, raised by
            // 10; scrollviewer_ScrollChanged keeps it aligned afterwards.
            Point pp = questionEdit.TransformToAncestor(scrollviewer).Transform(new Point());
            CanvasCtrl.Margin = new Thickness(0, pp.Y - 10, 0, 0);
        }

        /// <summary>
        /// 设置页面显示的试题
        /// </summary>
        public void SetDisplayQuestions(PaperModel paper)
        {
            // Renumbers the paper's DisplayQuestions from the page of the level selected in the
            // view model in Tag; the level stays "0" when Tag is neither view model type. Only the
            // numbering changes, not the collection's contents.
            var leveled = "0";
            if (Tag is PublishPaperViewModel)
            {
                var vm = Tag as PublishPaperViewModel;
                leveled = vm.SelectPaperLevel.levelOrder;
            }

            if (Tag is PublishGameExerciseViewModel)
            {
                var vm = Tag as PublishGameExerciseViewModel;
                leveled = vm.SelectPaperLevel.levelOrder;
            }


            if (paper == null || paper.paperLevelList == null || paper.LevelQuestions == null)
                return;
            // An empty page needs no numbering; when no level matches, page 1 is assumed.
            if (paper.DisplayQuestions.Count > 0)
            {
                var paperLevels = paper.paperLevelList.Where(o => o.levelOrder == leveled).ToList();
                if (paperLevels.Any())
                {
                    ComputeQuestionSequence(paper.DisplayQuestions, paperLevels[0].PageIndex);
                }
                else
                {
                    ComputeQuestionSequence(paper.DisplayQuestions, 1);
                }
  
            }
        }


        /// <summary>
        /// Keeps CanvasCtrl beside an open editor as the list scrolls.
        /// </summary>
        private void scrollviewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var list = this.GetChildObjects<UserControl>();
            if (list == null)
                return;
            foreach (var s in list)
            {
                if (s.GetType().Name == "PublishQuestionControl")
                {
                    // pp.Y is the editor's top relative to the scroll viewer, and it is negative
                    // once the top has scrolled above the viewport.
                    Point pp = s.TransformToAncestor(scrollviewer).Transform(new Point());

                    // Hidden when the editor lies wholly above the top, meaning top plus height is
                    // at or below 0, or starts below the bottom of itemsPaper. An editor 300 high
                    // at Y = -320 is hidden, and at Y = -200 it is still partly visible.
                    if (pp.Y + s.ActualHeight <= 0 || pp.Y > itemsPaper.ActualHeight)
                    {
                        CanvasCtrl.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // When the editor's top is above the viewport but part of it shows, the
                        // canvas is pinned 10 below the top instead of following it off screen.
                        if (pp.Y <= 0)
                            CanvasCtrl.Margin = new Thickness(0, 10, 0, 0);
                        else
                        {
                            CanvasCtrl.Margin = new Thickness(0, pp.Y, 0, 0);
                        }
                        CanvasCtrl.Visibility = Visibility.Visible;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Submits the open editors for saving. Items are reached through their generated
        /// containers and the template's gdquestion grid; ContainerFromIndex gives null for items
        /// that have no container, and those are skipped.
        /// </summary>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {

            for (var i=0;i< itemsPaper.Items.Count;i++)
            {
                DependencyObject depObj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(i);
                if (depObj != null)
                {
                    ContentPresenter presenter = depObj as ContentPresenter;
                    if (presenter != null)
                    {
                        var template= presenter.ContentTemplate;
                        if (template != null)
                        {
                            Grid gdQuestion = template.FindName("gdquestion", presenter) as Grid;

                            if (gdQuestion != null)
                            {
                                var list = gdQuestion.GetChildObjects<UserControl>();
                                if (list != null)
                                {
                                    UserControl editQuestion = null;
                                    foreach (var item in list)
                                    {
                                        if (item.GetType().Name == "PublishQuestionControl")
                                        {
                                            editQuestion = item;
                                            break;
                                        }
                                    }


                                    if (editQuestion != null)
                                    {
                                        var detailcontrol = gdQuestion.GetChildObject<QuestionDetailControl>();
                                        if (detailcontrol != null)
                                        {
                                            // The detail control's correction button is hidden as
                                            // well while the save is pending.
                                            detailcontrol.Visibility = Visibility.Hidden;
                                            detailcontrol.CorrectButtonVisibility = Visibility.Hidden;
                                            IQuestionService questionService = QuestionFactory.GetQuestionService();
                                            if (questionService != null)
                                            {
                                                var tempQuestionService = questionService;
                                                // A question lacking knowledge points stops the loop
                                                // with a prompt, so the editor stays open and
                                                // nothing further is submitted.
                                                if (tempQuestionService.IsQuestionLackOfKnowledge(editQuestion))
                                                {
                                                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SetQuestionKnowledge"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                                                        ShowModes.OnlyMainWindow);
                                                    return;
                                                }

                                                // The callback is attached before
                                                // PaperQuetsionEditSave runs, so the result reaches
                                                // PaperQuestionEditSave, which puts the saved
                                                // question in place and closes the editor.
                                                tempQuestionService.OnPaperQuestionEdit = PaperQuestionEditSave;//绑定保存事件
                                                tempQuestionService.PaperQuetsionEditSave(editQuestion);
                                                // Stored for PaperQuestionEditSave; with several
                                                // open editors the fields end up holding the last
                                                // one processed.
                                                qsDetailCtrl = detailcontrol;
                                                this.gdQuestion = gdQuestion;

                                                qsEditCtrl = editQuestion;
                                            }
                                               
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Discards the open editors: each is removed from its grid, its detail control is shown
        /// again and the bound question leaves edit mode. The paper's lists are not touched.
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < itemsPaper.Items.Count; i++)
            {
                DependencyObject depObj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(i);
                if (depObj != null)
                {
                    ContentPresenter presenter = depObj as ContentPresenter;
                    if (presenter != null)
                    {
                        var template = presenter.ContentTemplate;
                        if (template != null)
                        {
                            Grid gdQuestion = template.FindName("gdquestion", presenter) as Grid;

                            if (gdQuestion != null)
                            {
                                var list = gdQuestion.GetChildObjects<UserControl>();
                                if (list != null)
                                {
                                    UserControl editQuestion = null;
                                    foreach (var item in list)
                                    {
                                        if (item.GetType().Name == "PublishQuestionControl")
                                        {
                                            editQuestion = item;
                                            break;
                                        }
                                    }        

                                    if (editQuestion != null)
                                    {
                                        var detailcontrol = gdQuestion.GetChildObject<QuestionDetailControl>();
                                        if (detailcontrol != null)
                                        {
                                            detailcontrol.CorrectButtonVisibility = Visibility.Hidden;
                                            gdQuestion.Children.Remove(editQuestion);
                                            detailcontrol.Visibility = Visibility.Visible;
                                            var tempQuestion = detailcontrol.DataContext as Question;
                                            if (tempQuestion != null)
                                            {
                                                // CanvasCtrl is hidden and editQuestionCode cleared
                                                // only when the detail control still has a Question
                                                // as its DataContext.
                                                tempQuestion.IsQuestionEdit = false;
                                                CanvasCtrl.Visibility = Visibility.Hidden;
                                                editQuestionCode = "";
                                            }
                                           
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

        }


        /// <summary>
        /// 保存试题回传
        /// </summary>
        public void PaperQuestionEditSave(object parameter)
        {
            // Callback from the question service after a save. In the replace branch a
            // QuestionParam is reloaded by id and put in the old question's place. In the add
            // branch a List<Questionlist> is converted: entry 0 goes into the paper lists and
            // entry 1 into TempQuestionList, so the list must hold at least two entries.
            PaperModel paper = GetPaperModel();

            if (parameter is QuestionParam)
            {
                //替换题原题

                var param = parameter as QuestionParam;

                Question question =
                    RalmeNix.Paper.Function.PaperHelp.GetQuestionDetail(param.QuestionId).question;
                question.IsModify = param.IsModify;

                if (paper != null && paper.LevelQuestions != null)
                {
                    // In both lists the old entry is looked up by the reloaded question's code
                    // first and by editQuestionCode second, which covers a save that returns the
                    // question under a new code.
                    var tempList = paper.LevelQuestions.Where(o => o.questioncode == question.questioncode).ToList();

                    if (tempList.Count <= 0)
                    {
                        tempList = paper.LevelQuestions.Where(o => o.questioncode == editQuestionCode).ToList();
                    }

                    var displayList =
                        paper.DisplayQuestions.Where(o => o.questioncode == question.questioncode).ToList();
                    if (displayList.Count <= 0)
                    {
                        displayList =
                            paper.DisplayQuestions.Where(o => o.questioncode == editQuestionCode).ToList();
                    }

                    // The new question takes the old one's LevelId, sequence and index in both
                    // lists, so order and numbering stay the same; this path expects the old entry
                    // on the current page as well.
                    if (tempList.Count > 0)
                    {
                        var index = paper.LevelQuestions.IndexOf(tempList[0]);
                        var displayIndex = paper.DisplayQuestions.IndexOf(displayList[0]);
                        question.LevelId = tempList[0].LevelId;
                        question.questionsequence = tempList[0].questionsequence;
                        paper.LevelQuestions.Remove(tempList[0]);
                        paper.DisplayQuestions.Remove(displayList[0]);
                        paper.DisplayQuestions.Insert(displayIndex, question);
                        paper.LevelQuestions.Insert(index, question);

                        if (paper.DisplayQuestions == null)
                        {
                            paper.DisplayQuestions = new ObservableCollection<Question>();
                        }

                        // Renumbers the page from the selected level's current page.
                        SetDisplayQuestions(paper);
                    }
                }

              
            }
            else if (parameter is List<Questionlist>)
            {
                //添加题

                var qlist = parameter as List<Questionlist>;

                Question tempQuestion = QuestionModelConverter.AddQuestionConvertQuestionDetail(qlist[1]);
                Question question =
                    QuestionModelConverter.AddQuestionConvertQuestionDetail(qlist[0]);
                tempQuestion.IsQuestionEdit = false;
                question.IsQuestionEdit = false;

                // Validation results only set the error icon and tooltip, and the question is
                // stored either way. Each message is appended with a CRLF, so two messages give
                // two tooltip lines.
                List<string> knowledgeList = PublishPaperValidation.QuestionDetailValidation(question);
                question.ErrImageVisibility = Visibility.Hidden;
                if (knowledgeList != null && knowledgeList.Count > 0)
                {
                    question.ErrImageVisibility = Visibility.Visible;
                    tempQuestion.ErrImageVisibility = Visibility.Visible;
                    foreach (string s in knowledgeList)
                    {
                        tempQuestion.ErrToolTip += s + "\r\n";
                        question.ErrToolTip += s + "\r\n";
                    }
                }

                if (paper != null && paper.LevelQuestions != null)
                {
                    // Replacement here matches on the converted question's code only, with no
                    // fallback to editQuestionCode.
                    var tempList = paper.LevelQuestions.Where(o => o.questioncode == question.questioncode).ToList();
                    if (tempList.Count > 0)
                    {
                        var index = paper.LevelQuestions.IndexOf(tempList[0]);
                        // The display index is looked up with the level-list instance, so this
                        // relies on both collections holding the same object for the question.
                        var displayIndex = paper.DisplayQuestions.IndexOf(tempList[0]);
                        question.LevelId = tempList[0].LevelId;
                        question.questionsequence = tempList[0].questionsequence;
                        paper.LevelQuestions.Remove(tempList[0]);
                        paper.DisplayQuestions.Remove(tempList[0]);
                        paper.DisplayQuestions.Insert(displayIndex, question);
                        paper.LevelQuestions.Insert(index, question);

                        if (paper.DisplayQuestions == null)
                        {
                            paper.DisplayQuestions = new ObservableCollection<Question>();
                        }

                        SetDisplayQuestions(paper);
                    }


                    // A paper view model keeps its own entry in TempQuestionList: one with the
                    // same code is replaced by tempQuestion, the list is created when null, and
                    // tempQuestion is added even when no old entry was found.
                    if (Tag is PublishPaperViewModel)
                    {
                        var vm = Tag as PublishPaperViewModel;
                        if (vm.TempQuestionList == null)
                            vm.TempQuestionList = new List<Question>();
                        if (vm.TempQuestionList != null)
                        {
                            var tempList1 = vm.TempQuestionList.Where(o => o.questioncode == tempQuestion.questioncode).ToList();
                            if (tempList1.Count > 0)
                            {
                                vm.TempQuestionList.Remove(tempList1[0]);
                            }
                            // Level and sequence are copied only when the questioncode matched
                            // above.
                            if (tempList.Count > 0)
                            {
                                tempQuestion.LevelId = tempList[0].LevelId;
                                tempQuestion.questionsequence = tempList[0].questionsequence;
                            }
                            vm.TempQuestionList.Add(tempQuestion);
                        }
                    }

                }

            }

            // Both view model types refresh their summaries after either kind of save, and also
            // when parameter matches neither type.
            if (Tag is PublishPaperViewModel)
            {
                var vm = Tag as PublishPaperViewModel;
                vm.SetSelectQuestionInfo();
                vm.SetLevelInfo();
            }

            if (Tag is PublishGameExerciseViewModel)
            {
                var vm = Tag as PublishGameExerciseViewModel;
                vm.SetSelectQuestionInfo();
                vm.SetLevelInfo();
            }


   


            // Closes the editor that BtnOk_OnClick submitted, using the fields it stored, then
            // clears the edit state.
            if (qsDetailCtrl != null && gdQuestion != null && qsEditCtrl != null)
            {
                gdQuestion.Children.Remove(qsEditCtrl);
                qsDetailCtrl.Visibility = Visibility.Visible;
            }
            editQuestionCode = "";
            CanvasCtrl.Visibility = Visibility.Hidden;

        }

        /// <summary>
        /// Applies the sequence typed into a question's correction menu. The question comes from
        /// the Border named bdQuestion above whichever CorrectButton menu is open; with several
        /// open, the last one found wins.
        /// </summary>
        private void BtnRankSubmit_OnClick(object sender, RoutedEventArgs e)
        {
            Question questionDetail = null;

            var list = this.GetChildObjects<AiMenuButton>("CorrectButton");
            if (list == null)
                return;
            foreach (var t in list)
            {
                if (t.IsOpen)
                {
                    var qsBorder = VisualTreeUtils.GetParentObject<Border>(t, "bdQuestion");
                    if (qsBorder == null)
                        return;

                    questionDetail = qsBorder.DataContext as Question;
                }
            }
       

            if (questionDetail == null)
                return;

            PaperModel paper = GetPaperModel();

            if (paper == null || paper.paperLevelList == null)
                return;
            var paperLevels = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
            // maxIndex is the number of questions in the level, which is the highest valid
            // sequence.
            int maxIndex = paper.LevelQuestions.Where(o => o.LevelId == questionDetail.LevelId).ToList().Count;
            var btn = sender as AiButton;
            if (btn != null)
            {
                // The text box is reached by walking up from the button to its Border, then to the
                // Grid, then down to the child AiTxtSequence.
                Border bd = btn.Parent as Border;
                if (bd == null)
                    return;

                Grid grid = bd.Parent as Grid;
                if (grid == null)
                    return;

                AiTextBox tb = grid.GetChildObject<AiTextBox>("AiTxtSequence");
                if (tb == null)
                    return;
                // The typed text is read, then the box is cleared and rebound one-way to
                // questionsequence, so it shows the stored number again whether or not the input
                // passes the checks below.
                string oldIndex = tb.Text;
                tb.Text = string.Empty;
                Binding binding = new Binding("questionsequence")
                {
                    Mode = BindingMode.OneWay
                };
                tb.SetBinding(TextBox.TextProperty, binding);
                // Checks run in order: empty, not an integer, zero or below, above maxIndex. With
                // 8 questions in the level, "9" fails the last check and "-2" the third.
                if (string.IsNullOrEmpty(oldIndex))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionOrderContNull"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                        ShowModes.OnlyMainWindow);
                    return;
                }

                int result;
                if (!int.TryParse(oldIndex, out result))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionOrderMustPositiveIntegers"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                        ShowModes.OnlyMainWindow);
                    return;
                }

                if (result <= 0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionOrderCant0"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    ShowModes.OnlyMainWindow);
                    return;
                }

                if (result > maxIndex)
                {
                    // A level found with IsLoadAdd false gets its own message for a number past
                    // the end.
                    if (paperLevels.Count > 0 && !paperLevels[0].IsLoadAdd)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg126"),
                            MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.OnlyMainWindow);
                        return;
                    }

                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_QuestionOrderError"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                   ShowModes.OnlyMainWindow);
                    return;
                }
                var oldSequence = Convert.ToInt32(questionDetail.questionsequence);


                ChangeSequence(paper, questionDetail, oldSequence, result);
            }


            //关闭下拉菜单
            var ABtns = this.GetChildObjects<AiMenuButton>("CorrectButton");
            // Menus are closed only after a move or a non-AiButton sender; every failed check
            // returns earlier and leaves the menu open.
            if (ABtns == null)
                return;
            foreach (var menuButton in ABtns)
            {
                menuButton.IsOpen = false;
            }


        }


        /// <summary>
        /// Moves a question from oldSequence to newSequence within its level. Both numbers count
        /// across the whole level, and the shown page covers (PageIndex - 1) * PageSize + 1 through
        /// PageIndex * PageSize. A target on that page is moved in place; any other target reorders
        /// the level list and switches the level to the page holding the target. The page is then
        /// renumbered and scrolled to the moved question.
        /// </summary>
        private void ChangeSequence(PaperModel paper, Question questionDetail, int oldSequence, int newSequence)
        {
            Questions = DataContext as ObservableCollection<Question>;
            if (Questions == null)
            {
                return;
            }

            // Requires a level whose levelOrder equals the question's LevelId, since
            // paperLevels[0] is read throughout.
            var paperLevels = paper.paperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
            // With PageSize 10 and PageIndex 2 the page covers 11 to 20, so newSequence 15 stays
            // on the page while 5 or 21 does not.
            if (paperLevels[0].PageIndex * PageSize >= newSequence && newSequence > ((paperLevels[0].PageIndex - 1) * PageSize))
            {

                // The offset turns a level sequence into a page index: sequence 15 on page 2 with
                // PageSize 10 is Questions[4].
                var tempQuestion = Questions[newSequence - ((paperLevels[0].PageIndex - 1) * PageSize) - 1];

                // The level list is reordered before the displayed page. UpdateQuestionNumber
                // looks up the target by questioncode in LevelQuestions, so it must see the
                // question that currently sits at the target slot.
                UpdateQuestionNumber(tempQuestion, questionDetail);
                // Moving from 12 to 15 on that page is Questions.Move(1, 4).
                Questions.Move(oldSequence - ((paperLevels[0].PageIndex - 1) * PageSize) - 1, newSequence - ((paperLevels[0].PageIndex - 1) * PageSize) - 1);

            }
            else
            {
                // Off the page, the target is the level's entry at position newSequence - 1 among
                // the entries with the same LevelId.
                var tempQuestion = paper.LevelQuestions.Where(o => o.LevelId == questionDetail.LevelId).ToList()[
                        newSequence - 1];

                UpdateQuestionNumber(tempQuestion, questionDetail);

                PublishPaperView paperView;
                PublishGameExerciseView publishGameExerciseView;
                paperView = VisualTreeUtils.GetParentObject<PublishPaperView>(this.Paper, "PaperControl");
                publishGameExerciseView = VisualTreeUtils.GetParentObject<PublishGameExerciseView>(this.Paper, "gameHomework");
                if (paperView != null || publishGameExerciseView != null)
                {
                    if (paperLevels.Any())
                    {
                        // Computes the page that holds newSequence; this branch covers targets
                        // before the start of the current page.
                        if (newSequence - ((paperLevels[0].PageIndex - 1) * PageSize) < 0)
                        {
                            // Example with PageSize 10, PageIndex 3, newSequence 10: (20 - 10) %
                            // 10 is 0, so PageIndex becomes 3 - (30 - 10) / 10 = 1, the page of 1
                            // to 10.
                            if (((paperLevels[0].PageIndex - 1) * PageSize - newSequence) % PageSize == 0)
                            {
                                paperLevels[0].PageIndex = paperLevels[0].PageIndex -
                                                           ((paperLevels[0].PageIndex * PageSize) - newSequence) /
                                                           PageSize;

                            }
                            else
                            {
                                // newSequence 5 from page 3: the integer division (30 - 5) / 10
                                // gives 2, so PageIndex becomes 1; newSequence 15 gives 3 - 1 = 2,
                                // the page of 11 to 20.
                                paperLevels[0].PageIndex = paperLevels[0].PageIndex -
                                                           Convert.ToInt32(
                                                               Math.Truncate(
                                                                   Convert.ToDouble(
                                                                       ((paperLevels[0].PageIndex * PageSize) -
                                                                        newSequence) /
                                                                       PageSize)));
                            }
                        }
                        else
                        {
                            // Targets from the current page's start onward; an offset that is a
                            // multiple of PageSize means the target is the last item of its page.
                            // PageIndex 1 with newSequence 30 gives 1 + (30 - 10) / 10 = 3, and
                            // PageIndex 3 with newSequence 20 gives 3 + (20 - 30) / 10 = 2.
                            if ((newSequence - ((paperLevels[0].PageIndex - 1) * PageSize)) % PageSize == 0)
                            {
                                paperLevels[0].PageIndex = paperLevels[0].PageIndex +
                                                           (newSequence - paperLevels[0].PageIndex * PageSize) /
                                                           PageSize;
                            }
                            else
                            {
                                // Otherwise one more page is added: PageIndex 1 with newSequence
                                // 25 gives 1 + 15 / 10 + 1 = 3, the page of 21 to 30, and
                                // newSequence 15 gives 2.
                                paperLevels[0].PageIndex = paperLevels[0].PageIndex +
                                                           Convert.ToInt32(
                                                               Math.Truncate(
                                                                   Convert.ToDouble(
                                                                       (newSequence - (paperLevels[0].PageIndex * PageSize)) /
                                                                       PageSize))) + 1;
                            }
                        }



                        // The parent views receive the level with its updated PageIndex and
                        // redisplay that page.
                        paperView?.SetDisplayQuestions(paperLevels[0]);
                        publishGameExerciseView?.SetDisplayQuestions(paperLevels[0]);
                    }
                }
            }

            // Renumbering runs after both branches, and after an off-page move it numbers from the
            // updated PageIndex.
            if (paperLevels.Any())
            {
                ComputeQuestionSequence(Questions, paperLevels[0].PageIndex);
            }
            else
            {
                ComputeQuestionSequence(Questions, 1);
            }

            ScrollToQuestion(questionDetail);// 滑动到其指定的试题
        }

        /// <summary>
        /// 滚动到question
        /// </summary>
        private void ScrollToQuestion(Question questionDetail)
        {
            // Brings the moved question into view after a reorder. UpdateLayout runs first so the
            // list reflects the move; the first and last items scroll straight to the top or the
            // bottom.
            Questions = DataContext as ObservableCollection<Question>;
            if (Questions == null)
            {
                return;
            }


            UpdateLayout();
            var index = Questions.IndexOf(questionDetail);
            if (index < 0)
                return;
            if (index==0)
            {
                scrollviewer.ScrollToTop();
                return;

            }

            if (index == (Questions.Count-1))
            {
                scrollviewer.ScrollToBottom();
                return;
            }

            // Other items are scrolled at Background priority, after pending layout work, so the
            // item's container exists with its position; the item's Y within itemsPaper becomes
            // the vertical offset.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point pp =
                    (itemsPaper.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement).TranslatePoint(
                        new Point(), itemsPaper);
                if (pp.Y > 0)
                    scrollviewer.ScrollToVerticalOffset(pp.Y);

            }), DispatcherPriority.Background);

        }
     

        /// <summary>
        /// Closes every CorrectButton menu without applying anything.
        /// </summary>
        private void BtnMenuRankClose_OnClick(object sender, RoutedEventArgs e)
        {
            var list = this.GetChildObjects<AiMenuButton>("CorrectButton");
            if (list == null)
                return;
            foreach (var t in list)
            {
                t.IsOpen = false;
            }
        }

      
        /// <summary>
        /// Returns the paper of the view model set as DataContext on the nearest Grid above Paper,
        /// or null when there is no such Grid or its DataContext is neither
        /// PublishGameExerciseViewModel nor PublishPaperViewModel.
        /// </summary>
        public PaperModel GetPaperModel()
        {
            PaperModel paper = null;

            var grid= this.Paper.GetParentObject<Grid>();
            if (grid == null)
                return null;

            if (grid.DataContext is PublishGameExerciseViewModel)
            {
                paper = (grid.DataContext as PublishGameExerciseViewModel).Paper;
            }
            else if (grid.DataContext is PublishPaperViewModel)
            {
                paper = (grid.DataContext as PublishPaperViewModel).Paper;
            }

            return paper;
        }


        #region 试题替换
        /// <summary>
        /// 试题替换
        /// </summary>
        private void BtnReplaceQuestionOnClick(object sender, RoutedEventArgs e)
        {
            // Opens a question picker in a popup 40 narrower and 100 shorter than the parent
            // window and puts the picked question in place of the clicked one.
            Question question = ((Button)sender).DataContext as Question;
            if (question == null)
                return;
            var grid = this.Paper.GetParentObject<Grid>();
            if (grid == null)
                return;

            var vm = grid.DataContext as PublishPaperViewModel;

            var parentWindow = this.GetAncestor<Window>();
            var control = new QuestionListForReplace(question, vm)
            {
                Width = parentWindow.ActualWidth - 40,
                Height = parentWindow.ActualHeight - 100
            };
            AiPopupWin.Show(parentWindow, control, new Size(0, 0), new Thickness(0), "试题选择", ModelStatus.UnknowEvent, true, false, false, false);
            // A pick is applied only when, after Show returns, the control's Tag is true and its
            // Question is set.
            if (control.Tag != null && (bool)control.Tag && control.Question != null)
            {
                ReplaceOldQuestion(vm, control.Question, question);
            }
        }


        /// <summary>
        /// 更换旧的试题
        /// </summary>
        private void ReplaceOldQuestion(PublishPaperViewModel publishPaperVm, Question questionDetail, Question oldQuestion)
        {

            // Puts questionDetail in oldQuestion's place, matched by questioncode, with the old
            // LevelId, sequence and index in LevelQuestions. It enters DisplayQuestions only when
            // the old question is on the current page. The view model's summaries are refreshed on
            // every path, including the early return.
            PaperModel paper = publishPaperVm.Paper;
            if (paper == null || paper.LevelQuestions == null)
            {
                publishPaperVm.SetSelectQuestionInfo();
                publishPaperVm.SetLevelInfo();
                return;
            }
            var oldQuestionInfo = paper.LevelQuestions.FirstOrDefault(o => o.questioncode == oldQuestion.questioncode);
            var oldDisplayQuestionInfo =
                paper.DisplayQuestions.FirstOrDefault(o => o.questioncode == oldQuestion.questioncode);
            if (oldQuestionInfo != null)
            {
                int displayIndex = -1;
                var index = paper.LevelQuestions.IndexOf(oldQuestionInfo);
                questionDetail.LevelId = oldQuestionInfo.LevelId;
                questionDetail.questionsequence = oldQuestionInfo.questionsequence;
                paper.LevelQuestions.Remove(oldQuestionInfo);

                if (oldDisplayQuestionInfo != null)
                {
                    displayIndex = paper.DisplayQuestions.IndexOf(oldDisplayQuestionInfo);
                    paper.DisplayQuestions.Remove(oldDisplayQuestionInfo);
                    paper.DisplayQuestions.Insert(displayIndex, questionDetail);
                }
                paper.LevelQuestions.Insert(index, questionDetail);

                if (paper.DisplayQuestions == null)
                {
                    paper.DisplayQuestions = new ObservableCollection<Question>();
                }

                SetDisplayQuestions(paper);

                if (oldDisplayQuestionInfo != null)
                {
                    // The highlight is queued through DispatcherUtils.BeginInvoke rather than run
                    // at once, and targets the display index the old question had.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        ReplacedItemAnimation(displayIndex);
                    });
                }

            }

            publishPaperVm.SetSelectQuestionInfo();
            publishPaperVm.SetLevelInfo();
        }

        /// <summary>
        /// Border currently highlighted after a replacement; its Tag holds the timer that resets
        /// it.
        /// </summary>
        private Border _border;

        /// <summary>
        /// Highlights the replaced item's BdHighLight border with ColorB and resets it to ColorA
        /// after 3 seconds. Any earlier highlight is reset and its timer disposed first, so only
        /// one item is highlighted at a time.
        /// </summary>
        private void ReplacedItemAnimation(int index)
        {
            SolidColorBrush replaceBrush = FindResource("ColorB") as SolidColorBrush;
            SolidColorBrush brush = FindResource("ColorA") as SolidColorBrush;

            //停止之前的动画
            if (_border != null)
            {
                _border.Background = brush;

                if (_border.Tag is Timer)
                {
                    (_border.Tag as Timer).Dispose();
                    _border.Tag = null;
                }
            }

            //执行动画
            ContentPresenter presenter = (ContentPresenter)itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);

            if (presenter == null)
                return;

            // ApplyTemplate makes the template's named parts exist so that FindName can return
            // BdHighLight.
            presenter.ApplyTemplate();
            var border = (Border)presenter.ContentTemplate.FindName("BdHighLight", presenter);

            border.Background = replaceBrush;
            border.UpdateLayout();

            // A System.Threading.Timer with a due time of 3000 ms and an Infinite period fires
            // once; keeping it in the border's Tag lets it be disposed early.
            Timer timer = new Timer(TimerCallback, border, 3000, Timeout.Infinite);

            border.Tag = timer;

            _border = border;
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so the reset is wrapped in
        /// DispatcherUtils.Invoke; it restores ColorA and disposes the timer kept in Tag.
        /// </summary>
        private void TimerCallback(object obj)
        {
            DispatcherUtils.Invoke(() =>
            {
                var brush = FindResource("ColorA") as SolidColorBrush;
                var tempobj = obj as Border;
                tempobj.Background = brush;
                if (tempobj.Tag is Timer)
                {
                    (tempobj.Tag as Timer).Dispose();
                    tempobj.Tag = null;
                }
            });
        }

        #endregion

        /// <summary>
        /// Disposes a pending highlight timer and forgets the border when the control unloads; the
        /// border's background is left as it is.
        /// </summary>
        private void PaperEdit_OnUnloaded(object sender, RoutedEventArgs e)
        {
            //停止之前的动画
            if (_border != null)
            {
                if (_border.Tag is Timer)
                {
                    (_border.Tag as Timer).Dispose();
                    _border.Tag = null;
                }
                _border = null;
            }
        }
    }
}
