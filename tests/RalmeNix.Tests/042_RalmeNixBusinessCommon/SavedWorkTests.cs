using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AddinService.Enum;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using Newtonsoft.Json.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.LessonPackage.AddLessonPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.Remote;
using RalmeNix.HttpCommom;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.User.pcTeachingLogin;
using RalmeNix.PrepareCenter.ViewModel.TeachTab;
using Xunit;
using SavedPrepareLog = RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo.PrepareLogInfo;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// A teacher's work saved on the business server and read back: each call formed as its caller
    /// forms it and sent through BusinessLaunchCommonFactory's portal service to the stand-in, after
    /// the login (CCELoginService.PrepareLogin) has signed the teacher in. A test whose calls the client
    /// caches as resources runs in a copy of the folder (022 ResourceCache.ServerToCache names a vote
    /// model with a WPF field, which then breaks listing 050's types).
    /// </summary>
    [Collection("UserDB")]
    public class SavedWorkTests
    {
        internal static void Login(string user)
        {
            using (var done = new ManualResetEventSlim())
            {
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogin(user, "secret", "org01", (resp, ex) => done.Set());
                Assert.True(done.Wait(60000), "no login answer");
            }
        }

        internal static TResp Call<TReq, TResp>(TReq req) where TReq : IReqBase where TResp : class, IRespBase
        {
            Assert.True(BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TReq, TResp>().GetJsonData(req, out TResp resp, out string msg), msg);
            return resp;
        }

        /// <summary>A call whose 050 reply model holds a WPF field (Mono cannot load it): sent as the portal service sends it, its reply read as JSON.</summary>
        internal static JObject Raw(IReqBase req) =>
            JObject.Parse(JsonHttpRequest.SendRequest(JsonConvertUtils.ObjToJson(req), new HttpTransceiverHelper().GetPortalUri(req), out _, new WebHeaderCollection(), null, false));

        /// <summary>051 CreateLessonPackageViewMode: a new package of the current chapter.</summary>
        internal static string NewPackage(string name) => Call<AddLessonPackageReq, AddLessonPackageResp>(new AddLessonPackageReq
        {
            bookId = "book01", catalogId = "cat0101", gradeId = "g01", subjectId = "S0102", termId = "1", schoolSection = "1", shareRange = "500", lessonPackageName = name
        }).lessonPackageId;

        /// <summary>060 BrowseCatalogViewModel / 011 TechBridgeViewModel: a new courseware of the chapter.</summary>
        internal static string NewCourseware(string name) => Call<AddPreparelogInfoReq, AddPreparelogInfoResp>(new AddPreparelogInfoReq
        {
            prepareLogInfo = new SavedPrepareLog { preparelogName = name, bookId = "book01", catalogId = "cat0101", gradeId = "g01", subjectId = "S0102", termId = "1", preparelogType = "3", shareRange = "1" }
        }).prepareId;

        [Fact]
        public void ALessonPackageIsTheTeachersAndOpensWithTheSlidesReferredToIt() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var id = NewPackage("Counting");
                // 029 PreparelogSetViewModel.OnReferPPTFileCommandExecute, once for each courseware added
                foreach (var slide in new[] { NewCourseware("Counting 1"), NewCourseware("Counting 2") })
                    Call<ReferPPTToLessonPackageReq, ReferPPTToLessonPackageResp>(new ReferPPTToLessonPackageReq { lessonPackageId = id, pptList = new List<PPTInfo> { new PPTInfo { pptId = slide, refType = "" } } });

                // 029 LessonService: the package opened by its id
                var package = Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq { bookId = "book01", catalogId = "cat0101", appointLessonPackageId = id }).lessonPackageList.Single();
                Assert.Equal("teacher01", package.createUserId); // 029 LessonDetailViewModel compares it with the login's userAccount
                Assert.Equal(new[] { "Counting 1", "Counting 2" }, package.resourceList.Select(r => r.resourceName));
                Assert.All(package.resourceList, r => Assert.NotNull(r.file));
            }
        });

        [Fact]
        public void TwoUploadedFilesAreListedInMyResources() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Login("teacher01");
                portal.Context.Proxy = new ProxyInfo { Type = ProxyType.None }; // as the login window leaves it
                foreach (var name in new[] { "plan.txt", "notes.txt" })
                {
                    var local = Path.Combine(Path.GetDirectoryName(portal.DataFolder), name);
                    File.WriteAllText(local, name);
                    Assert.True(new UpFileBiz().UpFileSync(ServerUriBiz.HttpUploadPath, local, out FileUpRsp uploaded));
                    var path = uploaded.succFiles[name];
                    // 001 UpLoadTaskModel.AddContent, then its callback reads the content back
                    var added = Call<AddAndModifyContentReq, AddAndModifyContentResp>(new AddAndModifyContentReq
                    {
                        bookId = "book01", catalogId = "cat0101",
                        content = new Content { name = Path.GetFileNameWithoutExtension(name), format = "txt", createUserId = "teacher01", localPath = path, fileList = new List<ContentFile> { new ContentFile { fileName = name, localPath = path, type = "1", format = "txt" } } }
                    });
                    Assert.Equal(path, Call<GetContentInfoReq, GetContentInfoResp>(new GetContentInfoReq { contentId = added.contentId }).content.fileList.Single().localPath);
                }

                // 005 ResourceTypeOrCatalogViewModel.GetResourceList, by chapter
                var mine = Raw(new QueryCloudResourceReq
                {
                    requestType = "1", operationType = "4", resourceType = "all", catalogId = "cat0101", userid = "teacher01", pagination = new Pagination { numPerPage = "10", pageNo = "1" }
                });
                Assert.Equal(2, (int)mine["totalNum"]);
                Assert.Equal(new[] { "notes", "plan" }, mine["resourceList"].Select(r => (string)r["resourceName"]));
            }
        });

        [Fact]
        public void ATaskWithTwoSubTasksForAClassIsListedUnpublishedThenPublished() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Adding");
                // 046 TeachTaskEditViewModel: the classes to assign; TaskModelConverterService: the task saved
                var cls = Raw(new GetTeachClassReq())["classList"].Single();
                Assert.True((int)cls["studentNum"] > 0);
                var classes = new List<TaskSaveClass> { new TaskSaveClass { classId = (string)cls["classId"], className = (string)cls["className"] } };
                var saved = Call<AddOrUpdateTaskReq, AddOrUpdateTaskResp>(new AddOrUpdateTaskReq
                {
                    courseTask = new CourseTaskInfoSave
                    {
                        courseHourId = package, taskTitle = "Adding up", taskType = "2", activityType = "9", sectionType = "2",
                        subTaskList = new List<subTask> { new subTask { subTaskTitle = "Vote", subActivityType = "9", classList = classes }, new subTask { subTaskTitle = "Quiz", subActivityType = "24", classList = classes } }
                    }
                });
                Func<string, QueryTaskListResp> list = status => Call<QueryTaskListReq, QueryTaskListResp>(new QueryTaskListReq { status = status, orderType = "0", catalogId = "cat0101", courseHourId = package });

                var task = list("1,2,3,4").taskList.Single(); // 029 TaskListViewModel
                Assert.Equal(new[] { saved.courseTaskId, "1" }, new[] { task.courseTaskId, task.status });
                Assert.Equal(new[] { "Vote", "Quiz" }, task.subTaskList.Select(s => s.subtaskTitle));
                Assert.Empty(list("2,3,4").taskList);
                Call<PublishTaskReq, PublishTaskResp>(new PublishTaskReq { courseHourId = package }); // 029 LessonDetailViewModel's one-key publish
                Assert.Equal(saved.courseTaskId, list("2,3,4").taskList.Single().courseTaskId); // 051's course records
                // A result screen opens a sub-task's class by its publishId.
                Assert.All(Call<GetTaskInfoReq, GetTaskInfoResp>(new GetTaskInfoReq { courseTaskId = saved.courseTaskId }).courseTask.subTaskList,
                    s => Assert.NotEmpty(s.classList.Single().publishId));
            }
        });

        [Fact]
        public void EachPhaseTabAndEachClassListsOnlyItsOwnTasks() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Adding");
                // 046 TaskModelConverterService: the task's part as its code, its sub-task's class
                Func<TeachTaskPart, string, string> save = (part, classId) => Call<AddOrUpdateTaskReq, AddOrUpdateTaskResp>(new AddOrUpdateTaskReq
                {
                    courseTask = new CourseTaskInfoSave
                    {
                        courseHourId = package, taskTitle = "Adding up", taskType = "2", activityType = "9", sectionType = part.EnumToString(),
                        subTaskList = new List<subTask> { new subTask { subTaskTitle = "Vote", subActivityType = "9", classList = new List<TaskSaveClass> { new TaskSaveClass { classId = classId } } } }
                    }
                }).courseTaskId;
                var before = save(TeachTaskPart.BeforeClass, "class01");
                var inClass = save(TeachTaskPart.Class, "class09");

                // 029 TaskListViewModel: a phase tab asks its TaskNavigationEnum number
                Func<TaskNavigationEnum, string> tab = key => Call<QueryTaskListReq, QueryTaskListResp>(new QueryTaskListReq
                {
                    catalogId = "cat0101", courseHourId = package, status = "1,2,3,4", orderType = "0", sectionType = ((int)key).ToString()
                }).taskList.Single().courseTaskId;
                Assert.Equal(new[] { before, inClass }, new[] { tab(TaskNavigationEnum.BeforeClass), tab(TaskNavigationEnum.InClass) });
                // 051 TeachHistoryDetailViewModel: the tasks of the class taught
                Assert.Equal(before, Call<QueryTaskListReq, QueryTaskListResp>(new QueryTaskListReq
                {
                    catalogId = "cat0101", courseHourId = package, status = "1,2,3,4", orderType = "0", classId = "class01"
                }).taskList.Single().courseTaskId);
            }
        });

        [Fact]
        public void TheDictionaryReplyHoldsTheTypesAskedOnly() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                // 022 DictItemListBiz: the types asked in one call; the stand-in holds no SUBJECT dictionary
                var asked = new[] { "TERM", "SUBJECT" }.Select(t => new DictTypeReqInfo { dictTypeId = t }).ToList();
                var dicts = Call<GetDictItemListReq, GetDictItemListResp>(new GetDictItemListReq { dictTypeList = asked }).dictList;
                Assert.Equal(new[] { "First term", "Second term" }, dicts.Select(d => d.dictName));
            }
        });

        [Fact]
        public void ASavedPaperIsListedInTheHomeworkOfItsChapter() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Login("teacher01");
                // 058 PaperConvert.GetSavePaper's request, sent as its JSON (its PaperModel holds a WPF field, which Mono cannot load)
                var client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                var saved = JObject.Parse(client.UploadString(portal.Host.BaseUrl + "portal/ClientApi/addMyPaper",
                    "{\"bookId\":\"book01\",\"catalogId\":\"cat0101\",\"paper\":{\"paperId\":null,\"title\":\"Counting drill\",\"type\":\"2\",\"share\":\"1\"}}"));

                // 058 HomeWorkMainViewModel.GetHomeWorkList
                var req = new GetActivitieResourceListReq
                {
                    chapterId = "cat0101", bookId = "book01", shareRange = "1", visitFlag = "0", pagination = new Pagination { numPerPage = "5", pageNo = "1" },
                    searchConditionList = new List<SearchCondition> { new SearchCondition { key = "resourcesType", value = "2,19", @operator = "IN" } }
                };
                var paper = Call<GetActivitieResourceListReq, GetActivitieResourceListResp>(req).resourceList.Single();
                Assert.Equal(new[] { (string)saved["paperId"], "Counting drill", "2" }, new[] { paper.resourcesId, paper.resourcesName, paper.resourcesType });
                req.chapterId = "cat0102";
                Assert.Empty(Call<GetActivitieResourceListReq, GetActivitieResourceListResp>(req).resourceList);
            }
        });

        [Fact]
        public void ACoursewareIsFoundByAWordOfItsNameAndOpens() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var id = NewCourseware("Counting to ten");
                NewCourseware("Adding");

                // 051 CreateLessonPackageViewMode.LoadPrepareLogCommandExecute
                var found = Call<QueryPrepareLogListReq, QueryPrepareLogListResp>(new QueryPrepareLogListReq
                {
                    searchType = "5", keyword = "counting", pagination = new Pagination { pageNo = "1", numPerPage = "12" },
                    searchConditionList = new List<SearchCondition> { new SearchCondition { key = "gradeId", @operator = "EQUAL", value = "g01" }, new SearchCondition { key = "subjectId", @operator = "EQUAL", value = "S0102" } }
                });
                Assert.Equal(id, found.prepareLogList.Single().preparelogId);
                // 060 CourseOpenViewModel.GetSearchCondition: the title typed
                Assert.Equal(id, Call<QueryPrepareLogListReq, QueryPrepareLogListResp>(new QueryPrepareLogListReq
                {
                    searchType = "5", searchConditionList = new List<SearchCondition> { new SearchCondition { key = "title", @operator = "FUZZY_MATCH", value = "ten" } }
                }).prepareLogList.Single().preparelogId);
                // 060 CourcewareService.ShowCourseWare
                Assert.Equal("Counting to ten", Call<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>(new GetPreparelogDetailInfoReq { prepareId = id }).prepareLogInfo.preparelogName);
            }
        });

        [Fact]
        public void AClassTaughtAnswersItsClassAndTeacherAndIsInTheClassHistory() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher02");
                var package = NewPackage("Counting");
                // 019 TeachLoginService.TeachLogin; UserPart writes the reply's classId and userId into the context
                var login = Call<PcTeachingLoginReq, PcTeachingLoginResp>(new PcTeachingLoginReq { userId = "teacher02", classId = "class02", lessonPackageId = package, loginFlag = "0", isAnsweringMachine = "0" });
                Assert.Equal(new[] { "teacher02", "class02" }, new[] { login.userId, login.classId });

                // 051's class card: the class's last lesson
                var card = new TeachClassViewModel { ClassInfo = new RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo { classId = "class02" } };
                card.SearchForTeachRecord();
                for (var i = 0; i < 100 && card.TeachRecord == null; i++)
                    Thread.Sleep(50);
                Assert.Equal(new[] { "Counting", login.scheduleId }, new[] { card.TeachRecord.lessonPackageName, card.TeachRecord.scheduleId });
            }
        });

        [Fact]
        public void ATeacherSeesOnlyTheirOwnPackagesAndClasses() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                NewPackage("Teacher one's");
                Login("teacher02");
                var own = NewPackage("Teacher two's");

                // 051 PrepareHomePageViewModel: the teacher's package of the chapter, and the class list
                var packages = Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq { catalogId = "cat0101", bookId = "book01", shareing = "1", title = "" }).lessonPackageList;
                Assert.Equal(own, packages.Single().lessonPackageId);
                Assert.Equal("class02", Call<GetAllClassListReq, GetAllClassListResp>(new GetAllClassListReq()).teachingClassList.Single().classId);
            }
        });
    }
}
