using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Enum.Question;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ClassTest;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Tests.BusinessFramework;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.ClassTest
{
    // The class test's add-in as 009's loader finds it in bin/Addin, its factory registered as AddIn.Start
    // registers it (Start merges its language dictionary through WPF first, which Mono lacks). Only the
    // first step of publishing runs here: the question it makes and sends; the reply's handler names the
    // WPF message box (and the paper and task models after it, WPF types in 050), so it does not JIT.
    // Starting the clickers' collection and the per-option statistics (AnswersCacheBiz) take 050's
    // question detail, a model with WPF fields: read, not run here; a clicker's answer is run.
    public class ClassTestServiceTests
    {
        [Theory]
        [InlineData(QuestionTypeLevelEnum.SingQuestion, "1", 4)]
        [InlineData(QuestionTypeLevelEnum.JudgeQuestion, "3", 2)]
        public void PublishingSendsTheQuestionOfTheCaptureWithItsTypeAndOptions(QuestionTypeLevelEnum type, string typeLevel, int items) =>
            LaunchDomain.RunInCopy(new Publish { Type = type, TypeLevel = typeLevel, Items = items }.Run);

        [Fact]
        public void AKeypadsDigitForANumberedChoiceIsMarkedAsThatOption() => LaunchDomain.RunInCopy(NumberedChoice);

        private static void NumberedChoice()
        {
            // A single choice numbered 1, 2, 3 … (row label "2"), its answer the second option; the keypad
            // started on numbers sends "2" for it. AnswersCacheBiz and its model are reached as the
            // collection reaches them, without 050's question (WPF fields).
            var addin = Assembly.LoadFile(BuiltAddins.Scan(typeof(IClassTestServiceFactory)).FullPath);
            var cacheType = addin.GetType("RalmeNix.ClassTest.BizHelper.AnswersCacheBiz");
            var cache = Activator.CreateInstance(cacheType, true);
            var result = Activator.CreateInstance(addin.GetType("RalmeNix.ClassTest.Model.QuestionAnswerResultModel"), true);
            foreach (var p in new[] { "TypeLevel:1", "RowLabelType:2", "Answer:1" })
                result.GetType().GetProperty(p.Split(':')[0]).SetValue(result, p.Split(':')[1]);
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            cacheType.GetField("_resultInfo", flags).SetValue(cache, result);
            cacheType.GetField("_studentList", flags).SetValue(cache, new List<string> { "stu1" });
            cacheType.GetField("_commandType", flags).SetValue(cache, CommandType.Answer);
            var devices = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService();
            ((Dictionary<string, string>)devices.GetType().GetField("dicDeviceToStudent", flags).GetValue(devices)).Add("stu1", "dev1");

            cacheType.GetMethod("AnswerDeviceMsgOnRecived", flags).Invoke(cache, new object[] { new AnswerDeviceMessager { At = CommandType.Answer, DeviceId = "dev1", AnswerInfo = "2" } });

            var answer = ((IEnumerable<object>)result.GetType().GetProperty("StudentAnswers").GetValue(result)).Single();
            Assert.Equal("1", answer.GetType().GetProperty("Content").GetValue(answer));
            Assert.Equal(2, answer.GetType().GetProperty("MarkResult").GetValue(answer));
        }

        [Serializable]
        private sealed class Publish
        {
            public QuestionTypeLevelEnum Type;
            public string TypeLevel;
            public int Items;

            public void Run()
            {
                using (var portal = new PortalFixture())
                {
                    var addin = Assembly.LoadFile(BuiltAddins.Scan(typeof(IClassTestServiceFactory)).FullPath);
                    var factoryClass = BuiltAddins.FactoryClasses(addin, typeof(IClassTestServiceFactory)).Single();
                    CoreFactory.GetInstance().RegisterServiceFactory(() => (IClassTestServiceFactory)Activator.CreateInstance(factoryClass));
                    portal.Context.CurrentLessonPackage = new LessonPackageInfo { subjectId = "S1", schoolSection = "P2", gradeId = "G7", termId = "T1", bookId = "B1", catalogId = "C3", lessonPackageId = "L1" };
                    portal.Context.CurrentLoginUser.loginId = "teacher01";
                    portal.Context.VncInfo = new ObjVNC { classId = "class7" };
                    portal.Folder.Write("Data/getDictItemList.json", "{\"dictList\":[{\"dictTypeId\":\"QUESTION_TYPE_LEVEL\",\"dictValue\":\"1\",\"dictName\":\"单选题\"},{\"dictTypeId\":\"QUESTION_TYPE_LEVEL\",\"dictValue\":\"3\",\"dictName\":\"判断题\"}]}");
                    portal.Folder.Write("Data/getTypeLevelLabelInfo.json", "{\"TypeInfoList\":[{\"TypeLevelId\":\"1\",\"TypeLevelLabelList\":[{\"TypeLevelLabelId\":\"LB1\",\"TypeLevelLabelName\":\"单选\"}]},{\"TypeLevelId\":\"3\",\"TypeLevelLabelList\":[{\"TypeLevelLabelId\":\"LB3\",\"TypeLevelLabelName\":\"判断\"}]}]}");

                    // 011's capture window: the picture's tag as the title, the option count picked.
                    ClassTestServiceFactory.GetClassTestService().AddNewClassTest(Type, "<img src=\"capture.png\"/>", 4, null);

                    var deadline = DateTime.Now.AddSeconds(20);
                    while (!portal.Host.Requests.Any(r => r.Path.EndsWith("/batchAddQuestion")) && DateTime.Now < deadline)
                        Thread.Sleep(100);
                    // The question as the stand-in keeps it, listed as 058's question bank lists the chapter's.
                    Assert.Single(portal.Host.Requests, r => r.Path.EndsWith("/batchAddQuestion"));
                    var question = SavedWorkTests.Call<GetQuestionResourceListReq, GetQuestionResourceListResp>(new GetQuestionResourceListReq { chapterId = "C3" }).questionList.Single();
                    Assert.Equal(TypeLevel, question.typeLevel);
                    Assert.Equal("LB" + TypeLevel, question.typeLevelLabelId);
                    Assert.Equal("<img src=\"capture.png\"/>", question.title);
                    Assert.Equal(Enumerable.Range(0, Items).Select(i => i.ToString()), question.itemList.Select(i => i.sequenceNo));
                    Assert.Equal("teacher01", question.creatorId);
                    Assert.Equal("S1", question.subjectId);
                    Assert.Equal("G7", question.grade);
                    Assert.Equal("P2", question.paragraphId);
                    var material = question.teachingMaterialList.Single();
                    Assert.Equal("B1", material.teachingMaterialID);
                    Assert.Equal("C3", material.chapterList.Single().chapterId);
                }
            }
        }
    }
}
