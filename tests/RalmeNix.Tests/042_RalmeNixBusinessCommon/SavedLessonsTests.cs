using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using AddinService.Enum.TeachTask;
using AddinService.Interface.BusinessFramework;
using MelroRex.LaunchUtils;
using Newtonsoft.Json.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Book.AddUserDefinedBook;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetLastTeachmaterial;
using RalmeNix.JsonModel.Book.ModifyLastTeachmaterial;
using RalmeNix.JsonModel.ExamCenter.addSmartThemeInfo;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.ExamCenter.modifySmartThemeInfo;
using RalmeNix.JsonModel.IntelligenceLearnTest;
using RalmeNix.JsonModel.IntelligenceLearnTest.AddKnowledgeBindingChapter;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource;
using RalmeNix.JsonModel.LessonPackage.EditPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage;
using RalmeNix.JsonModel.MyCloudDisk.AddCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.AddFolder;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.UpdateFolder;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.JsonModel.Task.SaveAsTask;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.getPicAndCatalog;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using Xunit;
using ChangeThemeInfoReq = RalmeNix.JsonModel.System.ChangeThemeInfoReq;
using ChangeThemeInfoResp = RalmeNix.JsonModel.System.ChangeThemeInfoResp;
using static RalmeNix.Tests.BusinessLaunchCommon.SavedWorkTests;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// What a teacher saves of lessons, tasks, the cloud disk, books, themes, works and knowledge points,
    /// formed as its caller forms it and read back by the call its screen makes, against the stand-in
    /// (as <see cref="SavedWorkTests"/>). A reply model holding a WPF type is read as JSON (Raw).
    /// </summary>
    [Collection("UserDB")]
    public class SavedLessonsTests
    {
        [Fact]
        public void APackageEditedAndMadeTheDefaultIsTheHomePagesOwnPackage() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var first = NewPackage("Counting");
                var second = NewPackage("Adding");
                // 029 LessonViewModel.OnEditLessonPackageCommandExecute, LessonListViewModel.OnChooseLessonCommandExecute
                Call<GetEditLessonPackageReq, GetEditLessonPackageResp>(new GetEditLessonPackageReq { lessonPackageId = second, lessonPackageName = "Adding up", shareRange = "1" });
                Call<SetDefaultLessonPackageReq, SetDefaultLessonPackageResp>(new SetDefaultLessonPackageReq { catalogId = "cat0101", lessonPackageId = second });

                // 051 PrepareHomePageViewModel.LoadMyLessonPackages: one, the default
                var own = Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq
                {
                    catalogId = "cat0101", bookId = "book01", shareing = "1", isQueryDefault = "1", title = "", pagination = new Pagination { pageNo = "1", numPerPage = "1" }
                }).lessonPackageList.Single();
                Assert.Equal(new[] { second, "Adding up", "1", "1" }, new[] { own.lessonPackageId, own.lessonPackageName, own.shareRange, own.isDefault });
                // 029 LessonReferVisibleConverter offers "Choose" for the other
                Assert.Equal("0", Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq { appointLessonPackageId = first }).lessonPackageList.Single().isDefault);
            }
        });

        [Fact]
        public void MorePackagesListsTheChaptersPackagesTheCurrentOneFirst() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var counting = NewPackage("Counting");
                var adding = NewPackage("Adding");
                var addingUp = NewPackage("Adding up");
                // 029 LessonListViewModel.GetLessonPackageData under Personal; 051 TeachClassViewModel.RefreshCurrentLessonPackage reads the first
                Func<string, string, IEnumerable<string>> more = (current, keyword) => Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq
                {
                    lessonPackageId = current, shareing = "1", title = keyword, bookId = "book01", catalogId = "cat0101", pagination = new Pagination { pageNo = "1", numPerPage = "6" }
                }).lessonPackageList.Select(p => p.lessonPackageId);
                Assert.Equal(new[] { adding, addingUp, counting }, more(adding, ""));
                Assert.Equal(new[] { addingUp, adding }, more(addingUp, "Adding"));
            }
        });

        [Fact]
        public void ATaskSavedForAClassKeepsItOncePublished() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Adding");
                // 046 TaskModelConverterService.TeachTaskConverterToAddTaskReq: the classes the task suits go on the task itself, with no sub-task
                var id = Call<AddOrUpdateTaskReq, AddOrUpdateTaskResp>(new AddOrUpdateTaskReq
                {
                    courseTask = new CourseTaskInfoSave
                    {
                        courseHourId = package, taskTitle = "Adding up", taskType = "2", sectionType = TeachTaskPart.Class.EnumToString(),
                        classList = new List<TaskSuitClass> { new TaskSuitClass { classId = "class01", className = "Class 1", taskView = "1" } }
                    }
                }).courseTaskId;
                Call<PublishTaskReq, PublishTaskResp>(new PublishTaskReq { courseTaskId = id });

                // 011 TeachTaskToolBar.RefreshTaskList: the class's published tasks, which 029 TaskListViewModel copies only with their classes
                var published = Call<QueryTaskListReq, QueryTaskListResp>(new QueryTaskListReq { status = "2,3,4", classId = "class01", orderType = "0", courseHourId = package }).taskList.Single();
                Assert.Equal(new[] { id, "class01" }, new[] { published.courseTaskId, published.classList.Single().classId });
            }
        });

        [Fact]
        public void MoreTasksListsEveryPhaseAndACopyOfAPublishedTask() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Adding");
                Func<TeachTaskPart, string> save = part => Call<AddOrUpdateTaskReq, AddOrUpdateTaskResp>(new AddOrUpdateTaskReq
                {
                    courseTask = new CourseTaskInfoSave
                    {
                        courseHourId = package, taskTitle = "Adding up", taskType = "2", activityType = "9", sectionType = part.EnumToString(),
                        subTaskList = new List<subTask> { new subTask { subTaskTitle = "Vote", subActivityType = "9", classList = new List<TaskSaveClass> { new TaskSaveClass { classId = "class01", className = "Class 1" } } } }
                    }
                }).courseTaskId;
                var before = save(TeachTaskPart.BeforeClass);
                var inClass = save(TeachTaskPart.Class);
                Call<PublishTaskReq, PublishTaskResp>(new PublishTaskReq { courseTaskId = before });

                // 029 MoreTaskControl: TaskListViewModel asks TaskNavigationEnum.MoreTask's number
                Func<QueryTaskListResp> more = () => Call<QueryTaskListReq, QueryTaskListResp>(new QueryTaskListReq
                {
                    catalogId = "cat0101", courseHourId = package, status = "1,2,3,4", orderType = "0", sectionType = ((int)TaskNavigationEnum.MoreTask).ToString()
                });
                var published = more().taskList.Single(t => t.courseTaskId == before);
                Assert.Equal("class01", published.classList.Single().classId); // OnCopyTaskCommandExecute copies only such a task
                Assert.Contains(more().taskList, t => t.courseTaskId == inClass);

                // TaskListViewModel.OnCopyTaskCommandExecute
                var copy = Call<SaveAsTaskReq, SaveAsTaskResp>(new SaveAsTaskReq { courseTaskId = before, taskTitle = published.taskTitle + "-副本" }).courseTaskId;
                var copied = more().taskList.Single(t => t.courseTaskId == copy);
                Assert.Equal(new[] { "Adding up-副本", "1", "2" }, new[] { copied.taskTitle, copied.status, copied.sectionType });
                Assert.Equal("3", more().taskNum);
            }
        });

        [Fact]
        public void AFolderMadeAndRenamedHoldsTheResourceReferredIntoIt() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Counting");
                var user = "teacher01";
                // 029 LessonDetailViewModel.GetResourceList, or a folder's own list (005 cbCatalogName_Checked)
                Func<string, JObject> disk = folderId => Raw(new QueryCloudResourceReq
                {
                    isQueryFolder = "1", folderId = folderId, lessonId = package, catalogId = "cat0101", requestType = "1", operationType = "4", resourceType = "all",
                    userid = user, pagination = new Pagination { numPerPage = "50", pageNo = "1" }
                });
                // 005 PublicCloudDiskResourceListView.AiPlainTextBox_OnEditSubmitEvent: added, then renamed
                Call<AddFolderReq, AddFolderResp>(new AddFolderReq { folderName = "Pictures", chapterId = "cat0101" });
                var folderId = (string)disk(null)["FolderList"][0]["folderId"];
                Call<UpdateFolderReq, UpdateFolderResp>(new UpdateFolderReq { folderId = folderId, folderName = "Photos" });
                Assert.Equal(new[] { "Photos", "My resources" }, disk(null)["FolderList"].Select(f => (string)f["folderName"])); // the default last

                // 029 LessoningViewModel.CloudDiskOnResourceRef: a courseware dropped on the folder
                var refer = new AddMyCloudResourceReq { folderId = folderId, operationType = "3", resourceId = NewCourseware("Counting 1"), lessonId = package };
                Call<AddMyCloudResourceReq, AddMyCloudResourceRsp>(refer);
                Assert.Equal("Counting 1", (string)disk(folderId)["resourceList"].Single()["resourceName"]);
                Assert.Empty(disk(null)["resourceList"]);
                Assert.Equal(102305, (int)Raw(refer)["serverResult"]["resultCode"]); // "already referenced"

                Login(user = "teacher02");
                Assert.Equal("My resources", (string)disk(null)["FolderList"].Single()["folderName"]);
            }
        });

        [Fact]
        public void AUserDefinedBookAndTheLastBookAndSkinChosenAreTheTeachersNextTime() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Login("teacher01");
                // 060 AddUserBookView.btnSave_Click, then AddCustomizeBookViewModel.UpdateBookData lists "mine"
                Call<AddUserDefinedBookReq, AddUserDefinedBookRsp>(new AddUserDefinedBookReq { gradeId = "g01", schoolsection = "1", sharerange = "1", subjectId = "S0102", termId = "1", userId = "teacher01" });
                Func<JArray> mine = () => (JArray)Raw(new GetAllBookListReq
                {
                    searchType = "1", IsUserDefined = "1", sectionIds = "1", myUserId = "teacher01", pagination = new Pagination { numPerPage = "10", pageNo = "1" },
                    searchConditionList = new List<SearchCondition> { new SearchCondition { key = "status", value = "1", @operator = "EQUAL" }, new SearchCondition { key = "subjectId", value = "S0102", @operator = "FUZZY_MATCH" } }
                })["bookList"];
                var book = (JObject)mine().Single();
                // AddCustomizeBookView.EditComplete and ExecuteAddCatalog: the whole book sent, a new chapter without an id
                book["bookName"] = "My maths";
                book["teachMaterialCatalogList"][0]["catalogName"] = "Shapes";
                ((JArray)book["teachMaterialCatalogList"]).Add(new JObject { ["catalogName"] = "Lines", ["parentCatalogId"] = book["bookId"] });
                var client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                var edited = JObject.Parse(client.UploadString(portal.Host.BaseUrl + "portal/ClientApi/editUserDefinedBook", new JObject { ["book"] = book }.ToString()));
                Assert.NotEqual((string)book["contentId"], (string)edited["newContentId"]);
                var chapters = mine().Single()["teachMaterialCatalogList"];
                Assert.Equal(new[] { "Shapes", "Lines" }, chapters.Select(c => (string)c["catalogName"]));

                // 005 BookCatalogViewModel.ModifyCatalog, then GetCatalogList opens the first book on its chapter
                var lines = (string)chapters[1]["catalogId"];
                Call<ModifyLastTeachmaterialReq, ModifyLastTeachmaterialRsp>(new ModifyLastTeachmaterialReq { teachmaterialId = (string)book["bookId"], catalogId = lines, teacherId = "teacher01" });
                Func<JToken> last = () => Raw(new GetLastTeachmaterialReq())["bookList"];
                Assert.Equal(new[] { (string)book["bookId"], lines, "1", "book01" }, new[] { (string)last()[0]["bookId"], (string)last()[0]["catalogId"], (string)last()[0]["isUserDefinedBook"], (string)last()[1]["bookId"] });
                Assert.Equal(2, last()[0]["catalogList"].Count());

                // 051 SkinSettings.Save; the next login carries it (061 UserAccess keeps it)
                Call<ChangeThemeInfoReq, ChangeThemeInfoResp>(new ChangeThemeInfoReq { userId = "teacher01", themeId = "blue" });
                Assert.Equal("blue", SignIn("teacher01").UserInfo.themeId);

                Assert.Null(SignIn("teacher02").UserInfo.themeId);
                Assert.Equal("book01", (string)last().Single()["bookId"]);
                Assert.Empty(mine());
            }
        });

        [Fact]
        public void AThemesChapterIsListedUnderItsThemeRenamed() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                // 002 BookCatalogView.NewBookBtnCatalog_OnClick, then the rename
                var added = Call<AddSmartThemeInfoReq, AddSmartThemeInfoResp>(new AddSmartThemeInfoReq
                {
                    themeName = "Fractions", parentThemeId = "theme01", gradeId = "g01", schoolSection = "1", termId = "1", subjectId = "S0102"
                });
                Assert.Equal("teacher01", added.addThemeReq.creator); // the view takes its creator from there
                Call<ModifySmartThemeInfoReq, ModifySmartThemeInfoResp>(new ModifySmartThemeInfoReq
                {
                    themeId = added.themeId, themeName = "Halves", parentThemeId = "theme01", gradeId = "g01", schoolSection = "1", termId = "1", subjectId = "S0102", creator = "teacher01"
                });

                // 002 BookCatalogViewModel.GetSomeOneLevelNode: the theme's chapters, then its papers
                Func<bool, JToken> level = papers => Raw(new GetThemePaperHierarchyReq
                {
                    scene = "1", isQueryPaper = papers, themeId = "theme01", pagination = new Pagination { numPerPage = "1000" }
                })["ThemePaperHierarchyList"];
                var chapter = level(false).Single();
                Assert.Equal(new[] { added.themeId, "Halves", "g01", "1" }, new[] { (string)chapter["themeId"], (string)chapter["themeName"], (string)chapter["grade"], (string)chapter["isLeaf"] });
                Assert.Empty(level(true));
            }
        });

        [Fact]
        public void AnUploadedWorkIsInItsFolderAndAKnowledgePointShowsItsResources() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                // 018 UploadWorksViewModel.SavePictureReq (001 UpLoadTaskModel the same)
                var saved = Call<SavePictureReq, SavePictureResp>(new SavePictureReq
                {
                    pictureInfo = new PictureInfo
                    {
                        pictureCatalogList = new List<PicCatalog> { new PicCatalog { catalogId = "0", picName = "Drawing" } },
                        resourceType = "2", creatorId = "teacher01", picUrl = "md5/drawing.png", snapshotUrl = "md5/drawing.png"
                    }
                });
                // 018 MyWorksLibraryViewModel.WorkerOnDoWork
                var works = Call<GetPicAndCatalogReq, GetPicAndCatalogResp>(new GetPicAndCatalogReq { catalogId = "0", catalogType = "2", name = "", dateRange = "0", pageNum = "1", numPerPage = "20" });
                var work = works.pictureInfoList.Single();
                Assert.Equal(new[] { saved.pictureId, "Drawing", "md5/drawing.png", "1" }, new[] { work.picId, work.picName, work.picUrl, works.totalPicNum });

                // 031 KnowledgeEditViewModel.Save, then InitRessourecs when the point is opened again
                var resource = NewCourseware("Halves");
                Call<AddKnowledgeBindingChapterReq, AddKnowledgeBindingChapterResp>(new AddKnowledgeBindingChapterReq
                {
                    catalogInfo = new IntelligenceLearnTestCatalog
                    {
                        bookId = "book01", catalogId = "cat0101",
                        knowledgeList = new List<IntelligenceLearnTestKnowledge> { new IntelligenceLearnTestKnowledge { knowledgeId = "k01", resourceList = new List<string> { resource } } }
                    }
                });
                var bound = Call<GetIntelligenceLearnTestResourceReq, GetIntelligenceLearnTestResourceResp>(new GetIntelligenceLearnTestResourceReq { catalogId = "cat0101", knowledgeId = "k01" }).resourceList.Single();
                Assert.Equal(new[] { resource, "Halves" }, new[] { bound.resourceId, bound.resourceName });
            }
        });

        /// <summary>042 CCELoginService.PrepareLogin, its reply kept.</summary>
        private static LoginResp SignIn(string user)
        {
            LoginResp login = null;
            using (var done = new ManualResetEventSlim())
            {
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogin(user, "secret", "org01", (resp, ex) => { login = resp; done.Set(); });
                Assert.True(done.Wait(60000), "no login answer");
            }
            return login;
        }
    }
}
