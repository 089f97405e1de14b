using System.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Other.PrepareLogin;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>The usage records the tools send: GetRecordCommonService().GetReq/SubmitRecordCommon.</summary>
    [Collection("UserDB")]
    public class RecordCommonTests
    {
        [Fact]
        public void RecordsCarryTheTablesCodeOrTheTypesOwnAndGoOnlyWithASchool() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var records = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                Assert.Equal("240010", records.GetReq(RecordCommonType.上课_下课).useRecordList[0].recordItemId);

                records.SubmitRecordCommon(RecordCommonType.UseCalculator);
                Assert.Empty(portal.Calls("submitUseRecordCommon"));

                portal.Context.CurrentLoginUser = new LoginResp { UserInfo = new UserInfo { userAccount = "t1", schoolId = "s1" } };
                records.SubmitRecordCommon(RecordCommonType.UseCalculator);
                for (var waited = 0; !portal.Calls("submitUseRecordCommon").Any() && waited < 100; waited++)
                    System.Threading.Thread.Sleep(100);
                var body = Assert.Single(portal.Calls("submitUseRecordCommon")).Body;
                Assert.Contains("\"recordItemId\":\"240410\"", body);
                Assert.Contains("\"orgId\":\"s1\"", body);
            }
        });
    }
}
