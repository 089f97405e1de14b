using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using Xunit;
using static RalmeNix.Tests.BusinessLaunchCommon.SavedWorkTests;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// A teacher's questions and papers saved on the business server and read back, each call formed as
    /// its caller forms it (a paper's save, whose PaperModel holds a WPF field, as its JSON) against the
    /// stand-in after the login. The question calls are cached as resources, so each test runs in a copy
    /// of the folder.
    /// </summary>
    [Collection("UserDB")]
    public class SavedQuestionsTests
    {
        /// <summary>A single-choice question of chapter cat0101, as 026's question editor fills it.</summary>
        private static GetQuestionAddReq.Questionlist NewQuestion(string title, string score) => new GetQuestionAddReq.Questionlist
        {
            typelevel = "1", typelevellabelid = "LB1", title = title, defaultscore = score, sharerange = "1", subjectid = "S0102", grade = "g01", paragraphid = "1", source = "2",
            itemlist = new ObservableCollection<GetQuestionAddReq.Itemlist> { new GetQuestionAddReq.Itemlist { sequenceno = "0", content = "4" }, new GetQuestionAddReq.Itemlist { sequenceno = "1", content = "5" } },
            teachingmateriallist = Chapter(),
        };

        private static List<GetQuestionAddReq.TeachingMaterialInfo> Chapter() => new List<GetQuestionAddReq.TeachingMaterialInfo>
        {
            new GetQuestionAddReq.TeachingMaterialInfo { teachingmaterialid = "book01", chapterlist = new List<GetQuestionAddReq.ChapterInfo> { new GetQuestionAddReq.ChapterInfo { chapterid = "cat0101" } } }
        };

        /// <summary>058 QueryQuestionViewModel.GetQuestionList: the chapter's own questions of the types ticked.</summary>
        private static GetQuestionResourceListResp Bank() => Call<GetQuestionResourceListReq, GetQuestionResourceListResp>(new GetQuestionResourceListReq
        {
            chapterId = "cat0101", recommend = "0", errorQuestion = "", paperId = "", themeId = "", pagination = new Pagination { numPerPage = "10", pageNo = "1" },
            searchConditionList = new List<SearchCondition>
            {
                new SearchCondition { key = "shareRange", value = "1", @operator = "EQUAL" }, new SearchCondition { key = "questionType", value = "1,3", @operator = "IN" }
            }
        });

        /// <summary>058 PaperConvert.GetSavePaper / GetSaveModifyPaper: one level, its default chapter holding the questions with their scores.</summary>
        private static JObject SavePaper(LaunchPortal portal, string portalName, string paperId, string title, IList<string> questionIds)
        {
            var questions = questionIds.Select((id, i) => new JObject
            {
                ["questionId"] = id, ["questionScore"] = (i + 2).ToString(), ["questionSequence"] = (i + 1).ToString(), ["typeLevel"] = "1", ["isEssential"] = "0", ["analysisType"] = "0", ["childQuestList"] = new JArray()
            });
            var paper = new JObject
            {
                ["bookId"] = "book01", ["catalogId"] = "cat0101",
                ["paper"] = new JObject
                {
                    ["paperId"] = paperId, ["title"] = title, ["type"] = paperId == null ? "2" : "1", ["share"] = "1", ["paragraphId"] = "1", ["subjectId"] = "S0102", ["grade"] = "g01", ["term"] = "1",
                    ["status"] = "1", ["useTime"] = "-1", ["version"] = "", ["pmodel"] = "1", ["totalScore"] = "5", ["passScore"] = "3", ["excellentScore"] = "4",
                    ["paperLevelList"] = new JArray(new JObject
                    {
                        ["levelName"] = "Layer 1", ["levelOrder"] = "1", ["responseRate"] = "100",
                        ["paperChapterList"] = new JArray(new JObject { ["partNo"] = "1", ["partName"] = "Default", ["partScore"] = "5", ["paperQuestionList"] = new JArray(questions) }),
                    }),
                },
            };
            var client = new WebClient();
            client.Headers[HttpRequestHeader.ContentType] = "application/json";
            return JObject.Parse(client.UploadString(portal.Host.BaseUrl + "portal/ClientApi/" + portalName, paper.ToString()));
        }

        [Fact]
        public void AQuestionSavedThenEditedIsInItsChaptersBankAndOpensForItsTeacherOnly() => LaunchDomain.RunInCopy(() =>
        {
            using (new LaunchPortal())
            {
                Login("teacher01");
                // 026 PublishQuestionViewModel.AddQuestionSave, then ModifyQuestionSave with the id it answered
                var id = Call<GetQuestionAddReq, GetQuestionAddResp>(new GetQuestionAddReq
                {
                    modifyType = "2", questionlist = new List<GetQuestionAddReq.Questionlist> { NewQuestion("Two and two make?", "2") }
                }).questionList.Single().questionid;
                var edited = Call<ModifyQuestionReq, ModifyQuestionResp>(new ModifyQuestionReq
                {
                    modifyType = "2",
                    questionList = new List<ModifyQuestionReq.Question>
                    {
                        new ModifyQuestionReq.Question { questionid = id, typelevel = "1", title = "Two and three make?", defaultscore = 2, sharerange = "1", subjectid = "S0102", teachingmateriallist = Chapter() }
                    }
                });
                Assert.Equal(id, edited.questionIdList.Single());

                var bank = Bank();
                Assert.Equal(new[] { id, "Two and three make?" }, new[] { bank.questionList.Single().questionId, bank.questionList.Single().title });
                Assert.Equal(1, bank.resourceNumList.Single(n => n.resourcetype == "1").num);
                // 026 QuestionDetailViewModel's details, 058 OnPublishQuestionCompleteFunc (their reply model holds a WPF field)
                Assert.Equal("Two and three make?", (string)Raw(new GetQuestionDetailReq { questionid = id })["question"]["title"]);

                Login("teacher02");
                Assert.Empty(Bank().questionList);
                Assert.Null(Raw(new GetQuestionDetailReq { questionid = id })["question"]);
            }
        });

        [Fact]
        public void APaperSavedWithNewQuestionsReopensWithThemAndARenameKeepsItsId() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Login("teacher01");
                // 058 PaperHelp.BatchQuestionSave: the paper's new questions in one call, their ids in the order sent
                var ids = Call<GetQuestionAddReq, GetQuestionAddResp>(new GetQuestionAddReq
                {
                    modifyType = "2", questionlist = new List<GetQuestionAddReq.Questionlist> { NewQuestion("One", ""), NewQuestion("Two", "") }
                }).questionList.Select(q => q.questionid).ToList();
                Assert.Equal(2, ids.Distinct().Count());
                var saved = SavePaper(portal, "addMyPaper", null, "Counting drill", ids);
                var paperId = (string)saved["paperId"];

                // 058 PublishPaperViewModel.RefreshPaperInfo right after the save; PaperDetials opening it from the homework list
                foreach (var asked in new[] { new GetPaperInfoReq { paperId = paperId }, new GetPaperInfoReq { GameId = paperId } })
                {
                    var paper = Raw(asked)["paperList"].Single();
                    Assert.Equal(new[] { paperId, (string)saved["paperCode"], "Counting drill", "teacher01" },
                        new[] { "paperId", "paperCode", "title", "creatorId" }.Select(f => (string)paper[f]));
                    // PublishPaperViewConverter.ConvertAddModifyPaper's questions, read as its model reads them
                    var questions = paper["paperLevelList"].Single()["paperChapterList"].Single()["paperQuestionList"].ToObject<List<PaperQuestionList>>();
                    Assert.Equal(ids, questions.Select(q => q.questionId));
                    Assert.Equal(new[] { "One|2|LB1", "Two|3|LB1" }, questions.Select(q => q.title + "|" + q.defaultScore + "|" + q.typeLevelLabelId));
                }

                // 058 PublishPaperViewModel's modify of the teacher's own paper, renamed
                Assert.Equal(paperId, (string)SavePaper(portal, "modifyMyPaper", paperId, "Counting to ten", ids)["paperId"]);
                Assert.Equal("Counting to ten", (string)Raw(new GetPaperInfoReq { paperId = paperId })["paperList"].Single()["title"]);
                // 058 HomeWorkMainViewModel.GetHomeWorkList
                var list = new GetActivitieResourceListReq { chapterId = "cat0101", bookId = "book01", shareRange = "1", visitFlag = "0", pagination = new Pagination { numPerPage = "5", pageNo = "1" } };
                var listed = Call<GetActivitieResourceListReq, GetActivitieResourceListResp>(list).resourceList.Single();
                Assert.Equal(new[] { paperId, "Counting to ten" }, new[] { listed.resourcesId, listed.resourcesName });

                Login("teacher02");
                Assert.Null(Raw(new GetPaperInfoReq { paperId = paperId })["paperList"]);
                Assert.Empty(Call<GetActivitieResourceListReq, GetActivitieResourceListResp>(list).resourceList);
            }
        });
    }
}
