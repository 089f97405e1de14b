/*
 * Shows one student's answers to a multi-level paper and lets the teacher mark questions,
 * recommend them, compare an answer, and send results back. The view model passed to SetViewModel
 * holds the paper: levels contain chapters, and chapters contain questions. SetPagerInfo, BindData
 * and SetDisplayQuestions fill the shared DisplayQuestions collection with one page of the chosen
 * level, and the XAML template renders that collection. Each question's IsCheckedPush flag is the
 * selection state that the select-all box, the selected-count text, the compare handler and the
 * send-back handlers all read. Marking, recommending and send-back go to the server through
 * request/response pairs from the JSON data service. Elsewhere, a messenger message re-runs
 * SetPagerInfo, and the hosting resource is closed through _resourceInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AddinService;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Ratio;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Paper.MarkHomeWorkByQuestion;
using RalmeNix.JsonModel.Paper.RebackPublish;
using RalmeNix.JsonModel.Paper.SubmitTeacherRecommend;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.TaskRecord;
using GetRecordOfTeachingActivity = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.StudentPaperResult;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using EventHandler = AddinService.EventHandler.Resource.CloseEventHandler;
using MessageBox = RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using static RalmeNix.Paper.Language.LanguageFactory;
using RalmeNix.CustomControls.Paper;

namespace RalmeNix.Paper.View.CustomControl
{
    /// <summary>
    /// TeachStudentPaperResult.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.TaskPublishResourceContractStuHomeAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.Widen)] //学情_本次布置_学生作答
    [ResourceContract(TypeHot = HotType.TaskPublishResourceContractStuHomeAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.FullScreen)]
    [ResourceContract(TypeHot = HotType.TeachPlanResourceContractStuStuAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.Widen)] //备课草稿 - 学生作答
    [ResourceContract(TypeHot = HotType.TeachClassPrepareResourceContractStudentStuAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.Widen)] //学情 - 备课 -学生作答
    [ResourceContract(TypeHot = HotType.TeachResourceContractPushBackStudentAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.Widen)] //个案答案
    [ResourceContract(TypeHot = HotType.TeachResourceContractPersonalScoringStudentStuAnswer, UsageEnvironment = ResourceEnvironment.Client, ShowType = ResourceShowType.Widen)] //个性化批改 - 学生作答
    [ResourceContract(TypeHot = HotType.TeachResourceContractPushBackStudentAnswer, UsageEnvironment = ResourceEnvironment.Student, ShowType = ResourceShowType.Widen)]
    // A student's answers from 037's answer statistics, paper result and class exam result (a StudentResultParam in the reserve).
    [ResourceContract(TypeHot = HotType.Paper_AnswerDetail, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Paper_AnswerDetail, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Exercise_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Exercise_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Seam_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Seam_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExerciseGame_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExerciseGame_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExaminationClassResult, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.ExaminationClassResult, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.Answer, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.GameStudentAnswerView, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.LiveCourseExeciseAnswer, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.Subjective, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    public partial class TeachStudentPaperResult : UserControl, IResourceView, IWinFormHostable, IResourcePart, IDisposable, IResourceClose, IResourceTitleAction
    {
        /// <summary>
        /// 多张试卷模型
        /// </summary>
        public StudentPaperReslutViewModel StudentPaperResultVm;

        /// <summary>
        /// 初始化<see cref="TeachStudentPaperResult"/>类的新实例。
        /// </summary>
        public TeachStudentPaperResult()
        {
            // The named XAML elements (PagerCtrl, AiChkAll, btnSendBack, CheckBoxAddAnswerRation
            // and the rest) only exist after this call, so every later step depends on it.
            InitializeComponent();
            // The messenger is process-wide, so the registration below outlives any single call
            // and is keyed by this instance as recipient.
            IMessangerService insMessgService = CoreFactory.GetInstance().GetMessangerService();
            //避免消息多次注册
            insMessgService.GetMessanger().UnRegister(PaperMsg.MSG_CHANGESTUDENTPAPERRESULT, this);
            // Whenever MSG_CHANGESTUDENTPAPERRESULT is broadcast, SetPagerInfo runs again and
            // rebinds the first level of whatever PaperInfo the view model holds at that moment.
            // The unregister just before it keeps one handler per instance even if construction
            // logic is re-entered.
            insMessgService.GetMessanger().Register(PaperMsg.MSG_CHANGESTUDENTPAPERRESULT, SetPagerInfo, this);
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        /// <param name="viewModel">视图模型</param>
        public void SetViewModel(object viewModel)
        {
            // Any other object type is ignored silently, leaving the control without a view model;
            // most handlers below dereference StudentPaperResultVm without a null check.
            if (viewModel is StudentPaperReslutViewModel)
            {
                //试卷信息
                StudentPaperResultVm = viewModel as StudentPaperReslutViewModel;

                // The add-ratio checkbox starts from the per-student IsChecked value rather than
                // from the XAML default.
                CheckBoxAddAnswerRation.IsChecked = StudentPaperResultVm.CurrStuResult.IsChecked;
                //获取Owner窗口模型
                StudentPaperResultVm.OwnWindowService = new GetOwnWindowService(this);
                // Runs before DataContext is assigned, so the first level's page is already in
                // DisplayQuestions when bindings first evaluate. OwnWindowService is set just
                // above so that anything opened from the view model can find this control's
                // window.
                SetPagerInfo();

                // From here on, XAML bindings resolve against the view model; the visibility
                // changes below are set directly on elements, so they override any binding on
                // those properties.
                this.DataContext = StudentPaperResultVm;
                //记录打开统计 学生多张试卷
                var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                // The request template is fetched for ResourceKeepOpen but submitted under
                // ChangedResourceExtendPractice on the next lines; both are passed as given.
                var req = recordCommonService.GetReq(RecordCommonType.ResourceKeepOpen);
                // Writes into the first entry of useRecordList, so GetReq must return a request
                // that already contains at least one record.
                req.useRecordList[0].resourceId = StudentPaperResultVm._resourceInfo.Id;
                req.useRecordList[0].resourceType = "3"; //作业模式
                recordCommonService.SubmitRecordCommon(RecordCommonType.ChangedResourceExtendPractice, req);
                //Default behavior
                if (StudentPaperResultVm.StudentResultParam != null)
                {
                    // SourceType is compared as a string against the enum's string form produced
                    // by EnumUtils.EnumToString, so the two must match exactly, including case.
                    string type = StudentPaperResultVm.StudentResultParam.SourceType;
                    // Draft-task and record-task sources hide both the send-back button and the
                    // add-ratio checkbox. None of these checks re-shows a control, so once one
                    // rule collapses a control it stays collapsed.
                    if (Equals(type, EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.TeachPlanDraftTask)) || Equals(type, EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.TeachPlanRecordTask)))
                    {
                        //备课 布置 使用Mission 批改
                        btnSendBack.Visibility = Visibility.Collapsed;
                        CheckBoxAddAnswerRation.Visibility = Visibility.Collapsed;
                    }
                    // Track-by-task hides only the ratio checkbox; send-back stays visible unless
                    // another rule hides it.
                    if (Equals(type, EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.TrackByTask)))
                    {
                        //回溯，没有批改添加比例
                        CheckBoxAddAnswerRation.Visibility = Visibility.Collapsed;
                    }
                    // Unlike the checks above, this one tests ContentType, not SourceType, so it
                    // can apply together with either of them.
                    if (Equals(StudentPaperResultVm.StudentResultParam.ContentType, EnumUtils.EnumToString(ResourceTypeEnum.CorrectedAnswerHomework)))
                    {
                        //个性化批改-发回，没有消息编辑添加比例
                        btnSendBack.Visibility = Visibility.Collapsed;
                        CheckBoxAddAnswerRation.Visibility = Visibility.Collapsed;
                    }
                }
                //备课流程默认没有添加比例
                if (ContextService.AddInDataCtx.TeachModel != TeachModel.TeachModelWithTerminal)
                {
                    // Outside the terminal teach model both controls are hidden regardless of the
                    // earlier rules, because this check runs last and only collapses.
                    CheckBoxAddAnswerRation.Visibility = Visibility.Collapsed;
                    btnSendBack.Visibility = Visibility.Collapsed;
                }
            }
        }

        #region IResourceView Members

        /// <summary>
        /// Gets the resource rpc result.
        /// </summary>
        /// <returns>用户控件</returns>
        public UserControl GetUIObject()
        {
            // The host embeds the control itself; no wrapper is created.
            return this;
        }

        /// <summary>
        /// Determines whether this instance is win form hostable.
        /// </summary>
        /// <returns>宿主结果</returns>
        public bool IsWinFormHostable()
        {
            // Returning false tells the host this WPF control is not to be placed inside a
            // WinForms host.
            return false;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Only forces a full garbage collection; it releases no resource held by this control
            // itself.
            GC.Collect();
        }

        #endregion

        #region IResourceClose 成员

        /// <summary>
        /// Occurs when [on close event].
        /// </summary>
        public event EventHandler CloseEvent;


        #endregion

        #region 套题（N张试卷N份答题信息）

        #region 单题批改

        /// <summary>
        /// Handles the OnCorrectButtonEvent event of the QuestionDetail control.
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void QuestionDetail_OnOnCorrectButtonEvent(object sender, RoutedEventArgs e)
        {
            //保存批改按钮修改结果
            var btnCorrect = sender as AiButton;
            // The event is raised from the correct button inside each question template, so
            // anything else is ignored.
            if (btnCorrect == null)
            {
                return;
            }
            //传递了一整套题
            var qsDetail = btnCorrect.DataContext as Question;
            // The button's DataContext is the Question being marked; a missing context means there
            // is nothing to save.
            if (qsDetail == null)
            {
                return;
            }

            // The view model sends the mark for this question to the server and returns the
            // response object, named req here; null or an unsuccessful response aborts before any
            // local state changes.
            var req = StudentPaperResultVm.MarkHomeworkByQuesion(qsDetail);
            if (req == null ||
                !req.isSuccess)
            {
                return;
            }
            // Always true here because of the guard above; the local model is updated only after
            // the server accepted the mark.
            if (req.isSuccess) //批改成功
            {
                // Short-answer and comprehensive questions take their result from the first server
                // mark result, and their score is set to CorrectScores. If the list is empty,
                // result and markResult keep their old values, but the score is still overwritten.
                if (qsDetail.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ShortAnswerQuestion) ||
                    qsDetail.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Comprehensive))
                {
                    if (req.homeworkMarkResultList != null && req.homeworkMarkResultList.Any())
                    {
                        qsDetail.result = (req.homeworkMarkResultList[0].result);
                        qsDetail.markResult = (req.homeworkMarkResultList[0].result);
                    }
                    //分数为全部正确分
                    qsDetail.Score = qsDetail.CorrectScores;
                }

                // Blank questions are scored per blank: each entry of MarkBalnkResultList is one
                // blank, and MyAnswer holds the student's matching per-blank answers.
                if (qsDetail.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
                {
                    //填空正确数量
                    if (qsDetail.MarkBalnkResultList != null && qsDetail.MarkBalnkResultList.Count > 0)
                    {
                        // With no student answers yet, one Answerlist is created per blank so the
                        // marks have somewhere to live. Example: 3 blanks where only the second is
                        // marked wrong give results "2","1","2" with sequenceno "0","1","2".
                        if (qsDetail.MyAnswer == null || qsDetail.MyAnswer.Count <= 0)
                        {
                            qsDetail.MyAnswer = new List<Answerlist>();
                            for (int i = 0; i < qsDetail.MarkBalnkResultList.Count; i++)
                            {
                                var myAnswer = new Answerlist();
                                myAnswer.result = "2";
                                if (qsDetail.MarkBalnkResultList[i].IsWrongChecked)
                                {
                                    myAnswer.result = "1";
                                }
                                myAnswer.sequenceno = i.ToString();
                                myAnswer.score = 0;
                                if (!string.IsNullOrEmpty(qsDetail.MarkBalnkResultList[i].CorrectScores))//挖空得分
                                {
                                    myAnswer.score = Convert.ToDouble(qsDetail.MarkBalnkResultList[i].CorrectScores);
                                }
                                qsDetail.MyAnswer.Add(myAnswer);
                            }
                        }
                        else
                        {
                            // When answers exist, only blanks that have a matching answer index
                            // are updated. Example: 4 blank marks and 2 answers update answers 0
                            // and 1, and marks 2 and 3 are ignored. An empty CorrectScores leaves
                            // the existing score unchanged.
                            for (int j = 0; j < qsDetail.MarkBalnkResultList.Count; j++)
                            {
                                if (qsDetail.MyAnswer.Count >= j + 1)
                                {
                                    qsDetail.MyAnswer[j].result = "2";
                                    if (qsDetail.MarkBalnkResultList[j].IsWrongChecked)
                                    {
                                        qsDetail.MyAnswer[j].result = "1";
                                    }
                                    if (!string.IsNullOrEmpty(qsDetail.MarkBalnkResultList[j].CorrectScores))//挖空得分
                                    {
                                        qsDetail.MyAnswer[j].score = Convert.ToDouble(qsDetail.MarkBalnkResultList[j].CorrectScores);
                                    }
                                }
                            }
                        }
                        // The blank marks are drawn inside the question stem, so the stem has to
                        // be regenerated for the new results to show.
                        RefreshBlankQuestionMakeResult(qsDetail);
                    }
                }
                // A child question's mark must also be written into its parent's childquestionlist
                // entry, because the parent question holds its own copy of each child's state.
                if (!string.IsNullOrEmpty(qsDetail.ParentQuestionId))
                {
                    // Searches only the questions on the current page. If the parent is not among
                    // them, or has no children, the method returns here and skips the menu closing
                    // and the total-score refresh below.
                    var parQuestlist = StudentPaperResultVm.PaperInfo.DisplayQuestions.Where(o => o.questionid == qsDetail.ParentQuestionId).ToList();
                    if (!parQuestlist.Any())
                    {
                        return;
                    }
                    Question parentQuestion = parQuestlist[0];
                    if (parentQuestion.childquestionlist == null || parentQuestion.childquestionlist.Count <= 0)
                    {
                        return;
                    }
                    foreach (Childquestionlist childlist in parentQuestion.childquestionlist)
                    {
                        if (childlist.childid == qsDetail.questionid)
                        {
                            // The branch is chosen by the child entry's own typelevel, not by
                            // qsDetail's.
                            if (childlist.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ShortAnswerQuestion) ||
                                childlist.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Comprehensive))
                            {
                                // For child short-answer questions, the result comes from the
                                // first child mark result of the first top-level mark result, and
                                // both the child's CorrectScores and Score take the marked
                                // question's CorrectScores.
                                if (req.homeworkMarkResultList != null &&
                                    req.homeworkMarkResultList.Any() &&
                                    req.homeworkMarkResultList[0].childMarkResultList != null &&
                                    req.homeworkMarkResultList[0].childMarkResultList.Any())
                                {
                                    childlist.markResult = (req.homeworkMarkResultList[0].childMarkResultList[0].result);
                                    childlist.result = (req.homeworkMarkResultList[0].childMarkResultList[0].result);
                                }
                                childlist.CorrectScores = qsDetail.CorrectScores;
                                childlist.Score = qsDetail.CorrectScores;
                            }
                            else
                            {
                                //筛选
                                childlist.MyAnswer = new List<Answerlist>();
                                foreach (Answerlist answer in qsDetail.MyAnswer)
                                {
                                    Answerlist tempAnswer = new Answerlist();
                                    tempAnswer.RightContent = answer.RightContent;
                                    tempAnswer.content = answer.content;
                                    tempAnswer.result = answer.result;
                                    tempAnswer.score = answer.score;
                                    tempAnswer.sequenceno = answer.sequenceno;
                                    childlist.MyAnswer.Add(tempAnswer);
                                }
                            }
                        }
                    }
                }
                //初始化批改结果控件
                var btnMenuCorrects = VisualTreeUtils.GetChildObjects<AiMenuButton>(this, "CorrectButton");
                if (btnMenuCorrects == null)
                {
                    return;
                }
                foreach (AiMenuButton btnMenuCorrect in btnMenuCorrects)
                {
                    if (btnMenuCorrect != null)
                    {
                        var question = btnMenuCorrect.DataContext as Question;
                        if (question != null
                            && !string.IsNullOrEmpty(question.questionid) && question.questionid.Equals(qsDetail.questionid))
                        {
                            if (qsDetail.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ShortAnswerQuestion) ||
                                qsDetail.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Comprehensive))
                            {
                                // Only short-answer and comprehensive questions show a separate
                                // mark-result control beside the button; blank results were
                                // already redrawn in the stem above.
                                RefreshShortAnswerMakeResult(btnMenuCorrect, qsDetail);
                            }
                            btnMenuCorrect.IsOpen = false;
                        }
                    }
                }
                // Recomputes the paper's total and earned scores from the updated question scores;
                // it runs only on the path where every step above completed.
                StudentPaperResultVm.GetPaperTotalScoreAndAcquireScore();
            }
        }

        /// <summary>
        /// 刷新填空批改结果
        /// </summary>
        /// <param name="qsDetail">填空批改对应的试题</param>
        public void RefreshBlankQuestionMakeResult(Question qsDetail)
        {
            //使题干批改结果按钮重新初始化
            qsDetail.TitleContent = QuestionConvertToEdit.GetImageHttpSrc(qsDetail.title);
            // The stem is rebuilt in three steps: image sources are rewritten from the raw HTML
            // title, the result is converted from HTML to XAML, and the blank placeholders are
            // then converted with the current mark results. Each step reads the previous step's
            // TitleContent, so the order cannot change.
            qsDetail.TitleContent = CommonUIControl.QuestionControl.XamlHtmlConvert.HtmlToXamlConverter.ConvertHtmlToXaml(qsDetail.TitleContent, true, false, false, true);
            CommonUIControl.QuestionControl.QuestionInfo.QuestionControlHelp.BlankQuestionTitleConvert(qsDetail, true, false);
        }

        /// <summary>
        /// 刷新简答批改结果
        /// </summary>
        /// <param name="btnCorrect">显示对应结果的按钮控件</param>
        /// <param name="qsDetail">简答批改对应的试题</param>
        public void RefreshShortAnswerMakeResult(AiMenuButton btnCorrect, Question qsDetail)
        {
            // The menu button must sit directly inside a CorrectButtonControl; any other placement
            // leaves the display unchanged.
            var pare = btnCorrect.Parent as CommonUIControl.QuestionControl.QuestionInfo.CorrectButtonControl;
            if (pare == null)
            {
                return;
            }
            //使题干批改结果按钮重新初始化
            var qCtrl = VisualTreeUtils.GetParentObject<CommonUIControl.QuestionControl.QuestionInfo.QuestionDetailControl>(pare, "GdQuestionCtrl");
            if (qCtrl != null)
            {
                var chList = VisualTreeUtils.GetChildObjects<Grid>(qCtrl, "gdItemCtrl");
                foreach (Grid gd in chList)
                {
                    var questionDetail = gd.DataContext as Question;
                    // Compares references, so only the grid bound to this exact Question instance
                    // matches; an equal copy would not. Only the first match is rebuilt.
                    if (qsDetail == questionDetail)
                    {
                        qCtrl.CreateMarkResultControl(qsDetail, gd);
                        return;
                    }
                }
            }
        }

        private void QuestionDetail_OnClickCorrectButtonEvent(object sender, RoutedEventArgs e)
        {
            // Opening a correct menu first closes every correct menu on the control, including the
            // one being clicked if it was already open.
            CloseAiMenuButton();
        }

        /// <summary>
        /// Handles the Click event of the BtnOk control.
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Click event of the BtnMenuRankClose control.
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void BtnMenuRankClose_OnClick(object sender, RoutedEventArgs e)
        {
        }

        // Sends back the checked questions for the student in StudentResultParam and reports each
        // outcome in a message box. It needs at least one content option, a resource, a non-empty
        // level list and at least one checked question; any missing one gives a popup or a silent
        // false. Unlike RebackPublishPapper, it collects ids from every level, and child questions
        // are sent by their own id only.
        public bool RebackPublish(bool standardSelected, bool markSelected, bool analyseSelected)
        {
            if (!standardSelected
            && !markSelected
            && !analyseSelected)
            {
                MessageBox.ShowPopupMsg(LanguageKeys.Paper_PleaseFirstSendBack, LanguageKeys.Paper_PleaseFirstSendBack);
                return false;
            }
            if (StudentPaperResultVm._resourceInfo == null)
            {
                return false;
            }

            RebackPublishReq req = new RebackPublishReq();
            req.publishId = StudentPaperResultVm._resourceInfo.Id;
            req.questionIdList = new List<string>();
            req.answerUserIdList = new List<string>();
            // The server flags are the strings "1" or "0" for the answer, the mark result and the
            // note, taken from the three options in that order.
            req.sendBackAnswer = standardSelected ? "1" : "0";
            req.sendBackResult = markSelected ? "1" : "0";
            req.sendBackNote = analyseSelected ? "1" : "0";

            //判断是否存在题目
            if (StudentPaperResultVm.PaperInfo == null || StudentPaperResultVm.PaperInfo.paperLevelList == null || StudentPaperResultVm.PaperInfo.paperLevelList.Count <= 0)
            {
                MessageBox.ShowPopupMsg(LanguageKeys.Paper_PleaseQuestionSendBack, LanguageKeys.Paper_PleaseQuestionSendBack);
                return false;
            }
            // QuestionList is read from every chapter of every level, not only from the displayed
            // page, so checks on other levels or pages are included.
            foreach (PaperLevel leveled in StudentPaperResultVm.PaperInfo.paperLevelList)
            {
                if (leveled.paperChapterList != null)
                {
                    foreach (PaperChapterList chapterList in leveled.paperChapterList)
                    {
                        foreach (var question in chapterList.QuestionList)
                        {
                            if (question.IsCheckedPush)
                            {
                                req.questionIdList.Add(question.questionid);
                            }
                        }
                    }
                }
            }
            if (req.questionIdList.Count <= 0)
            {
                MessageBox.ShowPopupMsg(LanguageKeys.Paper_PleaseQuestionSendBack, LanguageKeys.Paper_PleaseQuestionSendBack);
                return false;
            }
            // Without StudentResultParam, classId stays unset and the student list stays empty
            // while the request is still sent.
            if (StudentPaperResultVm.StudentResultParam != null)
            {
                req.classId = StudentPaperResultVm.StudentResultParam.ClassId;
                req.answerUserIdList.Add(StudentPaperResultVm.StudentResultParam.StudentId);
            }
            RebackPublishResp resp;
            // The trailing true is passed through to the data service; the response body is not
            // read, and only the returned success flag decides the message shown.
            bool bn = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RebackPublishReq, RebackPublishResp>().GetJsonData(req, out resp, true);
            if (!bn)
            {
                MessageBox.ShowMsg(LanguageKeys.Paper_FailedSendBackQuestion, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Biggish);
                return false;
            }
            MessageBox.ShowPopupMsg(LanguageKeys.Paper_SuccessSendBackQuestion, LanguageKeys.Paper_SuccessSendBackQuestion);
            return true;
        }

        // Marks every checked question in every level as sending back the answer and/or the note
        // ("1" or "0"), so the view can show what was returned; the mark-result option has no
        // per-question flag here.
        public void SetQuestionState(bool standardSelected, bool analyseSelected)
        {
            foreach (PaperLevel leveled in StudentPaperResultVm.PaperInfo.paperLevelList)
            {
                if (leveled.paperChapterList != null)
                {
                    foreach (PaperChapterList chapterList in leveled.paperChapterList)
                    {
                        foreach (var question in chapterList.QuestionList)
                        {
                            if (question.IsCheckedPush)
                            {
                                question.IsSendBackAnswer = standardSelected ? "1" : "0";
                                question.IsSendBackNote = analyseSelected ? "1" : "0";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 选中层级
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void BdLeveled_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            //布局提示设置层级数据
            var bd = sender as Border;
            // Raised by the border that draws a level tab, so the border's DataContext is the
            // level that was clicked.
            if (bd == null)
            {
                return;
            }
            var currLeveled = bd.DataContext as PaperLevel;
            if (currLeveled == null)
            {
                return;
            }
            if (StudentPaperResultVm == null || StudentPaperResultVm.PaperInfo == null)
            {
                return;
            }
            if (StudentPaperResultVm.PaperInfo != null && StudentPaperResultVm.PaperInfo.paperLevelList != null)
            {
                // Every level is first reset to unselected with a grey background; the clicked
                // level then gets a white background and the selected flag. Exactly one level ends
                // up flagged, and Pager_OnEventPaging relies on that when there are several
                // levels.
                foreach (PaperLevel leveled in StudentPaperResultVm.PaperInfo.paperLevelList)
                {
                    //取消选中
                    leveled.IsSelectLeveled = false;
                    //修改层级背景颜色
                    var obj = ColorConverter.ConvertFromString("#EDEDED");
                    if (obj != null)
                    {
                        leveled.LayerBackground = new SolidColorBrush((Color)obj);
                    }
                }
            }

            // Unlike the loop above, this conversion is cast without a null check; the literal is
            // a fixed colour string.
            currLeveled.LayerBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            currLeveled.IsSelectLeveled = true;
            //设置显示题目
            SetDisplayQuestions(currLeveled);
            //设置右边信息
            SetRightLeveledInfo(currLeveled, StudentPaperResultVm.PaperInfo.paperLevelList);
            //升级练习控件隐藏，升级层题目显示
            StudentPaperResultVm.UpgradeExcerciseVisibility = currLeveled.IsUpgradeExcercise
                ? Visibility.Collapsed
                : Visibility.Visible;
            // The two visibilities are opposites: an upgrade level hides the exercise area and
            // shows the upgrade panel, and a normal level does the reverse.
            StudentPaperResultVm.UpgradeBlankklVisibility = currLeveled.IsUpgradeExcercise
                ? Visibility.Visible
                : Visibility.Collapsed;
            //设置全选为真
            SetAiChkBoxAllChecked(); 
            // Must run after SetDisplayQuestions, because the select-all state is computed from
            // the newly displayed page.
            SetSelectQuestionNumber();

            //如果为升级层不显示全选，推荐等操作
            if (currLeveled.IsUpgradeExcercise)
            {
                // Upgrade levels hide the select-all box, so selection there is only possible
                // through the individual checkboxes.
                AiChkAll.Visibility = Visibility.Collapsed;
            }
            else
            {
                AiChkAll.Visibility = Visibility.Visible;
            }
        }

        // Clears and refills DisplayQuestions with one page of the given level, returning to the
        // page last shown for that level. A level's PageIndex of 0 or less means it was never
        // shown, so it starts at page 1 and stores that.
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            if (StudentPaperResultVm.PaperInfo == null)
            {
                return;
            }
            if (StudentPaperResultVm.PaperInfo.DisplayQuestions == null)
            {
                StudentPaperResultVm.PaperInfo.DisplayQuestions = new ObservableCollection<Question>();
            }
            StudentPaperResultVm.PaperInfo.DisplayQuestions.Clear();
            //总数根据总共题目数量计算(限制展示题目小于等于10)
            var totalCount = (from chapter in leveled.paperChapterList
                              from question in chapter.paperQuestionList
                              select new { chapter, question }
                                  into a
                                  where a.question != null
                                  select QuestionModelConverter.PublishConvertQuestion(a.question))
                                  .Where(question => question != null)
                                  .Count();

            if (leveled.PageIndex <= 0)
            {
                PagerCtrl.PageIndex = 1;
                // PageCount receives the item count, not a page count; PagingProcess is then given
                // the same count.
                PagerCtrl.PageCount = totalCount;
                PagerCtrl.PagingProcess(totalCount);
                SetQuestionDisplay(leveled, 1, PagerCtrl.PageSize);
                leveled.PageIndex = 1;
            }
            else
            {
                // Restores the page the teacher last viewed for this level. The stored index is
                // used as is, even if the level's item count has changed since.
                PagerCtrl.PageIndex = leveled.PageIndex;
                PagerCtrl.PageCount = totalCount;
                PagerCtrl.PagingProcess(totalCount);
                SetQuestionDisplay(leveled, leveled.PageIndex, PagerCtrl.PageSize);
            }
        }

        /// <summary>
        /// 设置右边层级信息
        /// </summary>
        /// <param name="paperLevel"></param>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            // Sets the level-completion caption and the accuracy shown on the right. The caption
            // names the next level only when one exists and it is not an upgrade exercise.
            if (StudentPaperResultVm.PaperInfo == null)
            {
                return;
            }
            //升级层级格式：恭喜完成“”   已通关，进阶到“”
            int currIndex = paperLevels.IndexOf(paperLevel);
            if (currIndex + 1 >= paperLevels.Count)
            {
                StudentPaperResultVm.PaperInfo.BackHierarchyName = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else if (paperLevels[currIndex + 1].IsUpgradeExcercise)
            {
                StudentPaperResultVm.PaperInfo.BackHierarchyName = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else
            {
                StudentPaperResultVm.PaperInfo.BackHierarchyName = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[currIndex + 1].levelName + "”";
            }
            //正确率
            StudentPaperResultVm.PaperInfo.Percent = paperLevel.accuracy;
            // An empty or null accuracy is shown as "0" rather than blank.
            if (string.IsNullOrEmpty(paperLevels[currIndex].accuracy))
            {
                StudentPaperResultVm.PaperInfo.Percent = "0";
            }
        }

        /// <summary>
        /// 分页事件
        /// </summary>
        /// <param name="e">分页事件参数</param>
        private void Pager_OnEventPaging(EventPagingArg e)
        {
            // With no levels the pager is reset to zero items and nothing is bound.
            if (StudentPaperResultVm == null ||
                this.StudentPaperResultVm.PaperInfo == null ||
                this.StudentPaperResultVm.PaperInfo.paperLevelList == null ||
                this.StudentPaperResultVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }

            //显示被选中层级题目
            if (this.StudentPaperResultVm.PaperInfo.paperLevelList.Count == 1)
            {
                // A single level is bound even if it was never flagged as selected, because
                // SetPagerInfo binds the first level without setting IsSelectLeveled.
                BindData(this.StudentPaperResultVm.PaperInfo.paperLevelList[0]);
            }
            else
            {
                // Each flagged level is bound in turn, and BindData clears the page every time, so
                // if several were flagged only the last one would remain. BdLeveled_OnMouseDown
                // keeps exactly one flagged.
                foreach (PaperLevel leveled in this.StudentPaperResultVm.PaperInfo.paperLevelList)
                {
                    if (leveled.IsSelectLeveled)
                    {
                        BindData(leveled);
                    }
                }
            }
            if (scrollviewer != null)
            {
                // Scrolls back to the top so the new page starts at its first question.
                scrollviewer.ScrollToTop();
            }
            // Selection is per question and survives paging, so the select-all box and count are
            // recomputed for the new page.
            SetAiChkBoxAllChecked();
            SetSelectQuestionNumber();
        }

        /// <summary>
        /// 设置题目标题
        /// </summary>
        public void SetPagerInfo()
        {
            //显示被选中题
            AiTxtQuestionNumber.Text = string.Format(GlobalLanguageFactory.GetStringByKey("Paper_SelectedQuestion1"), 0);
            // Resets the count text to 0 and the pager to page 1 before checking for data, so an
            // empty paper still shows a cleared state.
            PagerCtrl.PageIndex = 1;
            if (StudentPaperResultVm == null ||
                this.StudentPaperResultVm.PaperInfo == null ||
                this.StudentPaperResultVm.PaperInfo.paperLevelList == null ||
                this.StudentPaperResultVm.PaperInfo.paperLevelList.Count <= 0)
            {
                PagerCtrl.PageCount = 0;
                PagerCtrl.PagingProcess(0);
                return;
            }
            //其余初始化默认选中第一关
            //显示第一关题目
            var paperLevel = this.StudentPaperResultVm.PaperInfo.paperLevelList[0];
            // The first level is bound on page 1, since PageIndex was just reset, and every
            // question on that page is then checked. This runs from SetViewModel and from each
            // MSG_CHANGESTUDENTPAPERRESULT message, so each run discards earlier checks on that
            // page.
            BindData(paperLevel);
            //全选
            AiChkAll.IsChecked = true;
            SetQuestionChecked(true);
            SetSelectQuestionNumber();
        }


        /// <summary>
        /// 通过区间分页显示题目
        /// </summary>
        /// <param name="paperLevel">关卡信息</param>
        public void BindData(PaperLevel paperLevel)
        {
            //总数根据总共题目数量计算(限制展示题目小于等于10)
            var totalCount = (from chapter in paperLevel.paperChapterList
                              from question in chapter.paperQuestionList
                              select new { chapter, question }
                                  into a
                                  where a.question != null
                                  select QuestionModelConverter.PublishConvertQuestion(a.question))
                                  .Where(question => question != null)
                                  .Count();
            // Same item count as in SetDisplayQuestions; the pager is updated before the page is
            // filled so that PageIndex and PageSize reflect the new total.
            PagerCtrl.PageCount = totalCount;
            PagerCtrl.PagingProcess(totalCount);

            if (StudentPaperResultVm.PaperInfo.DisplayQuestions == null)
            {
                StudentPaperResultVm.PaperInfo.DisplayQuestions = new ObservableCollection<Question>();
            }
            StudentPaperResultVm.PaperInfo.DisplayQuestions.Clear();
            // Fills from whatever PageIndex the pager currently holds, which is the page just
            // chosen when called from the paging event.
            SetQuestionDisplay(paperLevel, PagerCtrl.PageIndex, PagerCtrl.PageSize);

            // Remembers the page on the level, so that switching levels and coming back through
            // SetDisplayQuestions restores it.
            paperLevel.PageIndex = PagerCtrl.PageIndex;

            //通知批改状态显示
            if (UpdateTitleAction != null)
            {
                // The host-supplied title callback receives the student's name followed by the
                // localized answer-details text; nothing happens if no host set it.
                this.UpdateTitleAction(StudentPaperResultVm.CurrStuResult.studentName + GlobalLanguageFactory.GetStringByKey("Paper_AnsweredDetails"));
            }
        }

        /// <summary>
        /// 设置题目显示
        /// </summary>
        /// <param name="paperLevel">关卡信息</param>
        /// <param name="pagerIndex">分页索引</param>
        /// <param name="pagerSize">分页数量</param>
        public void SetQuestionDisplay(PaperLevel paperLevel, int pagerIndex, int pagerSize)
        {
            // Numbering runs across all chapters of the level and skips null questions. Example:
            // with page size 10 and page 2, questions numbered 11 to 20 are added, and each gets
            // that running number as its questionsequence.
            int index = 0;
            foreach (PaperChapterList chapterList in paperLevel.paperChapterList)
            {
                if (chapterList.QuestionList != null)
                {
                    foreach (Question question in chapterList.QuestionList)
                    {
                        if (question == null)
                        {
                            continue;
                        }
                        index = index + 1;
                        // Questions outside the page window are still counted, so numbering stays
                        // continuous from page to page.
                        if (index > (pagerIndex - 1) * pagerSize && index <= pagerIndex * pagerSize)
                        {
                            question.questionsequence = index.ToString(CultureInfo.InvariantCulture);
                            StudentPaperResultVm.PaperInfo.DisplayQuestions.Add(question);
                        }
                    }
                }
            }
        }

        // Closing the menus on unload keeps no correct menu open after the control leaves the
        // visual tree.
        private void StudentResultControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //防止批改等操作没有关闭
            CloseAiMenuButton();
        }

        /// <summary>
        /// 关闭批改等菜单
        /// </summary>
        public void CloseAiMenuButton()
        {
            // Finds every AiMenuButton named CorrectButton below this control and closes it; the
            // search covers only elements currently in the visual tree.
            var btnMenuCorrects = VisualTreeUtils.GetChildObjects<AiMenuButton>(this, "CorrectButton");
            if (btnMenuCorrects == null)
            {
                return;
            }
            foreach (AiMenuButton btnMenuCorrect in btnMenuCorrects)
            {
                btnMenuCorrect.IsOpen = false;
            }
        }

        #region 比较答案

        /// <summary>
        /// 比对答案发布
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnComparisonAnswer_OnClick(object sender, RoutedEventArgs e)
        {
            // Comparing needs exactly one checked question across all levels. No question and more
            // than one question each get their own message.
            if (this.StudentPaperResultVm.PaperInfo == null || StudentPaperResultVm.PaperInfo.paperLevelList == null || StudentPaperResultVm.PaperInfo.paperLevelList.Count <= 0)
            {
                MsgBoxService.ShowMsg(LanguageKeys.Paper_PleaseQuestionComparison, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            var selectQuestions = new List<Question>();
            //判断是否存在题目  选中的层信息
            foreach (PaperLevel leveled in StudentPaperResultVm.PaperInfo.paperLevelList)
            {
                if (leveled.paperChapterList != null)
                {
                    foreach (PaperChapterList chapterList in leveled.paperChapterList)
                    {
                        foreach (var question in chapterList.QuestionList)
                        {
                            if (question.IsCheckedPush)
                            {
                                selectQuestions.Add(question);
                            }
                        }
                    }
                }
            }
            if (selectQuestions.Count <= 0)
            {
                MsgBoxService.ShowMsg(LanguageKeys.Paper_PleaseQuestionComparison, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (selectQuestions.Count > 1)
            {
                MsgBoxService.ShowMsg(LanguageKeys.Paper_PleaseSelectOnlyQuestion, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // Stamps the current student's id onto the question object itself, so the receiver
            // knows whose answer is being compared.
            selectQuestions[0].StudentId = this.StudentPaperResultVm.CurrStuResult.studentId;

            //存在题目
            //消息传递 1）试卷信息 2）题目 3）显示题目
            var param = new ChangeQuestionParam()
            {
                QuestionDetail = selectQuestions[0],
                PublishId = this.StudentPaperResultVm.StudentResultParam.PublishId,
                ClassId = this.StudentPaperResultVm.ClassId
            };
            // The chosen question, publish id and class id are broadcast as MSG_CHECKEDQUESTION
            // through DispatcherUtils.BeginInvoke, and the resource is then closed, so the compare
            // view is opened by whoever listens for that message.
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(PaperMsg.MSG_CHECKEDQUESTION, param));
            if (StudentPaperResultVm._resourceInfo != null)
            {
                StudentPaperResultVm._resourceInfo.Close();
            }
        }

        #endregion

        /// <summary>
        /// AiCheckBox单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void AiChkAll_OnClick(object sender, RoutedEventArgs e)
        {
            var aiChkAll = sender as AiCheckBox;
            if (aiChkAll == null)
            {
                return;
            }
            // A null (indeterminate) state counts as unchecked.
            var isChecked = aiChkAll.IsChecked == true;

            SetQuestionChecked(isChecked);
            SetSelectQuestionNumber();
        }

        /// <summary>
        /// 设置题目选中状态
        /// </summary>
        /// <param name="isChecked">是否选中</param>
        public void SetQuestionChecked(bool isChecked)
        {
            // Only the questions on the current page are checked or unchecked; selections on other
            // pages and levels keep their state.
            if (this.StudentPaperResultVm != null &&
                this.StudentPaperResultVm.PaperInfo != null &&
                this.StudentPaperResultVm.PaperInfo.DisplayQuestions != null)
            {
                foreach (Question question in this.StudentPaperResultVm.PaperInfo.DisplayQuestions)
                {
                    question.IsCheckedPush = isChecked;
                }
            }
        }

        /// <summary>
        /// AiCheckBox单击事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">路由事件参数</param>
        private void AiChkBox_OnClick(object sender, RoutedEventArgs e)
        {
            // A single checkbox click recomputes the select-all state from the page and refreshes
            // the count; the question's own flag is already updated through its binding.
            SetAiChkBoxAllChecked();
            SetSelectQuestionNumber();
        }

        /// <summary>
        /// 设置全选为真
        /// </summary>
        public void SetAiChkBoxAllChecked()
        {
            // Starts as true, so a null or empty page leaves select-all checked. One unchecked
            // question on the page clears it.
            bool isAllChecked = true;
            if (this.StudentPaperResultVm != null &&
                this.StudentPaperResultVm.PaperInfo != null &&
                this.StudentPaperResultVm.PaperInfo.DisplayQuestions != null)
            {
                foreach (Question question in this.StudentPaperResultVm.PaperInfo.DisplayQuestions)
                {
                    if (question.IsCheckedPush == false)
                    {
                        isAllChecked = false;
                    }
                }
            }
            AiChkAll.IsChecked = isAllChecked;
        }

        /// <summary>
        /// 设置选中题目数量
        /// </summary>
        public void SetSelectQuestionNumber()
        {
            // Counts checked questions in every level and page, not just the visible page, so the
            // number can exceed the questions on screen.
            int selectNum = 0;
            if (this.StudentPaperResultVm != null &&
                this.StudentPaperResultVm.PaperInfo != null &&
                this.StudentPaperResultVm.PaperInfo.paperLevelList != null)
            {
                foreach (PaperLevel leveled in StudentPaperResultVm.PaperInfo.paperLevelList)
                {
                    if (leveled.paperChapterList != null)
                    {
                        foreach (PaperChapterList chapterList in leveled.paperChapterList)
                        {
                            foreach (var question in chapterList.QuestionList)
                            {
                                if (question.IsCheckedPush)
                                {
                                    selectNum++;
                                }
                            }
                        }
                    }
                }
            }
            // The localized format string takes the count as its only argument, index 0.
            AiTxtQuestionNumber.Text = string.Format(GlobalLanguageFactory.GetStringByKey("Paper_SelectedQuestion1"), selectNum);
        }

        /// <summary>
        /// 推荐题目或取消推荐
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QsDetailCtrl_OnOnBtnRecommendEvent(object sender, RoutedEventArgs e)
        {
            var btnRecommend = sender as AiButton;
            if (btnRecommend == null)
            {
                return;
            }
            var qsDetail = btnRecommend.DataContext as Question;
            if (qsDetail == null)
            {
                return;
            }
            // Toggles the flag: a question whose isRecommend is "0" becomes "1", and any other
            // value, including null, becomes "0".
            var isRecommend = "0";
            if (qsDetail.isRecommend == "0")
            {
                isRecommend = "1";
            }
            GetSubmitTeacherRecommendReq req = new GetSubmitTeacherRecommendReq();
            req.answerUserId = StudentPaperResultVm.CurrStuResult.studentId;
            req.isRecommend = isRecommend;
            req.publishId = StudentPaperResultVm._resourceInfo.Id;
            req.questionId = qsDetail.questionid;
            // A child question is sent as its parent's id plus its own id in childId, because the
            // server keys recommendations by the top-level question.
            if (qsDetail.IsChild)
            {
                //子题
                req.questionId = qsDetail.ParentQuestionId;
                req.childId = qsDetail.questionid;
            }

            GetSubmitTeacherRecommendResp resp;
            bool bn = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSubmitTeacherRecommendReq, GetSubmitTeacherRecommendResp>().GetJsonData(req, out resp, true);
            if (!bn)
            {
                //推荐失败
                MessageBox.ShowMsg(resp.serverResult.resultMessage,
                    MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Biggish);
                Log.Write(Log.LogType.Error, "试题推荐失败", string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage));
                return;
            }
            // The local flag changes only after the server accepted, keeping the icon and tooltip
            // in step with the stored state.
            qsDetail.isRecommend = isRecommend;
            if (isRecommend == "0")
            {
                MessageBox.ShowPopupMsg(GlobalLanguageFactory.GetStringByKey("Paper_QuestionRecommendCancel"), GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                // After cancelling, the button offers to recommend again; after recommending, it
                // offers to cancel. The icon and tooltip always show the next available action.
                btnRecommend.PathData = Application.Current.TryFindResource("IconRecommend") as Geometry;
                btnRecommend.ToolTip = GlobalLanguageFactory.GetStringByKey("GlobalLanguage_Recommend");
            }
            else
            {
                MessageBox.ShowPopupMsg(GlobalLanguageFactory.GetStringByKey("Paper_QuestionRecommendedSuccess"), GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                btnRecommend.PathData = Application.Current.TryFindResource("IconUnRecommend") as Geometry;
                btnRecommend.ToolTip = GlobalLanguageFactory.GetStringByKey("GlobalLanguage_CancelRecomment");
            }
        }

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// 返回按钮，关闭页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiButton_Click(object sender, RoutedEventArgs e)
        {
            // The back button closes the hosting resource through the resource info rather than
            // closing a window directly.
            StudentPaperResultVm._resourceInfo.Close();
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets or sets the update title action.
        /// </summary>
        public Action<string> UpdateTitleAction
        {
            // Set by the host that shows this control; BindData calls it to put the student's name
            // in the title.
            get;
            set;
        }

        private void PapperBackControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // The send-back popup is closed first, so it also closes when validation fails or the
            // send fails.
            btnSendBack.IsOpen = false;
            if (!PapperBackControl.StandardSelected && !PapperBackControl.MarkSelected && !PapperBackControl.AnalyseSelected)
            {
                MessageBox.ShowMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), MsgButton.Cancel, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            string errMsg;
            // A checked select-all box means the whole paper is sent back with no question list.
            // Otherwise only the checked questions on the current page are sent.
            bool isAllSend = AiChkAll.IsChecked == true;
            if (RebackPublishPapper(PapperBackControl.StandardSelected, PapperBackControl.MarkSelected, PapperBackControl.AnalyseSelected, out errMsg, isAllSend))
            {
                MessageBox.ShowPopupMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"), true);
                return;
            }
            // errMsg comes either from the empty-selection check in RebackPublishPapper or from
            // the data service, and is shown inside the localized failure text.
            MessageBox.ShowMsg(string.Format(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_SendBackFail"), errMsg), MsgButton.Cancel, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
        }

        private void PapperBackControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // Cancelling only closes the popup; the checkbox selections are kept.
            btnSendBack.IsOpen = false;
        }

        /// <summary>
        /// 发回
        /// </summary>
        /// <param name="bSendStandard">是否发送标准答案</param>
        /// <param name="bSendMark">是否发送批改结果</param>
        /// <param name="bSendAnalyse">是否发送题干解析</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="isAllSend">是否全选发送</param>
        /// <returns>发送是否成功</returns>
        public bool RebackPublishPapper(bool bSendStandard, bool bSendMark, bool bSendAnalyse, out string errMsg, bool isAllSend)
        {
            RebackPublishReq req = new RebackPublishReq();
            // Uses the view model's ClassId and the current student's id, unlike RebackPublish,
            // which reads them from StudentResultParam.
            req.classId = StudentPaperResultVm.ClassId;
            req.publishId = StudentPaperResultVm._resourceInfo.Id;
            req.sendBackNote = bSendAnalyse ? "1" : "0";
            req.sendBackAnswer = bSendStandard ? "1" : "0";
            req.sendBackResult = bSendMark ? "1" : "0";
            //传过来的answerUserId应该为paper.ginandklink的id,注意和学生的id区分开
            string answerUserId = StudentPaperResultVm.CurrStuResult.studentId;
            req.answerUserIdList = new List<string>();
            req.answerUserIdList.Add(answerUserId);
            // When sending everything, questionIdList and childQuestionIdList stay unset on the
            // request.
            if (!isAllSend)
            {
                List<string> questionIds = new List<string>();
                List<string> childQuestionIds = new List<string>();
                if (StudentPaperResultVm != null &&
                    StudentPaperResultVm.PaperInfo != null &&
                    StudentPaperResultVm.PaperInfo.DisplayQuestions != null)
                {
                    foreach (Question question in StudentPaperResultVm.PaperInfo.DisplayQuestions)
                    {
                        if (question.IsCheckedPush)
                        {
                            // A checked child question adds its parent id to questionIds and its
                            // own id to childQuestionIds. Example: two checked children of parent
                            // P and one plain question Q give questionIds [P, P, Q] and
                            // childQuestionIds [c1, c2]; duplicates are not removed.
                            if (!string.IsNullOrEmpty(question.ParentQuestionId))
                            {
                                questionIds.Add(question.ParentQuestionId);
                                childQuestionIds.Add(question.questionid);
                            }
                            else
                            {
                                questionIds.Add(question.questionid);
                            }
                        }
                    }
                }
                if (childQuestionIds.Count > 0)
                {
                    // The child list is attached only when at least one child was checked, so
                    // requests without children omit it.
                    req.childQuestionIdList = childQuestionIds;
                }
                req.questionIdList = questionIds;
                // With nothing checked on the page, no request is sent and the localized prompt is
                // returned through errMsg.
                if (questionIds.Count == 0 && childQuestionIds.Count == 0)
                {
                    errMsg = GlobalLanguageFactory.GetStringByKey("Paper_SelectSendBackQuestion");
                    return false;
                }
            }

            RebackPublishResp resp;
            // The service's success flag is the result, and errMsg is filled by the service on
            // this path; the response body is not inspected.
            return BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<RebackPublishReq, RebackPublishResp>()
                .GetJsonData(req, out resp, out errMsg, true);
        }

        private void CkbAddAnswerRatio_OnClick(object sender, RoutedEventArgs e)
        {
            IMessangerService insMessgService = CoreFactory.GetInstance().GetMessangerService();
            // A null IsChecked, the three-state indeterminate value, sends nothing.
            if (CheckBoxAddAnswerRation.IsChecked != null)
            {
                // The checkbox's value, the student, the publish id and the class id are broadcast
                // as MSG_ADDANSWERRATION; this control does nothing further with them.
                insMessgService.GetMessanger().NotifyColleagues(QuestionMessage.MSG_ADDANSWERRATION, new AddRatioParam()
                {
                    IsCheck = CheckBoxAddAnswerRation.IsChecked.Value,
                    StudentId = StudentPaperResultVm.CurrStuResult.studentId,
                    PublishId = StudentPaperResultVm.StudentResultParam.PublishId,
                    ClassId = StudentPaperResultVm.ClassId
                });
            }
        }

        private void BtnSendBack_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With select-all checked the whole paper is sent, so no selection check is needed and
            // the popup opens normally.
            if (AiChkAll.IsChecked == true)
            {
                return;
            }
            List<string> questionIds = new List<string>();
            List<string> childQuestionIds = new List<string>();
            if (StudentPaperResultVm != null &&
                StudentPaperResultVm.PaperInfo != null &&
                StudentPaperResultVm.PaperInfo.DisplayQuestions != null)
            {
                // Repeats the selection test of RebackPublishPapper over the current page, so the
                // teacher is stopped before the popup opens rather than after choosing options.
                foreach (Question question in StudentPaperResultVm.PaperInfo.DisplayQuestions)
                {
                    if (question.IsCheckedPush)
                    {
                        if (!string.IsNullOrEmpty(question.ParentQuestionId))
                        {
                            questionIds.Add(question.ParentQuestionId);
                            childQuestionIds.Add(question.questionid);
                        }
                        else
                        {
                            questionIds.Add(question.questionid);
                        }
                    }
                }
            }
            if (questionIds.Count == 0 && childQuestionIds.Count == 0)
            {
                // Handling the preview event stops the mouse-down from reaching the send-back
                // button, so its popup does not open when no question on the page is checked.
                e.Handled = true;
                MsgBoxService.ShowMsg(GlobalLanguageFactory.GetStringByKey("Paper_SelectSendBackQuestion"), MsgButton.Cancel, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }
    }
}
