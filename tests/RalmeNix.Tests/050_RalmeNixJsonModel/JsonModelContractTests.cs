using System;
using System.IO;
using System.Linq;
using MelroRex.LaunchUtils;
using Newtonsoft.Json.Linq;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.MicroCurriculum;
using RalmeNix.JsonModel.PrepareLog.DeleteStorageCatalog;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using Xunit;

namespace RalmeNix.Tests.JsonModel
{
    public class JsonModelContractTests
    {
        /// <summary>
        /// Reads the assembly the way 022's BusinessCore.RegisterAll does: RalmeNix.JsonModel.dll by
        /// file path, every non-abstract type with an interface named IReqBase, and its
        /// [Portal] attributes. A request without exactly one named portal is missing from (or
        /// breaks) the table every send looks its URL up in; replies are cached under the portal
        /// name, so requests sharing a name must go to the same module.
        /// </summary>
        [Fact]
        public void EveryRequestHasOnePortalNameAndSharedNamesShareTheModule()
        {
            var assembly = System.Reflection.Assembly.LoadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RalmeNix.JsonModel.dll"));
            var requests = assembly.GetTypes().Where(t => t.GetInterface("IReqBase") != null && !t.IsAbstract)
                .Select(t => new { Type = t, Portals = Attribute.GetCustomAttributes(t).OfType<PortalAttribute>().ToList() })
                .ToList();

            Assert.True(requests.Count > 300);
            Assert.Empty(requests.Where(r => r.Portals.Count != 1 || string.IsNullOrEmpty(r.Portals[0].ProtalName)).Select(r => r.Type.FullName));
            var names = requests.ToLookup(r => r.Portals[0].ProtalName, r => r.Portals[0].Module);
            Assert.Empty(names.Where(g => g.Distinct().Count() > 1).Select(g => g.Key));
            Assert.Contains(requests, r => r.Type.Name == "PcTeachingLoginReq" && r.Portals[0].ProtalName == "pcTeachingLogin");
        }

        [Fact]
        public void RequestBodyHasTheDeclaredFieldNamesWithoutJsonIgnored()
        {
            var req = new DeleteStorageCatalogReq { courseHourId = "h1", catalogId = "c1", coursewareId = "w1" };

            var body = JObject.Parse(JsonConvertUtils.ObjToJson(req));

            Assert.Equal(new[] { "catalogId", "coursewareId", "subContentType" }, body.Properties().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal("c1", (string)body["catalogId"]);
            Assert.Equal("StorageResourceList", (string)body["subContentType"]);
        }

        /// <summary>A micro-course's result list whose resubmit flag and status come back null is read as the transceiver reads it.</summary>
        [Fact]
        public void AResultListWithNullFlagsIsStillRead()
        {
            var resp = JsonConvertUtils.JsonToObject<MicroCourseResultListResp>("{\"title\":\"Week 1\",\"canResubmit\":null,\"status\":null,\"currentTime\":\"2024-03-01 08:00:00\"}");

            Assert.Equal("Week 1", resp.title);
            Assert.False(resp.IsResubmit);
            Assert.Equal("0", resp.IsOver);
        }

        /// <summary>061's offline question bank counts each type by its code and names the count by the code read back.</summary>
        [Fact]
        public void TheRepeatQuestionTypeHasItsOwnCodeAndReadsBack()
        {
            Assert.Equal("9", QuestionLevelType.Repeat.EnumToString());
            Assert.Equal(QuestionLevelType.Repeat, QuestionLevelType.Repeat.EnumToString().StringToEnum<QuestionLevelType>());
            Assert.Equal(QuestionLevelType.Connection, "8".StringToEnum<QuestionLevelType>());
        }
    }
}
