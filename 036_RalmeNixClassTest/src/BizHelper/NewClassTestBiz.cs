/*
 * Creates one question on the server for the current lesson package, then either wraps it in a new
 * paper and publishes a new class task, or appends it to the cached paper and updates the cached
 * task. Control runs through chained asynchronous JSON requests: AddNewQuestion to CreateNewPaper
 * to AddNewTask, or AddNewQuestion to AddQuestionToPaper to ModifyTask. State is shared through
 * ContextService.AddInDataCtx, whose CacheQuestionId, CachePaperId and CacheTaskId are written as
 * steps succeed and also pick the branch. A failing step shows a message box or reports false
 * through the callback, and success reports true, followed in the teaching-centre environment by a
 * task reload on the dispatcher.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using AddinService.Message;
using AddinService.Interface.TeachCenter;
using AddinService.Model.ResourcePlayer;
using AddinService.Enum.Question;
using RalmeNix.ClassTest.Language;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Paper;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using RalmeNix.ClassTest.Service;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.ClassTest.ResourceConverters;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.AddTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Model.TeachTask;
using RalmeNix.JsonModel.Other.GetDictItemList;
using System.Globalization;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using PaperLevel = RalmeNix.JsonModel.Paper.PaperLevel;

namespace RalmeNix.ClassTest.BizHelper
{
    /// <summary>
    /// Holds no fields; everything it remembers between calls lives in ContextService.AddInDataCtx,
    /// so instances are interchangeable.
    /// </summary>
    class NewClassTestBiz
    {
        /// <summary>
        /// Entry point of the chain; the callback receives the outcome of whichever request in the
        /// chain finishes last, not just of the question creation.
        /// </summary>
        public void AddNewQuestion(QuestionTypeLevelEnum qsType, string title, int optionCount,Action<bool> callback)
        {
            // First throws InvalidOperationException when the question type has no entry in
            // QuestionTypelevelList, before any request is sent.
            var typeInfo = QuestionTypeHelper.QuestionTypelevelList.First(o => o.dictValue.Equals(EnumUtils.EnumToString(qsType)));
            // Type and label information depends on the school section and subject of the current
            // lesson package, so the same qsType can yield different labels in different packages.
            var typeLevelInfo = QuestionTypeHelper.GetQuestionTypeLevelInfo(ContextService.AddInDataCtx.CurrentLessonPackage.schoolSection, ContextService.AddInDataCtx.CurrentLessonPackage.subjectId);
            // Always takes the first label of the matching type; First throws if the type is
            // absent or has no labels.
            var thisLabelInfo = typeLevelInfo.TypeInfoList.First(o => o.TypeLevelId.Equals(EnumUtils.EnumToString(qsType))).TypeLevelLabelList.First();
            // The same string is sent as both typelevel and questionType and is reused later for
            // the paper entry's typeLevel.
            string tQuestion = EnumUtils.EnumToString(qsType);
            // The constants here are sent as strings; defaultscore "2" matches the questionScore
            // "2" given to the paper entry and the two points per question that AddQuestionToPaper
            // uses for the total, and source "8" matches the source set on papers.
            var q1 = new GetQuestionAddReq.Questionlist
            {
                creator = ContextService.AddInDataCtx.CurrentLoginUser.loginId,
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.loginId,
                subjectid = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                grade = ContextService.AddInDataCtx.CurrentLessonPackage.gradeId,
                termId = ContextService.AddInDataCtx.CurrentLessonPackage.termId,
                paragraphid = ContextService.AddInDataCtx.CurrentLessonPackage.schoolSection,
                title = title,
                typelevelName = typeInfo.dictName,
                typelevellabelid = thisLabelInfo.TypeLevelLabelId,
                typeLevelLabelName = thisLabelInfo.TypeLevelLabelName,
                typelevellabelname = thisLabelInfo.TypeLevelLabelName,
                subContentType = EnumUtils.EnumToString(SubContentTypeEnum.Question),
                typelevel = tQuestion,
                questionType = tQuestion,
                rowlable = "1",
                rowlableAbcd = true,
                isautomark = "0",
                sharerange = "2",
                defaultscore = "2",
                status = "0",
                degree = "5",
                source = "8",
                itemlist = new ObservableCollection<GetQuestionAddReq.Itemlist>()
            };
            for (int i = 0; i < optionCount; i++)
            {
                // Right-or-wrong questions get at most two options, sequence numbers 0 and 1, whatever
                // optionCount asks for; other types get one empty option per count, and a count of
                // zero or less gives an empty item list.
                if (i > 1 && qsType == QuestionTypeLevelEnum.JudgeQuestion)
                {
                    break;
                }
                q1.itemlist.Add(new GetQuestionAddReq.Itemlist
                {
                    sequenceno = i.ToString()
                });
            }
            // Ties the question to exactly one book and one chapter, both taken from the current
            // lesson package.
            q1.teachingmateriallist = new List<GetQuestionAddReq.TeachingMaterialInfo>(new[]
            {
                new GetQuestionAddReq.TeachingMaterialInfo
                {
                    teachingmaterialid=ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                    teachingmaterialName=ContextService.AddInDataCtx.CurrentLessonPackage.bookName,
                    chapterlist=new List<GetQuestionAddReq.ChapterInfo>(new[]
                    {
                        new GetQuestionAddReq.ChapterInfo
                        {
                            chapterid = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                            chapterName = ContextService.AddInDataCtx.CurrentLessonPackage.catalogName,
                        }
                    })
                }
            });
            // The request carries exactly one question, so the response is read at index 0 below.
            var req = new GetQuestionAddReq
            {
                questionlist = new List<GetQuestionAddReq.Questionlist>(),
                modifyType = "2"
            };
            req.questionlist.Add(q1);
            // The callback receives a success flag, the response and an exception; everything
            // after this point runs inside nested callbacks, so the method returns before the
            // question exists.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionAddReq, GetQuestionAddResp>()
                .GetJsonData(req, (b, resp, ex) =>
                {
                    if (b)
                    {
                        // Builds the paper entry from the new question id; questionSequence "1" is
                        // correct for a new paper, and AddQuestionToPaper overwrites it with the
                        // next position.
                        PaperQuestion qs = new PaperQuestion
                        {
                            questionId = resp.questionList[0].questionid,
                            questionScore = "2",
                            questionSequence = "1",

                            typeLevelName = typeInfo.dictName,
                            subThemesName = thisLabelInfo.TypeLevelLabelName,
                            typeLevel = tQuestion,
                            isEssential = "0",
                            analysisType = "1",
                        };
                        // Cached before the paper step so the question id survives even if the
                        // paper or task step fails.
                        ContextService.AddInDataCtx.CacheQuestionId = qs.questionId;
                        // Appending needs both ids; if either is empty a fresh paper and task are
                        // created, so a cached paper whose task was never created is abandoned and
                        // CachePaperId is overwritten.
                        if (string.IsNullOrEmpty(ContextService.AddInDataCtx.CachePaperId) || string.IsNullOrEmpty(ContextService.AddInDataCtx.CacheTaskId))
                        {
                            CreateNewPaper(qs, callback);
                        }
                        else
                        {
                            AddQuestionToPaper(qs, callback);
                        }
                    }
                    else
                    {
                        // The exception message, when present, goes on its own line after the
                        // localized failure text.
                        string msg = ex == null ? string.Empty : "\n" + ex.Message;
                        MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_CreateQuestionFailed + msg,
                            MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                        // Only this step checks callback for null; the later steps invoke it
                        // directly.
                        if (callback != null)
                            callback(false);
                    }
                }, true);
        }

        /// <summary>
        /// Reloads the cached paper, appends the question, saves the paper with its new total, then
        /// passes the saved paper id to ModifyTask so the task points at it.
        /// </summary>
        void AddQuestionToPaper(PaperQuestion qs,Action<bool> callback)
        {
            var req = new GetPaperInfoReq { paperId = ContextService.AddInDataCtx.CachePaperId };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>()
                .GetJsonData(req, (b, resp, ex) =>
                {
                    if (b)
                    {
                        // Converts the fetched paper into the add/modify model so it can be sent
                        // back in ModifyMyPaperReq; paperList[0] assumes the query returned the
                        // paper.
                        var model = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Paper.IPaperServiceFactory>().GetPaperService
                            .ConvertAddModifyPaper(resp.paperList[0], false);
                        // Only the first level's first chapter is used; with three questions
                        // already there, num is 4 and the new question gets sequence "4".
                        int num = model.paperLevelList[0].paperChapterList[0].paperQuestionList.Count + 1;
                        qs.questionSequence = num.ToString();
                        model.paperLevelList[0].paperChapterList[0].paperQuestionList.Add(qs);
                        // Class and group lists are sent as null rather than as the values the
                        // fetched paper carried.
                        model.classList = null;
                        model.classGroupList = null;
                        model.source = "8";
                        // Assumes every question is worth two points: with num 4 the total becomes
                        // "8", matching questionScore "2" and the new paper's initial total of
                        // "2".
                        model.totalScore = (num*2).ToString();
                        var modifyReq = new ModifyMyPaperReq
                        {
                            bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                            catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                            paper = model
                        };
                        BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMyPaperReq, ModifyMyPaperResp>().GetJsonData(modifyReq, (b1, resp1, ex1) =>
                        {
                            if(b1)
                            {
                                // Uses the paper id returned by the modify response rather than
                                // CachePaperId.
                                ModifyTask(resp1.paperId,callback);
                            }
                            else
                            {
                                // In these failure branches the callback runs before the message
                                // box is shown, the reverse of the order in AddNewQuestion.
                                callback(false);
                                string msg = ex1 == null ? "" : "\n" + ex1.Message;
                                MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_ModifyPaperFailed + msg,
                                MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                            }
                        }, true);
                    }
                    else
                    {
                        callback(false);
                        string msg = ex == null ? "" : "\n" + ex.Message;
                        MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_QueryPaperDetailFailed + msg,
                        MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                    }
                }, true);
        }

        /// <summary>
        /// Builds a one-level, one-chapter paper around the single question, saves it, caches its
        /// id and hands that id to AddNewTask.
        /// </summary>
        void CreateNewPaper(PaperQuestion qs,Action<bool> callback)
        {
            string paperName = "";
            // The name is assigned inside a dispatcher call and read right after, so it is only
            // set if Invoke runs the delegate before returning; the localized prefix is followed
            // by date and time in yyyyMMdd and HHmm form.
            DispatcherUtils.Invoke(() =>
            {
                paperName = Language.LanguageFactory.LanguageKeys.ClassTest_AnsweringScreenshot + "-" + DateTime.Now.ToString("yyyyMMdd")
                                + "-" + DateTime.Now.ToString("HHmm");
            });
            // The single chapter holds just the new question and uses the localized default
            // chapter name.
            var chapter = new PaperChapter
            {
                paperQuestionList = new List<PaperQuestion>(new[] { qs }),
                partName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DefaultChapter,
                partNo = "0",
                partScore = "0"
            };
            // Enum.Parse accepts the numeric string "1", so the level name is the layer text
            // followed by the Numeral member whose value is 1, or "1" when no member has that
            // value.
            var level = new PaperLevel
            {
                levelName = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Layer") + (Enum.Parse(typeof(Numeral), "1".ToString(CultureInfo.InvariantCulture))),
                levelOrder = "1",
                IsEdit = false,
                IsSelectLeveled = false,
                IsLoadAdd = true,
                paperChapterList = new List<PaperChapter>(new[] {chapter})
            };
            // totalScore "2" equals the one question's score; later appends recompute it as count
            // times two.
            var model = new RalmeNix.JsonModel.Paper.PaperModel
            {
                resourcesName = paperName,
                title = paperName,
                paragraphId = ContextService.AddInDataCtx.CurrentLessonPackage.schoolSection,
                term = ContextService.AddInDataCtx.CurrentLessonPackage.termId,
                grade = ContextService.AddInDataCtx.CurrentLessonPackage.gradeId,
                subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId,
                share = "2",
                creatorId = ContextService.AddInDataCtx.CurrentLoginUser.loginId,
                subContentType = EnumUtils.EnumToString(SubContentTypeEnum.Paper),
                paperLevelList = new ObservableCollection<PaperLevel>(new[] { level }),
                useTime = "-1",
                type = "1",
                status = "1",
                totalScore = "2",
                passScore = "1",
                excellentScore = "1",
                source = "8",
                sourceType="1"
            };
            // The paper is filed under the lesson package's book and catalog, the same ones the
            // question was tagged with.
            var req = new AddMyPapeReq
            {
                bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                paper = model
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddMyPapeReq, AddMyPaperResp>().GetJsonData(req, (b, resp, ex) =>
            {
                if (b)
                {
                    // Cached before the task exists; if AddNewTask then fails, CacheTaskId stays
                    // empty and the next question creates yet another paper.
                    ContextService.AddInDataCtx.CachePaperId = resp.paperId;
                    AddNewTask(resp.paperId,callback);
                }
                else
                {
                    // Unlike the other failures, this message shows no exception text.
                    MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_PaperSaveFailed,
                        MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                    callback(false);
                }
            }, true);
        }

        /// <summary>
        /// Loads the cached task, rebuilds it as an update request pointing at paperId, and saves
        /// it, so the task follows the modified paper.
        /// </summary>
        void ModifyTask(string paperId, Action<bool> callback)
        {
            var req1 = new GetTaskInfoReq { courseTaskId = ContextService.AddInDataCtx.CacheTaskId };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTaskInfoReq, GetTaskInfoResp>().GetJsonData(req1, (b1, resp1, ex1) =>
            {
                if (b1)
                {
                    // The converter builds the add/update request from the fetched task and the
                    // new paper id.
                    var req = ModelConverter.TaskInfoRespConverterToAddTaskReq(paperId, resp1.courseTask);

                    // A null request ends the chain with false and no message box.
                    if (req == null)
                    {
                        callback(false);
                    }
                    else
                    {
                        BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>().GetJsonData(req, (b, resp, ex) =>
                        {
                            if (b)
                            {
                                // Success is reported before any reload, so the caller sees true
                                // even if the teaching-centre service is missing.
                                callback(true);
                                if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                                {
                                    var teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                                    if (teachCenterService == null)
                                    {
                                        // With no teaching-centre service the chain ends here,
                                        // already reported as success, without the notification
                                        // below.
                                        return;
                                    }
                                    // BeginInvoke queues the work on the dispatcher, so the
                                    // notification and reload run after this callback returns.
                                    DispatcherUtils.BeginInvoke(() =>
                                    {
                                        // Other listeners are told a question was added before the
                                        // task is reloaded by the id returned from the save.
                                        CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                                            .NotifyColleagues(ClassTestMsg.MSG_ADDNEWQUESTIONTOPAPER);
                                        teachCenterService.LoadTask(resp.courseTaskId);
                                    });
                                }
                            }
                            else
                            {
                                callback(false);
                                string msg = ex == null ? "" : "\n" + ex.Message;
                                MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_ModifyTaskFailed + msg,
                                    MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                            }
                        }, true);
                    }
                }
                else
                {
                    callback(false);
                    string msg = ex1 == null ? "" : "\n" + ex1.Message;
                    MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_QueryTaskDetailFailed + msg,
                    MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                }
            }, true);
        }

        /// <summary>
        /// Publishes a new task for the current class with one subtask that delivers the paper,
        /// then caches the task id so later questions take the append path.
        /// </summary>
        private void AddNewTask(string paperId, Action<bool> callback)
        {
            var teachTaskPlayerService = CoreFactory.GetInstance().GetServiceFactory<ITeachTaskPlayerServiceFactory>();
            // Class and student data come from the teaching-task player service for
            // VncInfo.classId.
            TeachTaskClassInfo classInfo = teachTaskPlayerService.GetClassStudentService()
                .GetTeachClassInfo(ContextService.AddInDataCtx.VncInfo.classId, true);
            if (classInfo == null)
            {
                MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_GetClassInfoFail, MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                callback.Invoke(false);
                return;
            }
            // StudentInfos must hold at least one student even when the class is grouped and the
            // groups' own student lists are used below.
            if (!classInfo.StudentInfos.Any())
            {
                MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_NoStudentInTheClass, MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                callback.Invoke(false);
                return;
            }
            string title = Language.LanguageFactory.LanguageKeys.ClassTest_ClassTestTask
                                   + "-" + DateTime.Now.ToString("yyyyMMdd")
                                   + "-" + DateTime.Now.ToString("HHmm");
            // Every student is assigned by the group list; isGroup is sent as "1" or "0" to match
            // the class's grouping.
            var taskSaveClass = new TaskSaveClass
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                isGroup = classInfo.IsGroup ? "1" : "0",
                publishType = "0",
                canReSubmit = "0",
                groupList = new List<TaskGroup>()
            };
            // A grouped class gives one TaskGroup per group holding that group's students; an
            // ungrouped class gives a single TaskGroup without a group id holding every student.
            if (classInfo.IsGroup)
            {
                foreach (var group in classInfo.GroupInfos)
                {
                    var thisTaskGroupInfo = new TaskGroup
                    {
                        groupId = group.GroupId,
                        student4GroupList = new List<TaskGroupStudent>()
                    };
                    foreach (var student in group.StudentInfos)
                    {
                        thisTaskGroupInfo.student4GroupList.Add(new TaskGroupStudent
                        {
                            studentId = student.StudentId
                        });
                    }
                    taskSaveClass.groupList.Add(thisTaskGroupInfo);
                }
            }
            else
            {
                var tasktTaskGroupInfo = new TaskGroup { student4GroupList = new List<TaskGroupStudent>() };
                foreach (var student in classInfo.StudentInfos)
                {
                    tasktTaskGroupInfo.student4GroupList.Add(new TaskGroupStudent
                    {
                        studentId = student.StudentId
                    });
                }
                taskSaveClass.groupList.Add(tasktTaskGroupInfo);
            }
            // The task-level class list names only the current class, matching the subtask's class
            // list.
            var teachClassInfo = new TaskSuitClass
            {
                classId = ContextService.AddInDataCtx.VncInfo.classId,
                taskView = "1"
            };
            // contentId ties the subtask to the paper; limitTime is 0, sequenceNo is 1 for the
            // only subtask, and resourceList holds one default TaskResouce.
            var subInfo = new subTask
            {
                subTaskTitle = title,
                contentId = paperId,
                subActivityType = "2",
                secondActivityType = "2",
                limitTime = 0,
                description = string.Empty,
                sequenceNo = 1,
                resourceList = new List<TaskResouce>(new[] { new TaskResouce() }),
                classList = new List<TaskSaveClass>(new[] { taskSaveClass })
            };
            // The task is attached to the current lesson package through courseHourId and carries
            // the same title as its subtask.
            var savetaskReq = new AddOrUpdateTaskReq { courseTask = new CourseTaskInfoSave() };

            savetaskReq.courseTask.subjectId = ContextService.AddInDataCtx.CurrentLessonPackage.subjectId;
            savetaskReq.courseTask.courseHourId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
            savetaskReq.courseTask.sectionType = "4";
            // createTime comes from the system time service, while the title above uses the local
            // clock through DateTime.Now.
            savetaskReq.courseTask.createTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm:ss");
            savetaskReq.courseTask.taskTitle = title;
            savetaskReq.courseTask.taskType = "1";
            savetaskReq.courseTask.activityType = "2";
            savetaskReq.courseTask.timeActivity = "0";
            savetaskReq.courseTask.subTaskList = new List<subTask>(new[] { subInfo });
            savetaskReq.courseTask.classList = new List<TaskSuitClass>(new[] { teachClassInfo });

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddOrUpdateTaskReq, AddOrUpdateTaskResp>().GetJsonData(savetaskReq, (b, resp, ex) =>
            {
                if (b)
                {
                    // Once this is set, both cached ids are present and the next AddNewQuestion
                    // appends to this paper and updates this task.
                    ContextService.AddInDataCtx.CacheTaskId = resp.courseTaskId;
                    callback(true);
                    // Same follow-up as in ModifyTask, but only the task reload is queued here,
                    // without the added-question notification.
                    if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter)
                    {
                        var teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                        if (teachCenterService == null)
                        {
                            return;
                        }
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            teachCenterService.LoadTask(resp.courseTaskId);
                        });
                    }
                }
                else
                {
                    string msg = ex == null ? "" : "\n" + ex.Message;
                    // Failure is logged as a warning with the exception text before the message
                    // box is shown and the callback gets false.
                    Log.Write(Log.LogType.Warn, "发布课堂测试出错", msg);
                    MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.ClassTest_ClassTestPublishFailed + msg,
                        MsgButton.OK, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.ModeOne);
                    callback(false);
                }
            }, true);
        }
    }
}
