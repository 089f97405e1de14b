/*
 * Lets the user pick, preview and confirm one game template from a horizontally scrolling list
 * held by a QueryGameTemplateViewModel, keeping that choice in step with the enclosing
 * question-query view. On Loaded the control takes the view model from its DataContext and gives
 * it ScrollToLeftEnd as a callback, so the view model can bring the checked template into view. A
 * click compares the checked template with the stored SelectGameTemplateInfo and asks for
 * confirmation when questions are already selected. It then updates the view model, broadcasts the
 * change and reinitialises the question statistics. A double-click plays the checked template in a
 * popup dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.View.GameExerciseView.PrepareCenter;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Paper.View.SelectQuestion
{
    /// <summary>
    /// GameTemplateSelectControl.xaml 的交互逻辑
    /// </summary>
    public partial class GameTemplateSelectControl : UserControl
    {
        /// <summary>
        /// Set only in the Loaded handler; it stays null when the DataContext is not a
        /// QueryGameTemplateViewModel, and every handler then returns at once.
        /// </summary>
        private QueryGameTemplateViewModel QueryGameTemplateVm { get; set; }

        public GameTemplateSelectControl()
        {
            InitializeComponent();
            // The view model is read on Loaded rather than here, since the DataContext is usually
            // assigned or inherited after construction.
            Loaded += GameTemplateSelectControl_Loaded;
        }

        void GameTemplateSelectControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is QueryGameTemplateViewModel)
            {
                QueryGameTemplateVm = DataContext as QueryGameTemplateViewModel;
                // Gives the view model a delegate back into this control, so it can ask for
                // scrolling without holding a reference to the view.
                QueryGameTemplateVm.GameTemplateScrollToLeftEnd = ScrollToLeftEnd;
            }
        }

        public void ScrollToLeftEnd()
        {
            if (QueryGameTemplateVm == null || QueryGameTemplateVm.GameTemplateList == null || QueryGameTemplateVm.GameTemplateList.Count <= 0)
            {
                return;
            }
            // Only the first checked template is scrolled to.
            List<JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate> list = QueryGameTemplateVm.GameTemplateList.Where(o => o.IsChecked == true).ToList();
            if (list.Count <= 0)
            {
                return;
            }
            JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate model = list[0];
            int index = QueryGameTemplateVm.GameTemplateList.IndexOf(model);
            // Templates at index 0 to 2 leave the scroll position unchanged.
            if (index == -1 || index <= 2)
            {
                return;
            }
            // The offset assumes each item is 189 units wide and keeps one item visible to the
            // left of the checked one. For example, index 5 gives (5 - 1) * 189 = 756.
            Scrollviewer.ScrollToHorizontalOffset((index - 1) * 189);
        }

        private void RadGame_OnClick(object sender, RoutedEventArgs e)
        {
            if (QueryGameTemplateVm == null)
            {
                return;
            }
            // The click is ignored unless an ancestor UserControl named "QueryQuestionCtrl" exists
            // and its DataContext is a QueryQuestionViewModel.
            UserControl ucQueryQuestion = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<UserControl>(this, "QueryQuestionCtrl");
            if (ucQueryQuestion == null)
            {
                return;
            }
            QueryQuestionViewModel queryQuestionVm = ucQueryQuestion.DataContext as QueryQuestionViewModel;
            if (queryQuestionVm == null)
            {
                return;
            }
            // hasSelect becomes true when any chapter of any paper level already has displayed
            // questions; it decides whether a template change needs confirmation.
            bool hasSelect = false;
            if (queryQuestionVm.SelectQuestionNumberStatisticsVm != null && queryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList != null)
            {
                foreach (JsonModel.Paper.PaperLevel paperLevel in queryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (JsonModel.Paper.PaperChapter paperChapter in paperLevel.paperChapterList)
                        {
                            if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                            {
                                hasSelect = true;
                                break;
                            }
                        }
                    }
                }
            }
            // With no templates loaded there is nothing to select.
            if (QueryGameTemplateVm.GameTemplateList == null || QueryGameTemplateVm.GameTemplateList.Count <= 0)
            {
                return;
            }
            foreach (JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate gameTemplate in QueryGameTemplateVm.GameTemplateList)
            {
                if (gameTemplate.IsChecked == true)
                {
                    if (QueryGameTemplateVm.SelectGameTemplateInfo != null && !string.IsNullOrEmpty(QueryGameTemplateVm.SelectGameTemplateInfo.templateId))
                    {
                        // Clicking the template that is already the stored selection changes
                        // nothing and sends no message.
                        if (gameTemplate.templateId == QueryGameTemplateVm.SelectGameTemplateInfo.templateId)
                        {
                            return;
                        }
                    }
                    // Confirmation is asked only when a different template was chosen before and
                    // questions are already selected; the first choice, or a change with no
                    // selected questions, goes straight through.
                    if (QueryGameTemplateVm.SelectGameTemplateInfo != null && !string.IsNullOrEmpty(QueryGameTemplateVm.SelectGameTemplateInfo.templateId) && gameTemplate.templateId != QueryGameTemplateVm.SelectGameTemplateInfo.templateId && hasSelect)
                    {
                        MsgResult msgResult = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.Paper_ReselectSelectedQuestion, MsgButton.OkCancel, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Simple);
                        if (msgResult == MsgResult.Cancel)
                        {
                            // On Cancel the previous template is checked again and the clicked one
                            // unchecked, which restores the list to its earlier state before
                            // returning.
                            foreach (JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate subGameTemplate in QueryGameTemplateVm.GameTemplateList)
                            {
                                if (QueryGameTemplateVm.SelectGameTemplateInfo != null && subGameTemplate.templateId == QueryGameTemplateVm.SelectGameTemplateInfo.templateId)
                                {
                                    subGameTemplate.IsChecked = true;
                                }
                            }
                            gameTemplate.IsChecked = false;
                            return;
                        }
                    }
                    // From here the clicked template becomes the current selection: its name, the
                    // selected flag and the stored template object are all set.
                    QueryGameTemplateVm.GameTemplateName = gameTemplate.templateName;
                    QueryGameTemplateVm.IsSelectGameTemplate = true;
                    if (QueryGameTemplateVm.SelectGameTemplateInfo == null)
                    {
                        QueryGameTemplateVm.SelectGameTemplateInfo = new JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate();
                    }
                    QueryGameTemplateVm.SelectGameTemplateInfo = gameTemplate;
                    QueryGameTemplateVm.IsGameSupportLayert = false;
                    // IsGameSupportLayert is true only when supportLevel is exactly "1"; empty or
                    // any other value leaves it false.
                    if (!string.IsNullOrEmpty(gameTemplate.supportLevel) && gameTemplate.supportLevel == "1")
                    {
                        QueryGameTemplateVm.IsGameSupportLayert = true;
                    }
                    // Other parts of the program learn of the new template through the messenger
                    // before the statistics are rebuilt.
                    Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANAGEGAMETEMPLATE, QueryGameTemplateVm.SelectGameTemplateInfo);
                    if (queryQuestionVm.SelectQuestionNumberStatisticsVm != null)
                    {
                        // InitData rebuilds the question statistics for the newly chosen template.
                        queryQuestionVm.SelectQuestionNumberStatisticsVm.InitData();
                    }
                }
            }
        }


        private void RadGame_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (QueryGameTemplateVm == null)
            {
                return;
            }
            JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate curTemplate = null;
            if (QueryGameTemplateVm.GameTemplateList == null || QueryGameTemplateVm.GameTemplateList.Count <= 0)
            {
                return;
            }
            // If several templates were checked, the last checked one in list order is previewed.
            foreach (JsonModel.Game.getGameTemplate.GetGameTemplateRsp.GameTemplate gameTemplate in QueryGameTemplateVm.GameTemplateList)
            {
                if (gameTemplate.IsChecked == true)
                {
                    curTemplate = gameTemplate;
                }
            }
            if (curTemplate == null)
            {
                return;
            }
            // The stored templatePath is turned into a server URI for the player.
            string swfPath = ServerUriService.GetServerUriByRelativePathOrFileId(curTemplate.templatePath);
            // The preview gets its own id made of "TestGame_" followed by the templateId, plus the
            // resolved swf path and the demo title.
            GameExerciseFlashControl uc = new GameExerciseFlashControl()
            {
                paperID = "TestGame_" + curTemplate.templateId,
                TemplateSwfPath = swfPath,
                Titile = LanguageFactory.LanguageKeys.Paper_GameDemo
            };
            uc.HideTitleBar();
            try
            {
                // The preview is shown as a popup dialog owned by the window that contains this
                // control.
                PlayerFactory
                    .GetResourceLoader(uc, ResourceEnvironment.Admin, LanguageFactory.LanguageKeys.Paper_GameDemo, null, false).
                    ShowAsDialog(Window.GetWindow(this), ResourceJoint.Setting, ResourceLevel.Popup,
                        true);
            }
            catch (Exception ex)
            {
                // A failure while loading or showing the preview is written to the error log with
                // its stack trace and is not rethrown, so the list stays usable.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "游戏练习预览:" + ex.StackTrace);
            }
        }
    }
}
