using System.Collections.Generic;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.GetDictItemList;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>The portal call every part makes: BusinessLaunchCommonFactory…GetJsonDataService&lt;TReq,TResp&gt;().GetJsonData.</summary>
    [Collection("UserDB")]
    public class JsonDataServiceTests
    {
        private static bool Call(out GetDictItemListResp resp, out string msg) =>
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetDictItemListReq, GetDictItemListResp>().GetJsonData(
                new GetDictItemListReq { dictTypeList = new List<DictTypeReqInfo> { new DictTypeReqInfo { dictTypeId = "subject" } } }, out resp, out msg);

        [Fact]
        public void PostsTheRequestToItsPortalNameAndReadsTheReply() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getDictItemList", "{\"dictList\":[{\"dictId\":\"2\",\"dictName\":\"Maths\",\"dictTypeId\":\"subject\"}]}");
                GetDictItemListResp resp;
                string msg;

                Assert.True(Call(out resp, out msg), msg);

                Assert.Equal("Maths", Assert.Single(resp.dictList).dictName);
                var call = Assert.Single(portal.Calls("getDictItemList"));
                Assert.Equal("POST", call.Method);
                Assert.Equal("/portal/ClientApi/getDictItemList", call.Path);
                Assert.Contains("\"dictTypeId\":\"subject\"", call.Body);
            }
        });

        [Fact]
        public void AServerErrorCodeFailsTheCallWithItsMessage() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getDictItemList", "{\"serverResult\":{\"resultCode\":120001,\"resultMessage\":\"no such type\"}}");
                GetDictItemListResp resp;
                string msg;

                Assert.False(Call(out resp, out msg));
                Assert.Equal(120001, resp.serverResult.resultCode);
                Assert.Equal("no such type", msg);
            }
        });

        [Fact]
        public void OfflineTheCallAnswers10010WithoutReachingTheServer() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateRunType(RunType.Offline);
                GetDictItemListResp resp;
                string msg;

                Assert.False(Call(out resp, out msg));
                Assert.Equal(10010, resp.serverResult.resultCode);
                Assert.Empty(portal.Calls("getDictItemList"));
            }
        });
    }
}
