/*
 * Hosts a paper or game-exercise editing workflow in two content areas: QuestionCtrl holds the
 * question-selection stage (manual selection or smart-organize conditions), and PublishPapernCtrl
 * holds the publish stage. Which of the two is visible records the current stage, and Closing
 * reads that to pick its confirmation. Loaded builds the first child view from the mode flags on
 * PaperPanelControlVm, which IResourceView.SetViewModel supplies. Moving forward (preview, smart
 * next step, import-complete message) validates levels, passes PaperLevelList to the publish view
 * model and initialises it. Moving back rebuilds the selection statistics from the publish model's
 * paper, and messenger messages toggle the loading overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using AddinService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.ViewModel;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using AddinService.EventHandler.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Paper.View.PaperView.PrepareCenter;
using RalmeNix.Paper.Service;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.View.SelectQuestion;
using RalmeNix.Paper.View.SmartOrganizePaper;
using RalmeNix.Paper.ViewModel.SmartOrganizePaper;
using RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;

namespace RalmeNix.Paper.View
{
    /// <summary>
    /// PaperPanelControl.xaml 的交互逻辑
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.CreateTestPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Paper, ShowType = AddinService.Enum.Resource.ResourceShowType.Edit)]
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.SmartPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Paper, ShowType = AddinService.Enum.Resource.ResourceShowType.Edit)]
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = AddinService.Enum.Resource.HotType.Essay, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Free, ShowType = AddinService.Enum.Resource.ResourceShowType.None)]
    public partial class PaperPanelControl : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable, AddinService.Interface.ResourcePlayer.Base.IResourceClose
    {
        public event CloseEventHandler CloseEvent;
        /// <summary>
        /// Root view model for every handler in this control; it is assigned in SetViewModel and
        /// cleared in Dispose, and most handlers check it for null before touching the child view
        /// models.
        /// </summary>
        public PaperPanelControlViewModel PaperPanelControlVm { get; set; }
        public PaperPanelControl()
        {
            // InitializeComponent must run first so the named elements (QuestionCtrl,
            // PublishPapernCtrl, the loading ring) exist before any handler can reach them.
            InitializeComponent();
            this.Loaded += PaperPanelControl_Loaded;

            // Subscribes this control, passed as the recipient token, to three messages: an
            // imported PaperModel goes to ImportQuestionComplete, and two parameterless messages
            // drive the loading overlay, whose handlers route their UI changes through
            // DispatcherUtils.Invoke.
            RalmeNix.Core.Interface.Message.IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().Register<RalmeNix.JsonModel.Paper.PaperModel>(PaperMsg.MSG_QUESTIONIMPORTCOMPLETE, ImportQuestionComplete, this);
            messangerService.GetMessanger().Register(PaperMsg.MSG_QUESTIONHIDELOADING, HideLoading, this);
            messangerService.GetMessanger().Register(PaperMsg.MSG_QUESTIONSHOWLOADING, ShowLoading, this);
        }

        /// <summary>
        /// Picks the initial stage from the first true flag in the order IsQueryQuestion,
        /// IsModifyPaper, IsModifyGameExercise, IsSmartOrganizePaper; the query and smart modes
        /// show the selection area, and the two modify modes show the publish area. If no flag is
        /// set, neither area is changed.
        /// </summary>
        private void PaperPanelControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Nothing is built until a view model has been assigned through SetViewModel.
            if (PaperPanelControlVm!=null)
            {
                if (PaperPanelControlVm.IsQueryQuestion)//选题
                {
                    PublishPapernCtrl.Visibility = Visibility.Collapsed;
                    QuestionCtrl.Visibility = Visibility.Visible;
                    // The type check keeps an existing child in place, so running Loaded again
                    // (WPF raises it each time the element is put back into a visual tree) does
                    // not create a second view or reset its state.
                    if (!(QuestionCtrl.Content is QueryQuestionControl))
                    {
                       QueryQuestionControl queryQuestionCtrl = new QueryQuestionControl();
                        // Removing each handler before adding it guarantees one subscription per
                        // event; the same pairing is used for every child view created in this
                        // control.
                        queryQuestionCtrl.OnClosePaperPanel -= ViewOnClosePaperPanel;
                        queryQuestionCtrl.OnAiBtnPreviewPaper -= queryQuestionCtrl_OnAiBtnPreviewPaper;
                        queryQuestionCtrl.OnClosePaperPanel += ViewOnClosePaperPanel;
                        queryQuestionCtrl.OnAiBtnPreviewPaper += queryQuestionCtrl_OnAiBtnPreviewPaper;
                        queryQuestionCtrl.DataContext = PaperPanelControlVm.QueryQuestionVm;
                        // The old child is detached by setting Content to null before the new
                        // control is placed.
                        QuestionCtrl.Content = null;
                        QuestionCtrl.Content = queryQuestionCtrl;
                    }
                }
                else if(PaperPanelControlVm.IsModifyPaper)//修改试卷
                {
                    PublishPapernCtrl.Visibility = Visibility.Visible;
                    QuestionCtrl.Visibility = Visibility.Collapsed;
                    if (!(PublishPapernCtrl.Content is PublishPaperView))
                    {
                        PublishPaperView publishPaperView = new PublishPaperView();
                        publishPaperView.OnButtonCancel -= ViewOnClosePaperPanel;
                        publishPaperView.OnButtonCancel += ViewOnClosePaperPanel;
                        publishPaperView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                        publishPaperView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                        publishPaperView.DataContext = PaperPanelControlVm.PublishPaperVm;
                        PublishPapernCtrl.Content = null;
                        PublishPapernCtrl.Content = publishPaperView;
                        // Announces that the publish page is ready; this happens only when the
                        // publish view is created here, not when an existing one is reused.
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE);

                    }
                }
                else if (PaperPanelControlVm.IsModifyGameExercise)//修改游戏练习
                {
                    PublishPapernCtrl.Visibility = Visibility.Visible;
                    QuestionCtrl.Visibility = Visibility.Collapsed;
                    if (!(PublishPapernCtrl.Content is GameExerciseView.PrepareCenter.PublishGameExerciseView))
                    {
                        GameExerciseView.PrepareCenter.PublishGameExerciseView publishGameExerciseView = new GameExerciseView.PrepareCenter.PublishGameExerciseView();
                        // The view receives the modify flag directly, in addition to its
                        // DataContext.
                        publishGameExerciseView.IsModifyGameExercise = PaperPanelControlVm.IsModifyGameExercise;
                        publishGameExerciseView.OnButtonCancel -= ViewOnClosePaperPanel;
                        publishGameExerciseView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                        publishGameExerciseView.OnButtonCancel += ViewOnClosePaperPanel;
                        publishGameExerciseView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                        publishGameExerciseView.DataContext = PaperPanelControlVm.PublishGameExerciseVm;
                        PublishPapernCtrl.Content = null;
                        PublishPapernCtrl.Content = publishGameExerciseView;
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_PAPERQUERYPAGECOMPLETE);

                    }
                }
                else if (PaperPanelControlVm.IsSmartOrganizePaper)//智能组题
                {
                    PublishPapernCtrl.Visibility = Visibility.Collapsed;
                    QuestionCtrl.Visibility = Visibility.Visible;
                    // Smart mode uses its own conditions control, whose close and next-step events
                    // go to the smart-specific handlers instead of the preview flow.
                    if (!(QuestionCtrl.Content is SmartOrganizeConditions))
                    {
                        SmartOrganizeConditions ctrl = new SmartOrganizeConditions();
                        ctrl.OnClosePaperPanel -= SmartOrganizeConditionsOnClosePaperPanel;
                        ctrl.OnGotoNextStep -= SmartOrganizeConditionsOnGotoNextStep;
                        ctrl.OnClosePaperPanel += SmartOrganizeConditionsOnClosePaperPanel;
                        ctrl.OnGotoNextStep += SmartOrganizeConditionsOnGotoNextStep;
                        ctrl.DataContext = PaperPanelControlVm.SmartOrganizeConditionsVm;
                        QuestionCtrl.Content = null;
                        QuestionCtrl.Content = ctrl;
                    }
                }
                // Runs after the stage has been chosen and acts only when QuestionCtrl already
                // holds a QueryQuestionControl whose DataContext is a QueryQuestionViewModel; in
                // the other modes the request has no effect here.
                if (PaperPanelControlVm.GetIsGoCreateEnglishCommposition())
                {
                    if (QuestionCtrl != null && QuestionCtrl.Content is QueryQuestionControl)
                    {
                        QueryQuestionViewModel queryQuestionVm = (QuestionCtrl.Content as QueryQuestionControl).DataContext as QueryQuestionViewModel;
                        if (queryQuestionVm != null)
                        {
                            queryQuestionVm.GoCreateEnglishCommposition();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves from selection to publishing in three steps: check that the selected levels
        /// contain questions, put the displayed questions in the question cache when not running
        /// under OFFICE, then show and initialise either the paper or the game-exercise publish
        /// view. Any failed check shows a prompt and leaves the selection stage visible.
        /// </summary>
        void queryQuestionCtrl_OnAiBtnPreviewPaper(object sender, RoutedEventArgs e)
        {
            if (PaperPanelControlVm != null)
            {
                // The whole validation block is skipped when the level list is null.
                if (PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList != null)
                {
                    string title;
                    #region 设置
                    // The title is only used to prefix prompts: paper modes use the paper's title
                    // or the generic homework label, and every other mode uses the exercise's
                    // title or the generic game-exercise label, wrapped in Chinese-style quotation
                    // marks.
                    if (PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsCreatePaper)//检查是否存在无题目的层次
                    {
                         title = "“" + LanguageFactory.LanguageKeys.GlobalLanguage_Homework + "”";
                        if (PaperPanelControlVm.PublishPaperVm != null && PaperPanelControlVm.PublishPaperVm.Paper != null)
                        {
                            title = "“" + PaperPanelControlVm.PublishPaperVm.Paper.title + "”";
                        }
                       
                    }
                    else
                    {
                        title = "“" + LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise + "”";
                        if (PaperPanelControlVm.PublishGameExerciseVm != null && PaperPanelControlVm.PublishGameExerciseVm.Paper != null)
                        {
                            string tempTitle = PaperPanelControlVm.PublishGameExerciseVm.Paper.title;
                            // When the exercise title still equals oldPaperTitle, and a game
                            // template is selected, a name is generated from the template. If the
                            // titles differ, the user's title is kept. If no template is selected,
                            // the generic label stays.
                            if (PaperPanelControlVm.oldPaperTitle == tempTitle)
                            {
                                if (PaperPanelControlVm.QueryQuestionVm != null && PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm !=null
                                    && PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm.SelectGameTemplateInfo != null)
                                {
                                    string tempValue = PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm.SelectGameTemplateInfo.templateName;
                                    // Names of six characters or fewer are kept whole; a template
                                    // named "ABCDEFGH" becomes "ABCDEF", and the generated title
                                    // is "ABCDEF-" followed by the eight-digit day and the
                                    // four-digit hour and minute.
                                    if (tempValue.Length > 6)
                                    {
                                        tempValue = tempValue.Substring(0, 6);
                                    }
                                    title = tempValue + "-" + System.DateTime.Now.ToString("yyyyMMdd") + "-" + System.DateTime.Now.ToString("HHmm");
                                    // The generated name is applied to the model and the displayed
                                    // title, and stored in oldPaperTitle, so the next preview
                                    // compares the exercise title against this generated name.
                                    PaperPanelControlVm.Rename(title);
                                    PaperPanelControlVm.RefreshTitleName(title);
                                    PaperPanelControlVm.oldPaperTitle = title;
                                    // Quotation marks are added only after the name has been
                                    // stored, so the saved title does not carry them.
                                    title = "“" +title+ "”";
                                }
                            }
                            else
                            {
                                title = "“" + tempTitle + "”";
                            }
                        }
                    }
                    // More than one level, or a single level without IsLoadAdd, gets the per-level
                    // check with level names in the message. A single IsLoadAdd level gets the
                    // shorter message below. An empty list is not checked.
                    if (PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count > 1)
                    {
                        if (!ValidatePaperInfo(title))
                        {
                            return;
                        }
                    }
                    else if (PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count == 1 && !PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList[0].IsLoadAdd)
                    {
                        if (!ValidatePaperInfo(title))
                        {
                            return;
                        }
                    }
                    else if (PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count == 1 && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList[0].IsLoadAdd)
                    {
                        // This branch checks only the single IsLoadAdd level; a level passes when
                        // at least one of its chapters has one or more displayed questions.
                        foreach (PaperLevel paperLevel in PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                        {
                            if (paperLevel.paperChapterList==null || paperLevel.paperChapterList.Count <= 0)
                            {
                                MsgBoxService.ShowMsg(title + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"),MsgButton.OK,LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.AboveDialog);
                                return;
                            }
                            else
                            {
                                bool hasQuestion = false;
                                foreach (PaperChapter paperChapter in paperLevel.paperChapterList)
                                {
                                    if (paperChapter.DisplayQuestions!=null && paperChapter.DisplayQuestions.Count > 0)
                                    {
                                        hasQuestion = true;
                                    }
                                }
                                if (!hasQuestion)
                                {
                                    MsgBoxService.ShowMsg(title + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                                    return;
                                }
                            }

                        }
                    }
                    #endregion

                }               
                // Each displayed question is stored in the question cache under its questionid,
                // wrapped in a detail response whose serverResult.resultCode is 0 and whose
                // question is the object already held by the chapter.
                if (ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.OFFICE)
                {
                    // This loop assumes PaperLevelList and every paperChapterList are non-null.
                    // Chapters without a question list are skipped.
                    foreach (PaperLevel paperLevel in PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                    {
                        foreach (var chapter in paperLevel.paperChapterList)
                        {
                            if (chapter.DisplayQuestions == null)
                            {
                                continue;
                            }
                            foreach (var item in chapter.DisplayQuestions)
                            {
                                JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailReq questionDetailReq = new
                                    JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailReq() { questionid = item.questionid
                                        };
                                JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp questionDetailRsp = new
                                    JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp() { serverResult = new JsonModel.Public.ServerResult() { resultCode = 0 }, question = item };
                                BusinessFactory.GetInstance().GetCacheQuestionService().CacheQuestion(questionDetailReq, questionDetailRsp);
                            }
                        }
                    }
                }
                // Second stage: show the publish area and hand the selected levels to the matching
                // publish view model.
                if (PaperPanelControlVm != null)
                {
                    // A newly created publish view gets InitNewPaper, and a view that already
                    // exists (for example after returning from reselection) gets InitModifyPaper;
                    // both receive PaperLevelList first.
                    if (PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsCreatePaper)//试卷
                    {
                        QuestionCtrl.Visibility = Visibility.Collapsed;
                        PublishPapernCtrl.Visibility = Visibility.Visible;
                        if (!(PublishPapernCtrl.Content is PublishPaperView))
                        {
                            PublishPaperView publishPaperView = new PublishPaperView();
                            publishPaperView.OnButtonCancel -= ViewOnClosePaperPanel;
                            publishPaperView.OnButtonCancel += ViewOnClosePaperPanel;
                            publishPaperView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                            publishPaperView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                            publishPaperView.DataContext = PaperPanelControlVm.PublishPaperVm;
                            PublishPapernCtrl.Content = null;
                            PublishPapernCtrl.Content = publishPaperView;
                            if (PaperPanelControlVm.PublishPaperVm != null)
                            {
                                PaperPanelControlVm.PublishPaperVm.PaperLevelList = PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                                PaperPanelControlVm.PublishPaperVm.InitNewPaper();
                            }
                        }
                        else
                        {
                            if (PaperPanelControlVm.PublishPaperVm != null)
                            {
                                PaperPanelControlVm.PublishPaperVm.PaperLevelList = PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                                PaperPanelControlVm.PublishPaperVm.InitModifyPaper();
                            }
                        }
                    }
                    else if (PaperPanelControlVm.IsModifyGameExercise || !PaperPanelControlVm.IsCreatePaper)//游戏练习
                    {
                        if (PaperPanelControlVm.QueryQuestionVm.SelectGameTemplateInfo == null)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_PleaseSelectGameTemplate, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                            return;
                        }
                        QuestionCtrl.Visibility = Visibility.Collapsed;
                        PublishPapernCtrl.Visibility = Visibility.Visible;
                        if (!(PublishPapernCtrl.Content is GameExerciseView.PrepareCenter.PublishGameExerciseView))
                        {
                            GameExerciseView.PrepareCenter.PublishGameExerciseView publishGameExerciseView = new GameExerciseView.PrepareCenter.PublishGameExerciseView();
                            publishGameExerciseView.OnButtonCancel -= ViewOnClosePaperPanel;
                            publishGameExerciseView.OnButtonCancel += ViewOnClosePaperPanel;
                            publishGameExerciseView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                            publishGameExerciseView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                            publishGameExerciseView.DataContext = PaperPanelControlVm.PublishGameExerciseVm;
                            PublishPapernCtrl.Content = publishGameExerciseView;
                            if (PaperPanelControlVm.PublishGameExerciseVm != null)
                            {
                                // Template and levels are both assigned before InitNewGameExercise
                                // or InitModifyGameExerciseInfo runs.
                                PaperPanelControlVm.PublishGameExerciseVm.SelectGameTemplateInfo = PaperPanelControlVm.QueryQuestionVm.SelectGameTemplateInfo;
                                PaperPanelControlVm.PublishGameExerciseVm.PaperLevelList = PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                                PaperPanelControlVm.PublishGameExerciseVm.InitNewGameExercise();
                            }
                        }
                        else
                        {
                            if (PaperPanelControlVm.PublishGameExerciseVm != null)
                            {
                                PaperPanelControlVm.PublishGameExerciseVm.SelectGameTemplateInfo = PaperPanelControlVm.QueryQuestionVm.SelectGameTemplateInfo;
                                PaperPanelControlVm.PublishGameExerciseVm.PaperLevelList = PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                                PaperPanelControlVm.PublishGameExerciseVm.InitModifyGameExerciseInfo();
                            }
                        }
                    }
                }
            }
        }
        #region 检查提交作业是否有题目
        /// <summary>
        /// 进入发布页面时检验题目
        /// </summary>
        /// <returns></returns>
        private bool ValidatePaperInfo(string title)
        {
            foreach (PaperLevel paperLevel in PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
            {
                // A null or empty chapter list fails at once; otherwise the level passes if any
                // chapter has a non-empty DisplayQuestions.
                if (paperLevel.paperChapterList==null || paperLevel.paperChapterList.Count <= 0)
                {
                    if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != AddinService.Enum.LanguageType.en_US)
                    {
                        MsgBoxService.ShowMsg(title + PaperLanguageFactory.LanguageKeys.msg_In + "“" + paperLevel.levelName + "”" + PaperLanguageFactory.LanguageKeys.Paper_Layer1 + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                    }
                    else //英文校验提示,需要单独处理
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_NoQuestionSelected") + " " + paperLevel.levelName, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                    }
                    return false;
                }
                else
                {
                    bool hasQuestion = false;
                    foreach (PaperChapter paperChapter in paperLevel.paperChapterList)
                    {
                        if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                        {
                            hasQuestion = true;
                        }
                    }
                    if (!hasQuestion)
                    {
                        if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != AddinService.Enum.LanguageType.en_US)
                        {
                            MsgBoxService.ShowMsg(title + PaperLanguageFactory.LanguageKeys.msg_In + "“" + paperLevel.levelName + "”" + PaperLanguageFactory.LanguageKeys.Paper_Layer1 + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                        }
                        else //英文校验提示,需要单独处理
                        {
                            MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_NoQuestionSelected") + " " + paperLevel.levelName, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                        }
                        return false;
                    }
                }
                
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 重新选题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void publishPaper_OnButtonSelectQuestion(object sender, RoutedEventArgs e)
        {
            try
            {
                PublishPapernCtrl.Visibility = Visibility.Collapsed;
                QuestionCtrl.Visibility = Visibility.Visible;
                if (!(QuestionCtrl.Content is QueryQuestionControl))
                {
                    // In query mode the existing QueryQuestionVm is used as is; in the other modes
                    // a missing one is created and configured here.
                    if (!PaperPanelControlVm.IsQueryQuestion)
                    {
                        if (PaperPanelControlVm.QueryQuestionVm == null)
                        {
                            PaperPanelControlVm.QueryQuestionVm = new QueryQuestionViewModel() { OwnWindowService = new GetOwnWindowService(this) };
                            // Paper modes (create, modify, smart) show the import button and hide
                            // the game-template panels; all other modes do the reverse and mark
                            // the view model as creating a game exercise.
                            PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVisibility = PaperPanelControlVm.IsCreatePaper || PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsSmartOrganizePaper ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                            PaperPanelControlVm.QueryQuestionVm.ImportQuestionButtonVisibility = PaperPanelControlVm.IsCreatePaper || PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsSmartOrganizePaper ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                            PaperPanelControlVm.QueryQuestionVm.IsCreateGameExercise = !PaperPanelControlVm.IsCreatePaper && !PaperPanelControlVm.IsModifyPaper && !PaperPanelControlVm.IsSmartOrganizePaper;
                            PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.GameTemplateInfoVisibility = PaperPanelControlVm.IsCreatePaper || PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsSmartOrganizePaper ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                            if (PaperPanelControlVm.IsModifyGameExercise || PaperPanelControlVm.QueryQuestionVm.IsCreateGameExercise)
                            {
                                // The template view model is created once, seeded with the
                                // exercise paper's current template, and then loads the template
                                // list; this needs PublishGameExerciseVm.Paper to be set.
                                if (PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm == null)
                                {
                                    PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm = new QueryGameTemplateViewModel();
                                    PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm.SelectGameTemplateInfo = PaperPanelControlVm.PublishGameExerciseVm.Paper.gameTemplate;
                                    PaperPanelControlVm.QueryQuestionVm.QueryGameTemplateVm.GetGameTemplateList();
                                }
                            }
                        }
                    }
                    QueryQuestionControl queryQuestionCtrl = new QueryQuestionControl();
                    queryQuestionCtrl.OnAiBtnPreviewPaper -= queryQuestionCtrl_OnAiBtnPreviewPaper;
                    queryQuestionCtrl.OnAiBtnPreviewPaper += queryQuestionCtrl_OnAiBtnPreviewPaper;
                    // In smart mode, closing manual selection returns to the publish view through
                    // queryQuestionCtrl_OnClosePaperPanel; in the other modes it closes the whole
                    // resource.
                    if (PaperPanelControlVm.IsSmartOrganizePaper)
                    {
                        queryQuestionCtrl.OnClosePaperPanel -= queryQuestionCtrl_OnClosePaperPanel;
                        queryQuestionCtrl.OnClosePaperPanel += queryQuestionCtrl_OnClosePaperPanel;
                    }
                    else
                    {
                        queryQuestionCtrl.OnClosePaperPanel -= ViewOnClosePaperPanel;
                        queryQuestionCtrl.OnClosePaperPanel += ViewOnClosePaperPanel;
                    }                    
                    queryQuestionCtrl.DataContext = PaperPanelControlVm.QueryQuestionVm;
                    QuestionCtrl.Content = null;
                    QuestionCtrl.Content = queryQuestionCtrl;
                }
                else
                {
                    if (PaperPanelControlVm != null && PaperPanelControlVm.QueryQuestionVm != null)
                    {
                        // The overlay shown here before SearchQuestion is hidden again by the
                        // finally block when this handler returns.
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                        PaperPanelControlVm.QueryQuestionVm.SearchQuestion();
                    }
                }
                if (PaperPanelControlVm != null)
                {
                    // Paper and smart modes rebuild the statistics from PublishPaperVm;
                    // RefreshQueryQuestionVm does nothing if that model or its paper is missing.
                    if (PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsCreatePaper || PaperPanelControlVm.IsSmartOrganizePaper)
                    {
                        RefreshQueryQuestionVm();
                    }
                }
                if (PaperPanelControlVm != null)
                {
                    // && binds tighter than ||, so this reads IsModifyGameExercise ||
                    // (!IsCreatePaper && !IsModifyPaper): a modify-exercise session always
                    // matches, and any session with neither paper flag also matches.
                    if (PaperPanelControlVm.IsModifyGameExercise || !PaperPanelControlVm.IsCreatePaper && !PaperPanelControlVm.IsModifyPaper)
                    {
                        RefreshGameExerciseCorrelationQueryQuestionVm();
                    }
                }
            }
            catch (Exception ex)
            {

                Log.Write(Log.LogType.Error, ex.ToString(), "继续选题", "");
            }
            finally
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }

        }
        /// <summary>
        /// 重新选题，做作业或智能组题中
        /// </summary>
        public void RefreshQueryQuestionVm()
        {
          if(PaperPanelControlVm != null && PaperPanelControlVm.PublishPaperVm != null && PaperPanelControlVm.PublishPaperVm.Paper != null && PaperPanelControlVm.QueryQuestionVm != null && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm !=null)
          {
              if(PaperPanelControlVm.PublishPaperVm.Paper.paperLevelList != null && PaperPanelControlVm.PublishPaperVm.Paper.paperLevelList.Count > 0 && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList !=null && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count > 0)
              {
                  // The old collection is replaced with a new one instead of being cleared, so the
                  // view model's PaperLevelList property is set to a new object.
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList = new System.Collections.ObjectModel.ObservableCollection<PaperLevel>();
                  foreach (var item in PaperPanelControlVm.PublishPaperVm.Paper.paperLevelList)
                  {
                      if(item !=null)
                      {
                          PaperLevel paperLevel = new PaperLevel();
                          paperLevel.levelOrder = item.levelOrder;
                          paperLevel.levelName = item.levelName;
                          paperLevel.IsSelectLeveled = item.IsSelectLeveled;
                          paperLevel.responseRate = item.responseRate;
                          paperLevel.accuracy = item.accuracy;
                          paperLevel.IsEdit = item.IsEdit;
                          paperLevel.IsFirstAdd = item.IsFirstAdd;
                          paperLevel.AccuracyInfo = item.AccuracyInfo;
                          // The level's question-info row is visible only for levels marked
                          // IsSelectLeveled.
                          paperLevel.LevelQuestionInfoVisibility = item.IsSelectLeveled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                          paperLevel.IsLoadAdd = item.IsLoadAdd;
                          paperLevel.paperChapterList = new System.Collections.Generic.List<RalmeNix.JsonModel.Paper.PaperChapter>();
                          // DisplayQuestions starts empty, not null, so a level with no matching
                          // questions still has a usable list. Several source chapters collapse
                          // into this single chapter.
                          var newChapter = new RalmeNix.JsonModel.Paper.PaperChapter() { partNo = "0", DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>() };
                          paperLevel.paperChapterList.Add(newChapter);
                          // The level is added before its questions; because newChapter is the
                          // object already in the list, the questions added below appear in it.
                          PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Add(paperLevel);
                          if(item.paperChapterList != null && item.paperChapterList.Count > 0)
                          {
                              newChapter.partName = item.paperChapterList[0].partName;
                              if(PaperPanelControlVm.PublishPaperVm.Paper.LevelQuestions !=null && PaperPanelControlVm.PublishPaperVm.Paper.LevelQuestions.Count > 0)
                              {
                                  // Example: levels with levelOrder 1 and 2 and LevelQuestions
                                  // with LevelIds 1, 1 and 2 give level 1 two questions and level
                                  // 2 one. The filter is copied with ToList before the loop starts
                                  // adding.
                                  foreach (var question in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(PaperPanelControlVm.PublishPaperVm.Paper.LevelQuestions, o => o.LevelId == item.levelOrder)))
                                  {
                                      question.LevelId = item.levelOrder;
                                      newChapter.DisplayQuestions.Add(question);
                                  }
                              }
                          }
                      }
                  }
                  // Called after the list is rebuilt: UnSelectQuestion runs first, then the top
                  // totals and the per-level summary are recalculated from the new list.
                  PaperPanelControlVm.QueryQuestionVm.UnSelectQuestion();
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
              }
          }
        }

        /// <summary>
        /// 重新选题，做游戏练习中
        /// </summary>
        public void RefreshGameExerciseCorrelationQueryQuestionVm()
        {
          if(PaperPanelControlVm != null && PaperPanelControlVm.PublishGameExerciseVm != null && PaperPanelControlVm.PublishGameExerciseVm.Paper != null && PaperPanelControlVm.QueryQuestionVm != null && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm !=null)
          {
              if(PaperPanelControlVm.PublishGameExerciseVm.Paper.paperLevelList != null && PaperPanelControlVm.PublishGameExerciseVm.Paper.paperLevelList.Count > 0 && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList !=null && PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count > 0)
              {
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList = new System.Collections.ObjectModel.ObservableCollection<PaperLevel>();
                  foreach (var item in PaperPanelControlVm.PublishGameExerciseVm.Paper.paperLevelList)
                  {
                      if(item !=null)
                      {
                          PaperLevel paperLevel = new PaperLevel();
                          paperLevel.levelOrder = item.levelOrder;
                          paperLevel.levelName = item.levelName;
                          paperLevel.IsSelectLeveled = item.IsSelectLeveled;
                          paperLevel.responseRate = item.responseRate;
                          paperLevel.accuracy = item.accuracy;
                          paperLevel.IsEdit = item.IsEdit;
                          paperLevel.IsFirstAdd = item.IsFirstAdd;
                          paperLevel.AccuracyInfo = item.AccuracyInfo;
                          paperLevel.LevelQuestionInfoVisibility = item.IsSelectLeveled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                          paperLevel.IsLoadAdd = item.IsLoadAdd;
                          paperLevel.paperChapterList = new System.Collections.Generic.List<RalmeNix.JsonModel.Paper.PaperChapter>();
                          var newChapter = new RalmeNix.JsonModel.Paper.PaperChapter() { partNo = "0", DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question>() };
                          paperLevel.paperChapterList.Add(newChapter);
                          PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Add(paperLevel);
                          if(item.paperChapterList != null && item.paperChapterList.Count > 0)
                          {
                              newChapter.partName = item.paperChapterList[0].partName;
                              if(PaperPanelControlVm.PublishGameExerciseVm.Paper.LevelQuestions !=null && PaperPanelControlVm.PublishGameExerciseVm.Paper.LevelQuestions.Count > 0)
                              {
                                  foreach (var question in System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(PaperPanelControlVm.PublishGameExerciseVm.Paper.LevelQuestions, o => o.LevelId == item.levelOrder)))
                                  {
                                      question.LevelId = item.levelOrder;
                                      newChapter.DisplayQuestions.Add(question);
                                  }
                              }
                          }
                      }
                  }
                  PaperPanelControlVm.QueryQuestionVm.SelectGameTemplateInfo = PaperPanelControlVm.PublishGameExerciseVm.Paper.gameTemplate;
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.GameTemplateName = PaperPanelControlVm.PublishGameExerciseVm.Paper.gameTemplate.templateName; 
                  // Only the exact string "0" turns layer support off; "1" or a null supportLevel
                  // both give true.
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.IsGameSupportLayert = PaperPanelControlVm.PublishGameExerciseVm.Paper.gameTemplate.supportLevel !="0";
                  PaperPanelControlVm.QueryQuestionVm.UnSelectQuestion();
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
                  PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
              }
          }
        }


        /// <summary>
        /// 批量导入试题完成
        /// </summary>
        /// <param name="paper"></param>
        public  void ImportQuestionComplete(RalmeNix.JsonModel.Paper.PaperModel paper)
        {
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    if (QuestionCtrl != null)
                    {
                        QuestionCtrl.Visibility = Visibility.Collapsed;
                    }
                    if (PublishPapernCtrl != null)
                    {
                        PublishPapernCtrl.Visibility = Visibility.Visible;
                        if (!(PublishPapernCtrl.Content is PublishPaperView))
                        {
                            PublishPaperView publishPaperView = new PublishPaperView();
                            publishPaperView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                            publishPaperView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                            publishPaperView.OnButtonCancel -= ViewOnClosePaperPanel;
                            publishPaperView.OnButtonCancel += ViewOnClosePaperPanel;
                            // Without a view model the new view is placed with no DataContext of
                            // its own.
                            if (PaperPanelControlVm != null)
                            {
                                publishPaperView.DataContext = PaperPanelControlVm.PublishPaperVm;
                            }
                            PublishPapernCtrl.Content = null;
                            PublishPapernCtrl.Content = publishPaperView;
                        }
                    }
                    if (PaperPanelControlVm != null && PaperPanelControlVm.PublishPaperVm != null && paper !=null)
                    {
                        // subjectid and paragraphid are reset to empty strings before
                        // ImportQuestion runs on the imported paper.
                        PaperPanelControlVm.PublishPaperVm.subjectid = "";
                        PaperPanelControlVm.PublishPaperVm.paragraphid = "";
                        PaperPanelControlVm.PublishPaperVm.ImportQuestion(paper);
                        PaperPanelControlVm.RefreshTitleName(paper.title);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e.StackTrace.ToString(), "试卷完成导入时发生异常", "");
                }
            });
        }
        /// <summary>
        /// 选题完成去发布页面--智能组题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SmartOrganizeConditionsOnGotoNextStep(object sender, RoutedEventArgs e)
        {
            SmartOrganizeConditions ctrl = sender as SmartOrganizeConditions;
            
            // The as-cast yields null when Tag holds another type, and that null then goes to the
            // CollectionUtils.IsEmpty check.
            List<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperQuestionList> questionList = ctrl.Tag as List<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperQuestionList>;
            var bookId = ctrl.ConditionsVm.GetCurrentBookId();
            var title = "“" + LanguageFactory.LanguageKeys.GlobalLanguage_Homework + "”";
            if (PaperPanelControlVm.PublishPaperVm != null && PaperPanelControlVm.PublishPaperVm.Paper != null)
            {
                title = "“" + PaperPanelControlVm.PublishPaperVm.Paper.title + "”";
            }
            if (CollectionUtils.IsEmpty(questionList))
            {
                MsgBoxService.ShowMsg(title + LanguageFactory.GetStringByKey("Paper_NoQuestionSelected"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                return;
            }
            if (PaperPanelControlVm != null)
            {
                // From here on the smart session takes the paper branches that test IsCreatePaper,
                // for example in Closing and in the preview handler.
                PaperPanelControlVm.IsCreatePaper = true;
                QuestionCtrl.Visibility = Visibility.Collapsed;
                PublishPapernCtrl.Visibility = Visibility.Visible;
                if (!(PublishPapernCtrl.Content is PublishPaperView))
                {
                    PublishPaperView publishPaperView = new PublishPaperView();
                    publishPaperView.OnButtonCancel -= ViewOnClosePaperPanel;
                    publishPaperView.OnButtonCancel += ViewOnClosePaperPanel;
                    publishPaperView.OnButtonSelectQuestion -= publishPaper_OnButtonSelectQuestion;
                    publishPaperView.OnButtonSelectQuestion += publishPaper_OnButtonSelectQuestion;
                    publishPaperView.DataContext = PaperPanelControlVm.PublishPaperVm;
                    PublishPapernCtrl.Content = null;
                    PublishPapernCtrl.Content = publishPaperView;
                    if (PaperPanelControlVm.PublishPaperVm != null)
                    {
                        // SmartPaperBookId is set before InitNewPaper in both branches; unlike the
                        // preview flow, an existing publish view is also initialised as a new
                        // paper here.
                        PaperPanelControlVm.PublishPaperVm.SmartPaperBookId = bookId;
                        PaperPanelControlVm.PublishPaperVm.InitNewPaper(questionList);
                    }
                }
                else
                {
                    if (PaperPanelControlVm.PublishPaperVm != null)
                    {
                        PaperPanelControlVm.PublishPaperVm.SmartPaperBookId = bookId;
                        PaperPanelControlVm.PublishPaperVm.InitNewPaper(questionList);
                    }
                }
            }
        }

        /// <summary>
        /// Close handler for manual selection opened from smart mode: a Yes/No prompt guards the
        /// return, No keeps the selection area, and Yes switches back to the publish area without
        /// closing the resource.
        /// </summary>
        private void queryQuestionCtrl_OnClosePaperPanel(object sender, RoutedEventArgs e)
        {
            if (PaperPanelControlVm != null && PaperPanelControlVm.IsSmartOrganizePaper)
            {
                var mr = MsgBoxService.ShowMsg("是否关闭手动选题窗口，当前页面设置将全部丢失！", MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                if (mr == MsgResult.No)
                {
                    return;
                }
            }
            QuestionCtrl.Visibility = Visibility.Collapsed;
            PublishPapernCtrl.Visibility = Visibility.Visible;       
        }
        /// <summary>
        /// 关闭当前资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewOnClosePaperPanel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SmartOrganizeConditionsOnClosePaperPanel(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 关闭资源面板
        /// </summary>
        public void Close()
        {
            if (PaperPanelControlVm != null && PaperPanelControlVm._resourceInfo !=null)
            {
                PaperPanelControlVm._resourceInfo.Close();
            }
        }
        public void ResourceClose()
        {
        }
     


        #region IResourceView
        /// <summary>
        /// Ignores any object that is not a PaperPanelControlViewModel. It gives the root view
        /// model, and the query and statistics view models when present, a GetOwnWindowService
        /// bound to this control, then sets the DataContext.
        /// </summary>
        void IResourceView.SetViewModel(object viewModel)
        {
            if (viewModel is PaperPanelControlViewModel)
            {
                PaperPanelControlVm = viewModel as PaperPanelControlViewModel;
                PaperPanelControlVm.OwnWindowService = new GetOwnWindowService(this);
                if (PaperPanelControlVm.QueryQuestionVm != null)
                {
                    PaperPanelControlVm.QueryQuestionVm.OwnWindowService = new GetOwnWindowService(this);
                    if (PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm != null)
                    {
                        PaperPanelControlVm.QueryQuestionVm.SelectQuestionNumberStatisticsVm.OwnWindowService = new GetOwnWindowService(this);
                    }                    
                }
                DataContext = PaperPanelControlVm;
            }
        }
        UserControl IResourceView.GetUIObject()
        {
            return this;
        }
        #endregion

        #region IWinFormHostable
        /// <summary>
        /// Reports that this WPF control is not to be hosted as a WinForms control.
        /// </summary>
        bool IWinFormHostable.IsWinFormHostable()
        {
            return false;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Drops the DataContext and the view-model reference so handlers that test
        /// PaperPanelControlVm for null do nothing afterwards, then forces a garbage collection.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.DataContext = null;
            this.PaperPanelControlVm = null;
            System.GC.Collect();
        }
        #endregion

        /// <summary>
        /// Close guard, decided by which area is visible. In the selection stage outside smart
        /// mode, it asks for confirmation with a paper or game message. In the publish stage it
        /// asks the matching publish view model. Setting e.Cancel always happens together with a
        /// return, so the timer stop at the end runs only when the close goes ahead.
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            // If both areas are visible or both are collapsed, neither branch applies and only the
            // timer stop runs.
            if ((QuestionCtrl.Visibility == Visibility.Visible) && (PublishPapernCtrl.Visibility == Visibility.Collapsed))//选题
            {
                // A smart session in the selection stage closes without a prompt.
                if (PaperPanelControlVm == null || !PaperPanelControlVm.IsSmartOrganizePaper)
                {
                    MsgResult msgResult;
                    if (PaperPanelControlVm != null && (PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsCreatePaper))
                    {
                        msgResult = MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CloseCreatePaper, MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);

                        if (msgResult == MsgResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        msgResult = MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CloseCreateGame, MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AboveDialog);
                        if (msgResult == MsgResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
            else if (QuestionCtrl.Visibility == Visibility.Collapsed && (PublishPapernCtrl.Visibility == Visibility.Visible))//发布
            {
                if (PaperPanelControlVm != null)
                {
                    if(PaperPanelControlVm.IsModifyPaper || PaperPanelControlVm.IsCreatePaper)
                    {
                        if (PaperPanelControlVm.PublishPaperVm != null)
                        {
                            // The publish view model's Closing result decides; false cancels the
                            // close and keeps the query timer running.
                            if (!PaperPanelControlVm.PublishPaperVm.Closing())
                            {
                                e.Cancel = true;
                                return;
                            }
                            if (PaperPanelControlVm.QueryQuestionVm !=null && PaperPanelControlVm.QueryQuestionVm._dispTimer !=null)
                            {
                                PaperPanelControlVm.QueryQuestionVm._dispTimer.Stop();
                            }
                        }
                    }
                    else
                    {
                        if(PaperPanelControlVm.PublishGameExerciseVm !=null)
                        {
                            if(!PaperPanelControlVm.PublishGameExerciseVm.Closing())
                            {
                                e.Cancel = true;
                                return;
                            }
                            if (PaperPanelControlVm.QueryQuestionVm !=null && PaperPanelControlVm.QueryQuestionVm._dispTimer !=null)
                            {
                                PaperPanelControlVm.QueryQuestionVm._dispTimer.Stop();
                            }
                        }
                    }
                }
            }
            // Stops the query view model's dispatcher timer on every path that reaches here.
            if (PaperPanelControlVm != null && PaperPanelControlVm.QueryQuestionVm !=null && PaperPanelControlVm.QueryQuestionVm._dispTimer !=null)
            {
                PaperPanelControlVm.QueryQuestionVm._dispTimer.Stop();
            }
        }
        /// <summary>
        /// 隐藏加载框
        /// </summary>
        public void HideLoading()
        {
            DispatcherUtils.Invoke(() =>
            {
                AiProgressRingCtl.IsActive = false;
                AiProgressRingCtl.Visibility = Visibility.Collapsed;
                QuestionAiLoading.Visibility = Visibility.Collapsed;
            });
        }
        /// <summary>
        /// 显示资源加载框
        /// </summary>
        public void ShowLoading()
        {
            DispatcherUtils.Invoke(() =>
            {
                AiProgressRingCtl.IsActive = true;
                AiProgressRingCtl.Visibility = Visibility.Visible;
                QuestionAiLoading.Visibility = Visibility.Visible;
            });
        }
    }
}
