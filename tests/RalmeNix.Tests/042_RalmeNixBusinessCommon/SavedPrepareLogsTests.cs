using System.Collections.Generic;
using System.Linq;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.ReferPPTToLessonPackage;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog;
using RalmeNix.JsonModel.PrepareLog.UpdatePreparelogInfo;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.TeachPlan.addTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using Xunit;
using static RalmeNix.Tests.BusinessLaunchCommon.SavedWorkTests;
using Box = RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources.StorageResource;
using SaveAsInfo = RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog.PrepareLogInfo;
using SaveAsResource = RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog.StorageResource;
using SaveAsCatalog = RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog.StorageCatalog;
using SaveAsHot = RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog.BookHot;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// A courseware's new file, its storage box and save-as, its teaching plan and a resource saved
    /// again, each sent as its caller forms it to the stand-in and read back by the call its screen makes.
    /// </summary>
    [Collection("UserDB")]
    public class SavedPrepareLogsTests
    {
        [Fact]
        public void ASlideSavedInItsPackageOpensWithItsNewFile() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var package = NewPackage("Counting");
                var slide = NewCourseware("Counting 1");
                Call<ReferPPTToLessonPackageReq, ReferPPTToLessonPackageResp>(new ReferPPTToLessonPackageReq { lessonPackageId = package, pptList = new List<PPTInfo> { new PPTInfo { pptId = slide } } });

                // 029 PptHelperEx / 051 PptHelper: the slide closed after an edit, its file uploaded
                Call<UpdatePreparelogInfoReq, UpdatePreparelogInfoResp>(new UpdatePreparelogInfoReq
                {
                    operateType = "2", chapterId = "cat0101", catalogId = "cat0101", lessonPackageId = package, isMyLessonPackage = "1", isMyPpt = "1",
                    preparelogId = slide, preparelogName = "Counting 1", pptMD5 = "md5-2", pptUrl = "files/counting-2.pptx"
                });

                var log = Call<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>(new GetPreparelogDetailInfoReq { prepareId = slide }).prepareLogInfo;
                Assert.Equal(new[] { "files/counting-2.pptx", "md5-2" }, new[] { log.pptURL, log.pptMD5 });
                // 029 LessonService reloads the package; PptHelperEx compares the slide's fileMd5 with the local copy's
                var file = Call<GetLessonPackageListReq, GetLessonPackageListResp>(new GetLessonPackageListReq { appointLessonPackageId = package }).lessonPackageList.Single().resourceList.Single().file;
                Assert.Equal(new[] { "files/counting-2.pptx", "md5-2" }, new[] { file.filePath, file.fileMd5 });
            }
        });

        [Fact]
        public void ASavedBoxIsReloadedAndASaveAsOpensWithItsFolders() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var courseware = NewCourseware("Counting book");
                // 060 NullPrepareLogViewModel.SubmitStrageResource: a resource at the root, one in a folder
                Call<BatchAddStorageResourcesReq, BatchAddStorageResourcesResp>(new BatchAddStorageResourcesReq
                {
                    courseHourId = "pk01", coursewareId = courseware, isSyn = "0", resourcesName = "Counting book",
                    catalogList = new List<Catalog> { new Catalog { catalogId = "f1", catalogName = "Songs", sortNo = "1" } },
                    storageResourcesList = new List<Box>
                    {
                        new Box { coursewareId = courseware, storageResourceId = "r1", catalogId = "0", orderNo = "1", storageResourceName = "Count song", format = "mp3" },
                        new Box { coursewareId = courseware, storageResourceId = "r2", catalogId = "f1", orderNo = "1", storageResourceName = "Ten birds", format = "mp4" },
                    }
                });
                // ExecuteInitData: the reload (its reply's folders hold a WPF field)
                var box = Raw(new GetStorageResourcesListReq { courseHourId = "pk01", coursewareId = courseware });
                Assert.Equal("Count song", (string)box["rootStorageResourceList"].Single()["storageResourceName"]);
                Assert.Equal("Ten birds", (string)box["storageCatalogList"].Single()["storageResourceList"].Single()["storageResourceName"]);

                // ExecuteSaveAsCourseWare, then Reload opens the new courseware and its box
                var saved = Call<SaveAsPreparelogReq, SaveAsPreparelogResp>(new SaveAsPreparelogReq
                {
                    lessonPackageId = "pk01",
                    prepareLogInfo = new SaveAsInfo
                    {
                        oldPreparelogId = courseware, preparelogName = "Counting book 2", bookId = "book01", catalogId = "cat0101", preparelogType = "3",
                        storageResourcesList = new List<SaveAsResource> { new SaveAsResource { storageResourceId = "r1", catalogId = "0", orderNo = "1" } },
                        storageCatalogList = new List<SaveAsCatalog> { new SaveAsCatalog { catalogName = "Songs", sortNo = "1", storageResourcesList = new List<SaveAsResource> { new SaveAsResource { storageResourceId = "r2", catalogId = "f1", orderNo = "1" } } } },
                        bookHotList = new List<SaveAsHot> { new SaveAsHot { pageNum = "3", contentId = "r1", type = "5", startWidth = "10", startHeight = "20", endWidth = "60", endHeight = "70" } },
                    }
                });
                var log = Call<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>(new GetPreparelogDetailInfoReq { prepareId = saved.prepareLogId, courseHourId = saved.courseHourId }).prepareLogInfo;
                Assert.Equal(new[] { saved.prepareLogId, "Counting book 2", "pk01" }, new[] { log.preparelogId, log.preparelogName, log.courseHourId });
                var copy = Raw(new GetStorageResourcesListReq { courseHourId = log.courseHourId, coursewareId = log.preparelogId });
                Assert.Equal("Count song", (string)copy["rootStorageResourceList"].Single()["storageResourceName"]);
                Assert.NotEqual("f1", (string)copy["storageCatalogList"].Single()["catalogId"]);
                Assert.Equal("Ten birds", (string)copy["storageCatalogList"].Single()["storageResourceList"].Single()["storageResourceName"]);
                // the epub page's hot spots of the new courseware (EpubPrepareLogViewModelBase.GetSelfHot)
                var hot = Call<GetBookHotListReq, GetBookHotListResp>(new GetBookHotListReq { prepareLogId = log.preparelogId, bookId = "book01" }).bookHotList.Single();
                Assert.Equal(new[] { "r1", "3" }, new[] { hot.courseWareId, "" + hot.pageNum });
            }
        });

        [Fact]
        public void ATeachingPlanSavedTwiceOpensWithItsLastFileForItsTeacherOnly() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var courseware = NewCourseware("Counting");
                // 062 / 029 WordHelper.UploadFile: the plan of the package's courseware, first added, then modified
                var plan = new TeachingPlanInfo { title = "Plan-Counting", fileName = "Plan-Counting", teachingtype = "0", bookId = "book01", catalogId = "cat0101", courseHourId = "pk01", coursewareId = courseware, fileUrl = "files/plan-1.docx" };
                var id = Call<AddTeachingPlanReq, AddTeachingPlanResp>(new AddTeachingPlanReq { teachingPlan = plan }).teachingPlanId;
                plan.teachingPlanId = id;
                plan.fileUrl = "files/plan-2.docx";
                Assert.Equal(id, Call<ModifyTeachingPlanReq, ModifyTeachingPlanResp>(new ModifyTeachingPlanReq { teachingPlan = plan }).teachingPlanId);

                // 062 TeachPlanService.OpenTeachPlan
                var ask = new GetTeachingPlanByPrepareLogIdReq { preparelogId = courseware, teachingPlanSet = "0" };
                var shown = Call<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>(ask).teachingPlan;
                Assert.Equal(new[] { id, "files/plan-2.docx" }, new[] { shown.teachingPlanId, shown.fileUrl });
                Login("teacher02");
                Assert.Null(Call<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>(ask).teachingPlan);
            }
        });

        [Fact]
        public void AResourceSavedAgainOpensWithItsNewFile() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var added = Call<AddAndModifyContentReq, AddAndModifyContentResp>(new AddAndModifyContentReq
                {
                    bookId = "book01", catalogId = "cat0101",
                    content = new Content { name = "notes", format = "docx", fileList = new List<ContentFile> { new ContentFile { fileName = "notes", localPath = "files/notes-1.docx", type = "1", format = "docx" } } }
                });
                var content = Call<GetContentInfoReq, GetContentInfoResp>(new GetContentInfoReq { contentId = added.contentId }).content;

                // 063 PubViewModeBase.GetUpdateMyContentReq: the content as opened, with the new upload
                content.name = "notes v2";
                content.localPath = content.fileList[0].localPath = "files/notes-2.docx";
                content.fileList[0].fileMd5 = "md5-2";
                Assert.Equal(added.contentId, Call<UpdateMyContentReq, UpdateMyContentResp>(new UpdateMyContentReq { content = content }).contentId);

                var shown = Call<GetContentInfoReq, GetContentInfoResp>(new GetContentInfoReq { contentId = added.contentId }).content;
                Assert.Equal(new[] { "notes v2", "files/notes-2.docx", "md5-2" }, new[] { shown.name, shown.fileList.Single().localPath, shown.fileList.Single().fileMd5 });
            }
        });
    }
}
