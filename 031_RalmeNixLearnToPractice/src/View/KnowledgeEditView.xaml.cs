/*
 * Code-behind for a paged list of questions in which each entry can be switched in place from a
 * read-only detail view to an editor, then saved, cancelled or removed. The edit handlers hide the
 * QuestionDetailControl inside the entry's "gdquestion" grid, add an editor obtained from the
 * question service, and show CanvasCtrl beside it. The save and cancel paths walk the list's item
 * containers and find that editor by its runtime type name "PublishQuestionControl". Saving hands
 * the editor to the service with PaperQuestionEditSave as the callback, and three fields carry the
 * controls that the callback restores. Page count updates arrive through a messenger subscription
 * that the constructor registers and Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Question.Service;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.Core;
using RalmeNix.CustomControls.Paper;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using MelroRex.LaunchUtils;
using RalmeNix.LearnToPractice.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.LearnToPractice.View
{
    /// <summary>
    /// KnowledgeEditView.xaml 的交互逻辑
    /// </summary>
    public partial class KnowledgeEditView
    {
        /// <summary>
        /// Reset to false at the start of each save in BtnOk_OnClick and passed to SetQuestionSaved
        /// by PaperQuestionEditSave. It becomes true only when the service reports that the
        /// question does not support the learn test and the user answers OK to the prompt.
        /// </summary>
        private bool _isDeleteAfterSave;
        /// <summary>
        /// This field and the two below are captured in BtnOk_OnClick just before the save call.
        /// PaperQuestionEditSave uses them to remove the editor and show the detail control again.
        /// They start as null and the code here never resets them.
        /// </summary>
        private QuestionDetailControl qsDetailCtrl = null;
        private Grid gdQuestion = null;
        private UserControl qsEditCtrl = null;

        public KnowledgeEditView()
        {
            // RegisterMsg subscribes this instance to the messenger, so the owner must call
            // Dispose to drop that subscription. The pager starts on page 1 with 10 questions per
            // page.
            InitializeComponent();
            RegisterMsg();
            PagerCtrl.PageIndex = 1;
            PagerCtrl.PageSize = 10;

        }


        /// <summary>
        /// When the check box is collapsed it is forced to checked, so anything bound to its check
        /// state behaves as checked while the box itself cannot be seen.
        /// </summary>
        private void CbResourceExpander_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CheckBox c = sender as CheckBox;
            if (c == null)
            {
                return;
            }

            if (c.Visibility == Visibility.Collapsed)
            {
                c.IsChecked = true;
            }
        }

        /// <summary>
        /// CancelEdit runs first so that an editor open on the current page is removed and the view
        /// model's edit status is cleared before the view model shows another page.
        /// </summary>
        private void PagerCtrl_OnEventPaging(EventPagingArg e)
        {
            CancelEdit();
            KnowledgeEditViewModel vm = this.DataContext as KnowledgeEditViewModel;
            if (vm == null)
            {
                return;
            }
            // The page number is read from the pager control, not from the event argument.
            var find = PagerCtrl.PageIndex;
            vm.DisplayPage(find);

        }

        /// <summary>
        /// Opens the inline editor for the question whose edit button was clicked. BtnEdit_OnClick
        /// follows the same steps.
        /// </summary>
        private void QsDetailCtrl_OnOnAiBtnEdit(object sender, RoutedEventArgs e)
        {
            // Searches the whole KnowledgeEdit subtree for a control of type
            // PublishQuestionControl. If one is found, the user is asked to save it first, which
            // keeps at most one editor open through this handler.
            List<UserControl> list = KnowledgeEdit.GetChildObjects<UserControl>("");
            if (list != null)
            {
                foreach (UserControl item in list)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                }
            }

            AiButton c = sender as AiButton;
            if (c == null)
            {
                return;
            }

            // The handler climbs from the button to the entry's grid named "gdquestion" and then
            // down to its detail control and the bound question. Each missing link ends the
            // handler silently.
            Grid gdquestion = VisualTreeUtils.GetParentObject<Grid>(c, "gdquestion");
            if (gdquestion == null)
            {
                return;
            }
            QuestionDetailControl detailCtrl = gdquestion.GetChildObject<QuestionDetailControl>("");
            if (detailCtrl == null)
            {
                return;
            }
            var question = detailCtrl.DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }

            // isAllowEdit is a string flag. Only the exact value "0" blocks editing; any other
            // value, including null, lets the edit go ahead.
            if (question.isAllowEdit == "0")
            {
                return;
            }

            // The detail control is hidden and the bound question is marked as being edited. The
            // editor receives the value returned by CopyObject instead of the displayed question
            // itself.
            detailCtrl.Visibility = Visibility.Collapsed;
            question.IsQuestionEdit = true;
            var newQuestion = question.CopyObject();

            QuestionType paperType = QuestionType.LibaryManagerKnowledge;

            // The last argument is true when questionid is null or empty. The rule list passed is
            // a new empty list.
            var qsEditCtrl = QuestionFactory.GetQuestionService().ShowQuestionControl(paperType, newQuestion, false, new List<GetGameTemplateRsp.QuestionRule>(), true, string.IsNullOrEmpty(question.questionid));
            // The editor is placed in row 1, column 2 of the entry's grid.
            Grid.SetRow(qsEditCtrl, 1);
            Grid.SetColumn(qsEditCtrl, 2);
            gdquestion.Children.Add(qsEditCtrl);

            // The button's ancestor panel named StkQuestionEditCtrl is detached and re-added at
            // row 0, column 0 spanning four columns. The Remove call comes first because a WPF
            // element can belong to only one parent panel.
            var stkBottom = VisualTreeUtils.GetParentObject<StackPanel>(c, "StkQuestionEditCtrl");
            if (stkBottom != null)
            {
                gdquestion.Children.Remove(stkBottom);
                Grid.SetRow(stkBottom, 0);
                Grid.SetColumn(stkBottom, 0);
                Grid.SetColumnSpan(stkBottom, 4);
                gdquestion.Children.Add(stkBottom);
            }

            KnowledgeEditViewModel contextViewModel = DataContext as KnowledgeEditViewModel;
            if (contextViewModel != null)
            {
                // Tells the view model that editing is active and which questioncode is being
                // edited. CancelEdit later clears this with false and an empty code.
                contextViewModel.SetEditQuestionStatus(true, question.questioncode);
            }


            // The floating canvas is aligned 10 pixels above the editor's top edge in scrollviewer
            // coordinates. For example, an editor whose top is at Y = 250 gives a top margin of
            // 240.
            CanvasCtrl.Visibility = Visibility.Visible;

            Point mousePoint = qsEditCtrl.TransformToAncestor(scrollviewer).Transform(new Point(0, 0));
            //设置面板显示的绝对位置
            CanvasCtrl.Margin = new Thickness(0, mousePoint.Y - 10, 0, 0);

        }

        /// <summary>
        /// Same path as QsDetailCtrl_OnOnAiBtnEdit. It blocks a second editor, checks isAllowEdit,
        /// swaps the detail control for the service editor, moves the button panel and positions
        /// CanvasCtrl.
        /// </summary>
        private void BtnEdit_OnClick(object sender, RoutedEventArgs e)
        {
            List<UserControl> list = KnowledgeEdit.GetChildObjects<UserControl>("");

            if (list != null)
            {
                foreach (UserControl item in list)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                }
            }

            AiButton c = sender as AiButton;
            if (c == null)
            {
                return;
            }

            Grid gdquestion = VisualTreeUtils.GetParentObject<Grid>(c, "gdquestion");
            if (gdquestion == null)
            {
                return;
            }
            QuestionDetailControl detailCtrl = gdquestion.GetChildObject<QuestionDetailControl>("");
            if (detailCtrl == null)
            {
                return;
            }
            var question = detailCtrl.DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }

            if (question.isAllowEdit == "0")
            {
                return;
            }

            detailCtrl.Visibility = Visibility.Collapsed;
            question.IsQuestionEdit = true;
            var newQuestion = question.CopyObject();

            QuestionType paperType = QuestionType.LibaryManagerKnowledge;

            var qsEditCtrl = QuestionFactory.GetQuestionService().ShowQuestionControl(paperType, newQuestion, false, new List<GetGameTemplateRsp.QuestionRule>(), true, string.IsNullOrEmpty(question.questionid));
            Grid.SetRow(qsEditCtrl, 1);
            Grid.SetColumn(qsEditCtrl, 2);
            gdquestion.Children.Add(qsEditCtrl);

            var stkBottom = VisualTreeUtils.GetParentObject<StackPanel>(c, "StkQuestionEditCtrl");
            if (stkBottom != null)
            {
                gdquestion.Children.Remove(stkBottom);
                Grid.SetRow(stkBottom, 0);
                Grid.SetColumn(stkBottom, 0);
                Grid.SetColumnSpan(stkBottom, 4);
                gdquestion.Children.Add(stkBottom);
            }

            KnowledgeEditViewModel contextViewModel = DataContext as KnowledgeEditViewModel;
            if (contextViewModel != null)
            {
                contextViewModel.SetEditQuestionStatus(true, question.questioncode);
            }


            CanvasCtrl.Visibility = Visibility.Visible;

            Point mousePoint = qsEditCtrl.TransformToAncestor(scrollviewer).Transform(new Point(0, 0));
            //设置面板显示的绝对位置
            CanvasCtrl.Margin = new Thickness(0, mousePoint.Y - 10, 0, 0);

        }


        /// <summary>
        /// Asks for confirmation before anything else. Only an explicit No cancels; any other
        /// result continues. The sender must be a Button whose DataContext is the question.
        /// </summary>
        private void QsDetailCtrl_OnOnAiBtnSelect(object sender, RoutedEventArgs e)
        {
            if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                "LearnToPractice_DeleteQuestionTip"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
            {
                return;
            }

            GetQuestionDetailResp.Question question = ((Button)sender).DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }
            // Removal goes ahead only when the Grid lookup from KnowledgeEdit returns a grid and
            // the DataContext is a KnowledgeEditViewModel.
            Grid gdPaper = VisualTreeUtils.GetParentObject<Grid>(KnowledgeEdit, "");
            if (gdPaper == null)
            {
                return;
            }

            KnowledgeEditViewModel vm = this.DataContext as KnowledgeEditViewModel;
            if (vm != null)
            {
                vm.RemoveQuestion(question);
            }
        }

        /// <summary>
        /// Same confirm, look-up and RemoveQuestion steps as QsDetailCtrl_OnOnAiBtnSelect.
        /// </summary>
        private void QsDetailCtrl_OnOnAiBtnDelete(object sender, RoutedEventArgs e)
        {
            if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                "LearnToPractice_DeleteQuestionTip"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
            {
                return;
            }

            GetQuestionDetailResp.Question question = ((Button)sender).DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }
            Grid gdPaper = VisualTreeUtils.GetParentObject<Grid>(KnowledgeEdit, "");
            if (gdPaper == null)
            {
                return;
            }

            KnowledgeEditViewModel vm = this.DataContext as KnowledgeEditViewModel;
            if (vm != null)
            {
                vm.RemoveQuestion(question);
            }

        }

        /// <summary>
        /// Same confirm, look-up and RemoveQuestion steps as the other delete handlers, wired to
        /// the entry's delete button.
        /// </summary>
        private void BtnDel_OnClick(object sender, RoutedEventArgs e)
        {

            if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                "LearnToPractice_DeleteQuestionTip"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
            {
                return;
            }

            GetQuestionDetailResp.Question question = ((Button)sender).DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }
            Grid gdPaper = VisualTreeUtils.GetParentObject<Grid>(KnowledgeEdit, "");
            if (gdPaper == null)
            {
                return;
            }

            KnowledgeEditViewModel vm = this.DataContext as KnowledgeEditViewModel;
            if (vm != null)
            {
                vm.RemoveQuestion(question);
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Walks every list item, but ContainerFromIndex returns null for items that have no
            // generated container, so only realized entries are checked. The first entry found
            // holding a PublishQuestionControl decides the outcome, and the method returns after
            // handling it.
            for (int i = 0; i < LbQuestion.Items.Count; i++)
            {
                DependencyObject dependencyObject = LbQuestion.ItemContainerGenerator.ContainerFromIndex(i);
                if (dependencyObject != null)
                {

                    ContentPresenter presenter = dependencyObject as ContentPresenter;
                    if (presenter != null)
                    {//判断子类是否有用户输入
                        DataTemplate template = presenter.ContentTemplate;
                        if (template != null)
                        {
                            // FindName on the item template, with the presenter as the templated
                            // parent, finds the "gdquestion" grid inside that particular entry.
                            Grid gdquestion = template.FindName("gdquestion", presenter) as Grid;
                            if (gdquestion != null)
                            {
                                List<UserControl> list = gdquestion.GetChildObjects<UserControl>("");
                                if (list != null)
                                {
                                    UserControl publishQsCtrl = null;
                                    foreach (UserControl item in list)
                                    {
                                        if (item.GetType().Name == "PublishQuestionControl")
                                        {
                                            publishQsCtrl = item;
                                            break;
                                        }
                                    }
                                    if (publishQsCtrl != null)
                                    {
                                        QuestionDetailControl detailCtrl = gdquestion.GetChildObject<QuestionDetailControl>("");
                                        if (detailCtrl != null)
                                        {
                                            // The detail control and its correct button stay
                                            // hidden while the save is in progress.
                                            // PaperQuestionEditSave makes the detail control
                                            // visible again.
                                            detailCtrl.Visibility = Visibility.Collapsed;
                                            detailCtrl.CorrectButtonVisibility = Visibility.Collapsed;
                                            IQuestionService qsService = QuestionFactory.GetQuestionService();
                                            if (qsService != null)
                                            {
                                                IQuestionService service = qsService;
                                                // If the service reports that the editor has no
                                                // knowledge set, the user is told and the method
                                                // stops with the editor still open.
                                                if (service.IsQuestionLackOfKnowledge(publishQsCtrl))
                                                {
                                                    MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                                                        "GlobalLanguage_SetQuestionKnowledge")
                                                        , MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                                    return;
                                                }

                                                _isDeleteAfterSave = false;
                                                // When the service reports the question does not
                                                // support the learn test, a confirmation is shown.
                                                // OK saves with the delete flag set, while Cancel
                                                // discards the edit through CancelEdit.
                                                bool suppportLearnTest = service.CheckIsSupportIntelligenceLearnTest(publishQsCtrl);

                                                if (!suppportLearnTest)
                                                {
                                                    if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey(
                                                        "GlobalLanguage_EditLearnTestQuestionTips"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.OK)
                                                    {
                                                        _isDeleteAfterSave = true;
                                                        this.qsDetailCtrl = detailCtrl;
                                                        this.gdQuestion = gdquestion;
                                                        this.qsEditCtrl = publishQsCtrl;
                                                        // The callback is assigned before the save call so
                                                        // the service can report the saved question back to
                                                        // PaperQuestionEditSave.
                                                        service.OnPaperQuestionEdit = PaperQuestionEditSave;
                                                        service.PaperQuetsionEditSave(publishQsCtrl);
                                                    }
                                                    else
                                                    {
                                                        CancelEdit();
                                                    }
                                                    return;
                                                }
                                                qsDetailCtrl = detailCtrl;
                                                gdQuestion = gdquestion;
                                                qsEditCtrl = publishQsCtrl;
                                                service.OnPaperQuestionEdit = PaperQuestionEditSave;
                                                // In the normal path the flag stays false, so
                                                // SetQuestionSaved is told not to delete.
                                                service.PaperQuetsionEditSave(publishQsCtrl);
                                                return;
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
        /// 编辑试题保存事件处理
        /// </summary>
        /// <param name="parameter"></param>
        public void PaperQuestionEditSave(object parameter)
        {
            // The callback parameter must be a QuestionParam. Anything else returns at once,
            // leaving the editor in place and the canvas visible.
            var questionParam = parameter as QuestionParam;
            if (questionParam == null)
            {
                return;
            }
            //保存完试题以后，获取试题详情
            var question = PaperFactory.GetPaperService.GetQuestionDetail(questionParam.QuestionId).question;
            question.IsModify = questionParam.IsModify;
            KnowledgeEditViewModel contextViewModel = DataContext as KnowledgeEditViewModel;
            if (contextViewModel != null)
            {
                contextViewModel.SetQuestionSaved(question, _isDeleteAfterSave);
            }
            // The editor is removed and the detail control restored only when all three captured
            // references are set.
            if (qsDetailCtrl != null && gdQuestion != null && qsEditCtrl != null)
            {
                qsDetailCtrl.CorrectButtonVisibility = Visibility.Collapsed;
                gdQuestion.Children.Remove(qsEditCtrl);
                qsDetailCtrl.Visibility = Visibility.Visible;
            }

            CanvasCtrl.Visibility = Visibility.Collapsed;
        }


        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            CancelEdit();
        }

        /// <summary>
        /// Keeps CanvasCtrl beside whichever editor is open as the list scrolls. The editor's top
        /// edge is measured relative to the scroll viewer, and LbQuestion's height is used as the
        /// visible extent.
        /// </summary>
        private void Scrollviewer_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            //确定选中位置
            List<UserControl> list = this.GetChildObjects<UserControl>("");
            if (list == null)
            {
                return;
            }
            foreach (UserControl item in list)
            {
                if (item.GetType().Name == "PublishQuestionControl")
                {
                    Point mousePoint = item.TransformToAncestor(scrollviewer).Transform(new Point(0, 0));
                    //判断可编辑区是否在显示范围
                    if (mousePoint.Y + item.ActualHeight <= 0 || mousePoint.Y > LbQuestion.ActualHeight)
                    {
                        CanvasCtrl.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        if (mousePoint.Y <= 0)
                        {
                            CanvasCtrl.Margin = new Thickness(0, 10, 0, 0);
                        }
                        else
                        {
                            CanvasCtrl.Margin = new Thickness(0, mousePoint.Y, 0, 0);
                        }
                        CanvasCtrl.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// 取消试卷预览的编辑状态
        /// </summary>
        private void CancelEdit()
        {
            // Visits each realized entry, removes any PublishQuestionControl, restores the detail
            // control and clears IsQuestionEdit. The canvas is hidden only for entries whose
            // detail control carries a question.
            for (int i = 0; i < LbQuestion.Items.Count; i++)
            {
                DependencyObject dependencyObject = LbQuestion.ItemContainerGenerator.ContainerFromIndex(i);
                if (dependencyObject != null)
                {
                    ContentPresenter presenter = dependencyObject as ContentPresenter;
                    if (presenter != null)
                    {//判断子类是否有用户输入
                        DataTemplate template = presenter.ContentTemplate;
                        if (template != null)
                        {
                            Grid gdquestion = template.FindName("gdquestion", presenter) as Grid;
                            if (gdquestion != null)
                            {
                                List<UserControl> list = gdquestion.GetChildObjects<UserControl>("");
                                if (list != null)
                                {
                                    UserControl publishQsCtrl = null;
                                    foreach (UserControl item in list)
                                    {
                                        if (item.GetType().Name == "PublishQuestionControl")
                                        {
                                            publishQsCtrl = item;
                                            break;
                                        }
                                    }
                                    if (publishQsCtrl != null)
                                    {
                                        QuestionDetailControl detailCtrl = gdquestion.GetChildObject<QuestionDetailControl>("");
                                        if (detailCtrl != null)
                                        {
                                            detailCtrl.CorrectButtonVisibility = Visibility.Collapsed;
                                            gdquestion.Children.Remove(publishQsCtrl);
                                            detailCtrl.Visibility = Visibility.Visible;
                                            //把编辑状态为设置为fasle
                                            var question = detailCtrl.DataContext as GetQuestionDetailResp.Question;
                                            if (question != null)
                                            {
                                                question.IsQuestionEdit = false;
                                                CanvasCtrl.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Runs whether or not an editor was found, so the view model's edit status is cleared
            // on every call.
            KnowledgeEditViewModel contextViewModel = DataContext as KnowledgeEditViewModel;
            if (contextViewModel != null)
            {
                contextViewModel.SetEditQuestionStatus(false, string.Empty);
            }
        }

        /// <summary>
        /// The message payload is the page count. A null payload is ignored, and a value that
        /// Convert.ToInt32 cannot convert throws. The same count is set on PageCount and passed to
        /// PagingProcess.
        /// </summary>
        private void OnPageInfoChanged(object obj)
        {
            if (obj == null)
                return;
            int count = Convert.ToInt32(obj);
            PagerCtrl.PageCount = count;
            PagerCtrl.PagingProcess(count);
        }

        #region 消息处理

        /// <summary>
        /// The view itself is registered as the recipient, and UnRegisterMsg uses it to remove the
        /// same subscription.
        /// </summary>
        private void RegisterMsg()
        {

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(
                global::AddinService.Message.IntelligenceLearnTestMsg.MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED, OnPageInfoChanged, this);
        }

        private void UnRegisterMsg()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(
                global::AddinService.Message.IntelligenceLearnTestMsg.MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED, this);
        }

        #endregion

        /// <summary>
        /// 关闭toolTip，关闭Popup元素；
        /// </summary>
        public void Dispose()
        {
            // Drops the messenger subscription and clears the AI menu buttons. Nothing here calls
            // it, so the owner of the view must.
            UnRegisterMsg();
            DisposeAiMenuButton();
        }

        /// <summary>
        /// For each realized entry, finds the AiMenuButton named "CorrectButton" in its grid and
        /// sets both its ShowContent and Style to null. Entries without a generated container are
        /// skipped.
        /// </summary>
        public void DisposeAiMenuButton()
        {
            for (int i = 0; i < LbQuestion.Items.Count; i++)
            {
                DependencyObject dependencyObject = LbQuestion.ItemContainerGenerator.ContainerFromIndex(i);
                if (dependencyObject != null)
                {
                    ContentPresenter presenter = dependencyObject as ContentPresenter;
                    if (presenter != null)
                    {//判断子类是否有用户输入
                        DataTemplate template = presenter.ContentTemplate;
                        if (template != null)
                        {
                            Grid gdquestion = template.FindName("gdquestion", presenter) as Grid;
                            if (gdquestion != null)
                            {
                                AiMenuButton childItem = VisualTreeUtils.GetChildObject<AiMenuButton>(gdquestion, "CorrectButton");
                                if (childItem != null)
                                {
                                    childItem.ShowContent = null;
                                    childItem.Style = null;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
