/*
 * Presents a test paper in the teaching center and pushes it to a class as homework or an
 * exercise. SetResourceInfo loads the paper response into PaperInfo: PaperLevelConvert reshapes
 * every paper into levels, and SetPaperDetailBasic sets the layer display. GetDisplayQuestionList
 * then turns one level into a numbered question list. Pushing starts in Push or
 * PushHomeWorkOrExcise and reaches AssignPaper, either at once or through the group dialog's
 * submit callback. AssignPaper builds its request with AssignPaperReqSet, checks time limits,
 * sends the request and records usage. PaperInfo and homeWorkOrExciseEnum are shared state, and
 * both must be set before AssignPaper runs.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.AssignPaper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.Question.QuestionManager.Converters;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Service;
using System.Globalization;

#endregion

namespace RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter
{
    /// <summary>
    /// The class carries two resource contracts for test papers in the teaching center, one for the
    /// Normal show type and one for MirrorImage. Both resolve to this same view model.
    /// </summary>
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Normal)]//试题管理复核试卷
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.MirrorImage)]//学生端镜像点击试卷详情
    public class PaperDetailViewModel : ViewModelBase, IResourceViewModel, IResourceTitleBarViewModel, IResourcePush
    {
        /// <summary>
        /// PushHomeWorkOrExcise writes this field before any request is built. AssignPaperReqSet
        /// reads it for publishType and showNote, and AssignPaper reads it for the usage record's
        /// resourceType.
        /// </summary>
        public HomeWorkOrExciseEnum homeWorkOrExciseEnum;

        /// <summary>
        /// SetResourceInfo and Push replace this object. AssignPaperReqSet reads its paperId, and
        /// GetSettingAutoGroup reads its autoGroupId, so it must be non-null before a push.
        /// </summary>
        public PaperList PaperInfo { get; set; }

        /// <summary>
        ///     获取环境
        /// </summary>
        /// <returns></returns>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment GetEnvironment()
        {
            // Returns TeachCenter for both registered show types.
            return AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter;
        }

        public event CloseEventHandler Close;
        /// <summary>
        /// 获取或设置ResourceIsLoaded
        /// </summary>
        public bool ResourceIsLoaded { get; set; }

        /// <summary>
        ///     节次标识
        /// </summary>
        public ResourceLevel Level { get; private set; }

        /// <summary>
        /// 获取当前资源详细信息
        /// </summary>
        private GetPaperInfoResp PaperInfoResp { get; set; }

        bool IResourceViewModel.IsNeedDownload()
        {
            return true;
        }

        void IDisposable.Dispose()
        {
            // Removes this instance's messenger registration for
            // PaperMsg.MSG_RELEASEHOMEWORKOREXERCISE, then forces a garbage collection.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_RELEASEHOMEWORKOREXERCISE, this);
            GC.Collect();
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            GC.Collect();
            // PaperInfo is reset before the type check, so non-paper details leave an empty
            // PaperInfo. Level is still updated in that case.
            PaperInfo = new PaperList();
            if (resourceInfo.ResourceDetails is GetPaperInfoResp)
            {
                GetPaperInfoResp resp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                PaperInfoResp = resourceInfo.ResourceDetails as GetPaperInfoResp;
                // When a paper response has no papers, the method returns here, so PaperInfo stays
                // empty and Level keeps its previous value.
                if (resp.paperList == null || resp.paperList.Count <= 0)
                    return;
                if (PaperInfo == null)
                    PaperInfo = new PaperList();
                // The id and auto-group id come from the first paper only, while levels are merged
                // from every paper in the list. For example, two papers with two levels each give
                // one PaperInfo with four levels and the first paper's id.
                PaperInfo.paperId = resp.paperList[0].paperId;
                PaperInfo.autoGroupId = resp.paperList[0].autoGroupId;
                // SetPaperDetailBasic runs after this assignment because it reads paperLevelList
                // to decide the layer control state.
                PaperInfo.paperLevelList = PaperLevelConvert(resp.paperList);
                SetPaperDetailBasic();
            }
            Level = resourceInfo.Level;
        }

        /// <summary>
        /// 试卷层转化为，公开、非公开
        /// </summary>
        /// <param name="paperList"></param>
        /// <returns></returns>
        private ObservableCollection<PaperLevel> PaperLevelConvert(List<PaperList> paperList)
        {
            if (paperList == null || paperList.Count <= 0)
            {
                return null;
            }
            ObservableCollection<PaperLevel> result = new ObservableCollection<PaperLevel>();
            foreach (var paper in paperList)
            {
                // A paper with no or an empty level list but with chapters is wrapped in one
                // synthetic level holding one chapter. Every question from all its chapters is
                // flattened into that chapter, so both paper kinds share the same shape for
                // display. A paper with neither levels nor chapters adds nothing.
                if ((paper.paperLevelList == null || paper.paperLevelList.Count <= 0) && paper.paperChapterList != null && paper.paperChapterList.Count > 0)//非公开
                {
                    //伪装一层，返回公开与非公开统一样式
                    PaperLevel tempPaperLevel = new PaperLevel();
                    tempPaperLevel.paperChapterList = new List<PaperChapterList>();
                    PaperChapterList tempPaperChapterList = new PaperChapterList();
                    tempPaperChapterList.paperQuestionList = new List<PaperQuestionList>();
                    tempPaperLevel.paperChapterList.Add(tempPaperChapterList);
                    result.Add(tempPaperLevel);
                    foreach (var paperChapter in paper.paperChapterList)
                    {
                        if (paperChapter.paperQuestionList != null)
                        {
                            foreach (var paperquestion in paperChapter.paperQuestionList)
                            {
                                tempPaperChapterList.paperQuestionList.Add(paperquestion);
                            }
                        }
                    }
                }
                else if (paper.paperLevelList != null && paper.paperLevelList.Count > 0)//公开
                {
                    // Levels of a public paper are appended in server order, so later papers'
                    // levels follow earlier ones.
                    foreach (var paperLevel in paper.paperLevelList)
                    {
                        result.Add(paperLevel);
                    }
                }
            }
            // The first level is pre-selected only when more than one level exists. A single level
            // is left unselected, matching SetPaperDetailBasic, which keeps the layer control
            // collapsed in that case.
            if (result.Count > 1)
            {
                result[0].IsSelectLeveled = true;
            }
            return result;
        }

        /// <summary>
        /// 初始化试卷详情基本信息
        /// </summary>
        private void SetPaperDetailBasic()
        {
            // With no levels the method returns before touching LayerControlVisibility, Percent or
            // BackHierarchyName, so they keep their defaults.
            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count <= 0) return;
            // The layer control starts collapsed, and a single level leaves it that way with
            // Percent and BackHierarchyName unset.
            PaperInfo.LayerControlVisibility = Visibility.Collapsed;
            //如果是公开， 且有高层， 准确率用高层准确率
            if (PaperInfo.paperLevelList != null && PaperInfo.paperLevelList.Count > 1)
            {
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                PaperInfo.LayerControlVisibility = Visibility.Visible;
                // With several levels, the displayed accuracy is the first level's. An empty or
                // null accuracy string is shown as "0".
                PaperInfo.Percent = PaperInfo.paperLevelList[0].accuracy;
                if (string.IsNullOrEmpty(PaperInfo.paperLevelList[0].accuracy))
                    PaperInfo.Percent = "0";
                // The label joins the localized prefix with the second level's name in curly
                // quotes. For levels named A and B it reads prefix + “B”. Index 1 is safe here
                // because Count > 1 was checked.
                PaperInfo.BackHierarchyName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + PaperInfo.paperLevelList[1].levelName + "”";
                PaperInfo.paperLevelList[0].IsSelectLeveled = true;
            }
        }

        /// <summary>
        /// Returns an empty collection, never null, for a null level or chapter list. Numbering
        /// runs across chapters without restarting. For example, chapters with 2 and 3 questions,
        /// one of them null, give sequences 1 to 4.
        /// </summary>
        public ObservableCollection<GetQuestionDetailResp.Question> GetDisplayQuestionList(PaperLevel paperLevel)
        {
            ObservableCollection<GetQuestionDetailResp.Question> questionList = new ObservableCollection<GetQuestionDetailResp.Question>();
            if (paperLevel == null || paperLevel.paperChapterList == null)
            {
                return questionList;
            }
            int count = 0;
            // A null paperQuestionList throws here. Null questions, and questions the converter
            // rejects, are skipped without using up a number.
            foreach (var chapter in paperLevel.paperChapterList)
            {
                foreach (var question in chapter.paperQuestionList)
                {
                    if (question != null)
                    {
                        var displayQuestion = QuestionModelConverter.PublishConvertQuestion(question);

                        if (displayQuestion != null)
                        {
                            count++;
                            // The sequence number is formatted with the invariant culture, so it
                            // does not depend on the user's regional settings.
                            displayQuestion.questionsequence = count.ToString(CultureInfo.InvariantCulture);
                            questionList.Add(displayQuestion);
                        }
                    }
                }
            }
            return questionList;
        }

        public void PushHomeWorkOrExcise(HomeWorkOrExciseEnum homeWorkOrExcise, bool needGroup)
        {
            GC.Collect();
            // Offline and preview modes show a prompt and return, so the request is never built
            // and no usage record is written.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.OfflineTeach)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                return;
            }
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                return;
            }
            // This value is stored on the instance because AssignPaper and AssignPaperReqSet read
            // it later, including from the group dialog's submit callback.
            homeWorkOrExciseEnum = homeWorkOrExcise;
            // A push without grouping skips the dialog and sends the request immediately, with no
            // submit args.
            if (!needGroup)
            {
                AssignPaper(null, false);
                return;
            }
            // The dialog is seeded with the current class id and name from the context's VncInfo.
            ClassInfoBase classinfo = new ClassInfoBase
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                className = ContextService.AddInDataCtx.VncInfo.className
            };
            string pushname = "";
            // Only Excise and HomeWork set a title. Any other enum value opens the dialog with an
            // empty title.
            switch (homeWorkOrExcise)
            {
                case HomeWorkOrExciseEnum.Excise:
                    pushname = Language.LanguageFactory.LanguageKeys.Paper_PushExercise;
                    break;
                case HomeWorkOrExciseEnum.HomeWork:
                    pushname = Language.LanguageFactory.LanguageKeys.Paper_PushHomework;
                    break;
            }
            // Nothing is sent here. The dialog's config callback enables the layered setting only
            // when GetSettingAutoGroup is true and always enables immediate error collection. The
            // actual push happens when the user submits and group_SubmitEvent calls AssignPaper.
            new PublicService(ContextService.AddInDataCtx, HotType.TestPaper, pushname)
            {
                SetCfgHandle = delegate(object send, SetCfgArgs e)
                {
                    e.SystemCfg.IsLayeredSetEnable = GetSettingAutoGroup();
                    e.SystemCfg.ErrQueCollectNowEnable = true;
                },
                SubmitHandle = group_SubmitEvent
            }.TeachCenterNomalPush(classinfo);
        }

        private void AssignPaper(SubmitArgs args, bool needGroup)
        {
            // When needGroup is true, args must be non-null because its CurrentClass is read. The
            // non-grouped path passes null and false.
            ReleaseClass releaseClass = needGroup ? args.CurrentClass : null;
            GetAssignPaperReq req = new GetAssignPaperReq();
            AssignPaperReqSet(releaseClass, req, needGroup);
            bool timeerror = false;
            // This check reads req.publishClassInfoList, so it depends on AssignPaperReqSet
            // having run first. It passes when that list is empty, as it is after the early return
            // for groups with no students.
            foreach (var item in req.publishClassInfoList)
            {
                // A limit only fails the check when the finish time is in the future but closer
                // than the answer duration. For example, finishing in 10 minutes with
                // answerDuration 15 fails. A finish time already passed, or answerDuration 0, does
                // not fail. finishTime is parsed with Convert.ToDateTime, which uses the current
                // culture.
                if (item.isTimeLimit == "1" && !string.IsNullOrEmpty(item.finishTime))
                {
                    var timeLeft = Convert.ToDateTime(item.finishTime) - BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    if (timeLeft.TotalMinutes > 0 && timeLeft.TotalMinutes < item.answerDuration)
                    {
                        timeerror = true;
                        break;
                    }
                }
            }
            if (timeerror)
            {
                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.Paper_CompletionTimeCreate, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                // In the dialog path, args.IsCancer is set so the dialog's caller sees the
                // submission as not accepted. The non-grouped path has no args to flag.
                if (args != null)
                    args.IsCancer = true;
                return;
            }
            GetAssignPaperResp resp;
            // The request is sent before the outcome is known. isSuccess drives both the usage
            // record and the error prompts below.
            bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAssignPaperReq, GetAssignPaperResp>().GetJsonData(req, out resp, true);
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            // A usage record is submitted whether or not the push succeeded. It carries actionType
            // "6", isSuccess "1" or "2", the paper id, and resourceType "3" for homework or "4"
            // otherwise.
            SubmitUseRecordCommonReq Req = service.GetReq(RecordCommonType.LightCpDistribute);
                Req.useRecordList[0].actionType = "6";
                Req.useRecordList[0].isSuccess = isSuccess ? "1" : "2";
                Req.useRecordList[0].resourceId = PaperInfo.paperId;
                Req.useRecordList[0].resourceType = homeWorkOrExciseEnum == HomeWorkOrExciseEnum.HomeWork ? "3" : "4";
                service.SubmitRecordCommon(RecordCommonType.LightCpDistribute, Req);
            if (!isSuccess)
            {
                // Failure prompts depend on the server result code. A student without a seat shows
                // the server's own message, an empty class shows a localized message, and any
                // other code shows the generic push failure. A successful push shows nothing.
                if (resp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.StudentHasNoSeat)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                }
                else if (resp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.ClassHasNoStudent)
                {
                    MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ClassHasNoStudent, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                }
                else
                {
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.Paper_FailedPushPaper, UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowCommonDialog);
                }
                return;
            }
        }

        private void group_SubmitEvent(object sender, SubmitArgs args)
        {
            // The dialog's submit always takes the grouped path, with the dialog's selected class
            // taken from args.
            AssignPaper(args, true);
        }

        /// <summary>
        /// Fills rootObj in place. Context fields such as teacherId, courseId and bookId are set
        /// only when their context objects exist; otherwise they keep the request's defaults.
        /// Exactly one PublishClassInfo is added, except on the early return below.
        /// </summary>
        public void AssignPaperReqSet(ReleaseClass releaseClass, GetAssignPaperReq rootObj, bool needGroup)
        {
            // PushService supplies the default finish time and the answer-time-limit setting used
            // only by non-grouped pushes.
            PushService pushService = new PushService();
            rootObj.paperId = PaperInfo.paperId;
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                rootObj.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                rootObj.courseId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId;
            }
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                rootObj.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
            }
            // publishType is "1" for homework and "2" for anything else, including the exercise
            // that Push always uses.
            rootObj.publishType = homeWorkOrExciseEnum == HomeWorkOrExciseEnum.HomeWork ? "1" : "2";
            rootObj.canExit = "1";
            rootObj.isInClass = "1";
            rootObj.isAutoGroup = GetSettingAutoGroup() ? "1" : "0";
            rootObj.publishClassInfoList = new List<PublishClassInfo>();
            PublishClassInfo classinfo = new PublishClassInfo();
            classinfo.isTimeLimit = "0";
            classinfo.finishTime = "";
            // In the grouped path, a finish time comes only from the dialog's class settings. In
            // the non-grouped path it comes only from PushService's test-paper default. Otherwise
            // isTimeLimit stays "0" and finishTime stays empty, which the check in AssignPaper
            // skips.
            if (needGroup && releaseClass != null && releaseClass.FinishedTimeEnable)
            {
                classinfo.isTimeLimit = "1";
                classinfo.finishTime = releaseClass.FinishedTime;
            }
            else if (!needGroup && pushService.HasFinishTime(HotType.TestPaper))
            {
                classinfo.isTimeLimit = "1";
                classinfo.finishTime = pushService.DefaultFinishTime;
            }
            classinfo.isTimeRelease = "0";
            classinfo.timeReleaseTime = "";
            // Timed release, resubmission and ranking can only be switched on from the dialog. A
            // non-grouped push always sends them as "0".
            if (needGroup && releaseClass != null && releaseClass.ReleaseTimeEnable)
            {
                classinfo.isTimeRelease = "1";
                classinfo.timeReleaseTime = releaseClass.ReleaseTime;
            }
            classinfo.canReSubmit = "0";
            if (needGroup && releaseClass != null && releaseClass.AllowRepeatSumbit)//可否重复提交
            {
                classinfo.canReSubmit = "1";
            }
            classinfo.isAllowEval = "0";
            if (needGroup && releaseClass != null && releaseClass.AllowRank)//是否允许排名
            {
                classinfo.isAllowEval = "1";
            }
            // Unlike the flags above, the error collection flag depends only on releaseClass being
            // present, not on needGroup.
            classinfo.errorCollectionFlag = releaseClass != null && releaseClass.ErrQueCollectNow ? "1" : "0";
            if (needGroup && releaseClass != null)
            {
                if (releaseClass.AllowGroup)//是否允许分组
                {
                    classinfo.studentIdList = new List<string>();
                    if (releaseClass.Groups != null)
                    {
                        var query = (from o in releaseClass.Groups
                                     where o.IsChecked == true
                                     && o.Students != null && o.Students.Count > 0
                                     select o).ToList();
                        // If no checked group has students, the method returns before classinfo is
                        // added. The request then goes out with an empty publishClassInfoList and
                        // without classId or showNote set.
                        if (query.Count <= 0) return;
                        foreach (var groupInfoBase in query)
                        {
                            // Within each checked group only checked students are added. groupIds
                            // starts null, so groups g1 and g2 build "g1,g2,", and the trailing
                            // comma is trimmed below.
                            foreach (var item in (from o in groupInfoBase.Students where o.IsChecked == true select o).ToList())
                            {
                                classinfo.studentIdList.Add(item.studentId);
                            }
                            classinfo.groupIds = classinfo.groupIds + groupInfoBase.groupId + ",";
                        }
                        if (!string.IsNullOrEmpty(classinfo.groupIds))
                        {
                            classinfo.groupIds = classinfo.groupIds.Substring(0, classinfo.groupIds.Length - 1);
                        }
                    }
                }
                else
                {
                    // Without AllowGroup, every checked student from every group is collected,
                    // whether or not the group itself is checked, and groupIds is left unset.
                    classinfo.studentIdList = new List<string>();
                    if (releaseClass.Groups != null)
                    {
                        foreach (var groupInfoBase in releaseClass.Groups)
                        {
                            if (groupInfoBase.Students != null && groupInfoBase.Students.Count > 0)
                            {
                                foreach (StudentInfoBase item in groupInfoBase.Students)
                                {
                                    if (item.IsChecked)
                                    {
                                        classinfo.studentIdList.Add(item.studentId);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (needGroup && releaseClass != null)
            {
                classinfo.classId = releaseClass.classId;
            }
            else if (!needGroup && ContextService.AddInDataCtx != null)
            {
                // The non-grouped path uses the class from the context's VncInfo, the same class
                // the dialog would have been seeded with.
                classinfo.classId = ContextService.AddInDataCtx.VncInfo.classId;
            }
            // classinfo is added before answerDuration is set. Because the same object is
            // referenced, the later assignment still reaches the request.
            rootObj.publishClassInfoList.Add(classinfo);
            if (needGroup && releaseClass != null && releaseClass.LimitMinEnable)
            {
                // A grouped push uses the dialog's minute limit. A non-grouped push with the
                // answer-time limit enabled uses a fixed 15. Otherwise answerDuration keeps its
                // default, and AssignPaper's time check then passes.
                classinfo.answerDuration = releaseClass.LimitMin;
            }
            else if (!needGroup && pushService.HasLimitAnswerTime(HotType.TestPaper))
            {
                classinfo.answerDuration = 15;
            }
            rootObj.showNote = "0";
            // showNote is decided only for homework. The returns below leave it "0" when the paper
            // module config, its function settings or the comments key is missing, and classinfo
            // has already been added by then.
            if (homeWorkOrExciseEnum == HomeWorkOrExciseEnum.HomeWork && ContextService.AddInDataCtx != null)
            {
                AddinService.Model.SystemConfig.ModuleConfigModel model = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.A_Paper];
                if (model == null)
                    return;
                if (model.FunctionSettings == null)
                    return;
                if (!model.FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.TeachManager_AllowStudentsViewComments))
                    return;
                AddinService.Model.SystemConfig.ConfigModelBase data = model.FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.TeachManager_AllowStudentsViewComments];
                if (data != null && data.IsLoad)
                {
                    // This is reached only when data.IsLoad is true, so showNote becomes "1".
                    rootObj.showNote = data.IsLoad ? "1" : "0";
                }
            }
        }

        public bool GetSettingAutoGroup()
        {
            bool result = false;
            // The setting is read from the current context obtained through the context manager,
            // not from ContextService.AddInDataCtx.
            AddinService.Model.SystemConfig.ModuleConfigModel mode2 = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.A_Paper];
            if (mode2 != null && mode2.FunctionSettings != null &&
                mode2.FunctionSettings.ContainsKey(AddinService.Model.SystemConfig.FunctionKey.TeachManager_AllowAI))
            {
                AddinService.Model.SystemConfig.ConfigModelBase data =
                    mode2.FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.TeachManager_AllowAI];
                // The AllowAI function counts as enabled only when its entry exists, is non-null
                // and has IsLoad set.
                result = (data != null && data.IsLoad);
            }
            // Auto-grouping needs both a non-empty autoGroupId on the paper and the enabled
            // setting. The non-short-circuit & evaluates both sides, so PaperInfo must be non-null
            // even when the setting is off.
            return !string.IsNullOrEmpty(PaperInfo.autoGroupId) & result;
        }

        /// <summary>
        /// 推送练习
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="needGroup"></param>
        #region 接口实现
        public void Push(ResourceInfo resourceInfo, bool needGroup)
        {
            // A fresh PaperInfo holds only the resource id, so autoGroupId is empty and
            // GetSettingAutoGroup returns false for pushes started here. The layered setting is
            // disabled and isAutoGroup is "0".
            PaperInfo = new PaperList();
            PaperInfo.paperId = resourceInfo.Id;
            // This entry point always pushes as an exercise, never as homework.
            PushHomeWorkOrExcise(HomeWorkOrExciseEnum.Excise, needGroup);
        }
        #endregion 接口实现
    }
}
