using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using RalmeNix.JsonModel.MindMap.addMindMap;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.MindMap.modifyMindMap;
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.Vote.GetVoteInfo;
using RalmeNix.MindMap.Service;
using Xunit;
using static RalmeNix.Tests.BusinessLaunchCommon.SavedWorkTests;
using SavedHot = RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot.BookHot;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// A teacher's votes, mind maps and courseware hot spots saved on the business server and read back
    /// as the screens do, each kept for its account (see <see cref="SavedWorkTests"/>).
    /// </summary>
    [Collection("UserDB")]
    public class SavedVotesAndMapsTests
    {
        [Fact]
        public void APublishedVoteOpensByItsIdForItsTeacherOnly() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Login("teacher01");
                // 039 VoteTopicSelectView.btnPublish_Click's AddVoteReq, sent as its JSON (its VoteModel holds a WPF field, which Mono cannot load)
                var client = new WebClient();
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                var saved = JObject.Parse(client.UploadString(portal.Host.BaseUrl + "portal/ClientApi/addVote",
                    "{\"vote\":{\"voteId\":null,\"title\":\"Which is larger?\",\"sourcetype\":\"1\",\"voteType\":\"1\",\"multiplechoice\":\"0\",\"itemList\":[{\"sequenceNo\":1,\"content\":\"A\"},{\"sequenceNo\":2,\"content\":\"B\"}]},"
                    + "\"bookId\":\"book01\",\"catalogId\":\"cat0101\",\"coursewareId\":\"p1\",\"courseHourId\":null}"));
                var voteId = (string)saved["voteId"];
                Assert.False(string.IsNullOrEmpty(voteId));

                // 039 VoteDetials.GetResourceInfo
                var ask = new GetVoteInfoReq { voteId = voteId, subContentType = "40014" };
                var vote = Raw(ask)["vote"];
                Assert.Equal(new[] { voteId, "Which is larger?" }, new[] { (string)vote["voteId"], (string)vote["title"] });
                Assert.Equal(new[] { "A", "B" }, vote["itemList"].Select(i => (string)i["content"]));
                Login("teacher02");
                Assert.Null(Raw(ask)["vote"]);
            }
        });

        [Fact]
        public void AMindMapSavedThenSavedAgainKeepsItsIdAndShowsItsNewFile() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                // 024 MindMapLocalService.AddNewMindMap, then ModifyMindMapRequest with the detail's code and version
                var id = Call<AddMindMapReq, AddMindMapResp>(new AddMindMapReq
                {
                    filePath = "m1/plants.zip_mm", name = "Plants", mindMapMD5 = "m1", scheduleId = "", schoolSection = "1", gradeId = "g01", subjectId = "S0102", termId = "1", shareRange = "1", bookId = "book01", catalogId = "cat0101"
                }).mindMapId;
                var service = new MindMapLocalService();
                Assert.True(service.GetMindMapDetail(id, out GetMindMapDetailResp first, false));
                Assert.Equal(id, Call<ModifyMindMapReq, ModifyMindMapResp>(new ModifyMindMapReq
                {
                    mindMapId = id, mindMapCode = first.mindMapCode, versionNum = first.versionNum, name = "Plants and seeds", mindMapMD5 = "m2", sourceFilePath = "m2/plants.zip_mm",
                    schoolSection = "1", gradeId = "g01", subjectId = "S0102", termId = "1", shareRange = "1"
                }).mindMapId);

                // 024 MindMapDetials / MindMapEditorViewModel.SaveComplete: the saved map's detail
                Assert.True(service.GetMindMapDetail(id, out GetMindMapDetailResp detail, false));
                Assert.Equal(new[] { "Plants and seeds", "m2/plants.zip_mm", "m2", "teacher01", first.mindMapCode },
                    new[] { detail.mindMapName, detail.sourceFilePath, detail.mindMapMD5, detail.creatorId, detail.mindMapCode });
                Assert.NotEqual(first.versionNum, detail.versionNum);
                Login("teacher02");
                service.GetMindMapDetail(id, out GetMindMapDetailResp other, false);
                Assert.Null(other.sourceFilePath); // (022 ResourceCache fills an empty reply's id from the request)
            }
        });

        [Fact]
        public void ACoursewaresSavedHotSpotsAreItsListAfterTheSave() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                var log = NewCourseware("Counting");
                var content = Call<AddAndModifyContentReq, AddAndModifyContentResp>(new AddAndModifyContentReq
                {
                    bookId = "book01", catalogId = "cat0101",
                    content = new Content { name = "Beads", format = "mp4", fileList = new List<ContentFile> { new ContentFile { fileName = "beads.mp4", localPath = "b1/beads.mp4", format = "mp4" } } }
                });
                // 060 EpubPrepareLogViewModelBase.ExecuteSaveCourseWare: the whole list, each as BookHotToModifyHot gives it
                Func<SavedHot[], BatchInsertBookHotResp> save = hots => Call<BatchInsertBookHotReq, BatchInsertBookHotResp>(new BatchInsertBookHotReq
                {
                    bookId = "book01", prepareLogId = log, isSyn = "0", resourcesName = "Counting", bookHotList = hots.ToList()
                });
                Func<string, string, SavedHot> hot = (hotId, page) => new SavedHot
                {
                    hotId = hotId, title = "Beads", contentId = content.contentId, type = "1", startWidth = "40", startHeight = "60", endWidth = "78", endHeight = "98", pageNum = page, lessonNum = "cat0101", subContentType = "20001"
                };
                save(new[] { hot(null, "3"), hot(null, "4") });
                // GetSelfHot(true): the hot spots of the courseware
                Func<GetBookHotListResp> list = () => Call<GetBookHotListReq, GetBookHotListResp>(new GetBookHotListReq { prepareLogId = log, bookId = "book01" });
                var kept = list().bookHotList;
                Assert.Equal(new[] { 3, 4 }, kept.Select(h => h.pageNum));
                Assert.All(kept, h => Assert.Equal(new object[] { 1, 40, 60, content.contentId, content.contentNo, "b1/beads.mp4" },
                    new object[] { h.status, h.left, h.top, h.courseWareId, h.resourceCode, h.courseWareFileList.Single().fileUrl }));

                // The page 4 spot deleted, the page 3 one saved again with its hotId: it stays alone
                save(new[] { hot(kept[0].hotId, "3") });
                Assert.Equal(kept[0].hotId, list().bookHotList.Single().hotId);
                Login("teacher02");
                Assert.Empty(list().bookHotList);
            }
        });
    }
}
