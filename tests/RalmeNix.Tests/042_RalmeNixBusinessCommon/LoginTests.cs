using System;
using System.IO;
using System.Linq;
using System.Threading;
using MelroRex.LaunchUtils;
using Newtonsoft.Json.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.GetOrgListByUserName;
using RalmeNix.JsonModel.Other.PrepareLogin;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// Portal login (CCELoginService.PrepareLogin): getCurrentTime, then prepareLogin with the fields
    /// DES-encrypted by its time, checked by the stand-in against its shipped accounts.
    /// </summary>
    [Collection("UserDB")]
    public class LoginTests
    {
        private static LoginResp Login(out Exception error, string user = "teacher01", string password = "secret", string orgId = "org01")
        {
            LoginResp result = null;
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogin(user, password, orgId, (resp, ex) =>
                {
                    result = resp;
                    failure = ex;
                    done.Set();
                });
                Assert.True(done.Wait(60000), "no login answer");
            }
            error = failure;
            return result;
        }

        [Fact]
        public void LogsInWithTheCredentialsEncryptedByTheServersTime() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                Exception error;
                var resp = Login(out error);

                Assert.Null(error);
                Assert.Equal("teacher01", resp.loginId);
                Assert.Equal("Teacher One", resp.UserInfo.userName);
                Assert.Null(resp.sSI); // no licence value: the login window counts the licence as expired
                Assert.Equal("GET", Assert.Single(portal.Calls("getCurrentTime")).Method);
                var body = JObject.Parse(Assert.Single(portal.Calls("prepareLogin")).Body);
                var time = portal.Calls("getCurrentTime").Single().Time;
                // The key is the reply's time as ddHHmmss; the reply may fall in the second after the request.
                var key = new[] { time, time.AddSeconds(1) }.Select(t => t.ToString("ddHHmmss"))
                    .Single(k => DesUtils.DecryptDes((string)body["userId"], k).TrimEnd('\0') == "teacher01");
                Assert.Equal("secret", DesUtils.DecryptDes((string)body["staticPassword"], key).TrimEnd('\0'));
                Assert.Equal("org01", DesUtils.DecryptDes((string)body["orgId"], key).TrimEnd('\0'));
                Assert.Equal("teacher01", BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetPrepareLogId());
            }
        });

        [Fact]
        public void AWrongPasswordOrUnknownUserIsRefusedWithTheServersCodeAndMessage() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                Exception error;
                var resp = Login(out error, password: "wrong");

                Assert.Equal(172005, resp.serverResult.resultCode); // the login window shows resultMessage
                Assert.Equal("wrong user name or password", error.Message);
                Assert.Null(resp.UserInfo);
                Assert.Null(BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetPrepareLogId());
                Assert.Equal(172003, Login(out error, "nobody").serverResult.resultCode);
            }
        });

        [Fact]
        public void AnAccountWithTwoSchoolsListsThemAndLogsInWithTheChosenOne() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                // As the login window asks: the password encrypted by the user name's first 8 letters.
                GetOrgListByUserNameResp orgs;
                Assert.True(BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetOrgListByUserNameReq, GetOrgListByUserNameResp>()
                    .GetJsonData(new GetOrgListByUserNameReq { userName = "teacher02", password = DesUtils.EncryptDes("secret", "teacher0") }, out orgs, true));
                Assert.Equal(new[] { "org01", "org02" }, orgs.orgList.Select(o => o.orgId));

                Exception error;
                var resp = Login(out error, "teacher02", "secret", "org02");

                Assert.Null(error);
                Assert.Equal("teacher02", resp.loginId);
                Assert.Equal("Teacher Two", resp.UserInfo.userName);
                Assert.Equal("org02", resp.UserInfo.orgId);
                Assert.Equal("Second Stand-in School", resp.UserInfo.schoolName);
            }
        });

        [Fact]
        public void ALicenceValueInTheDataIsNeverHandedOverWhateverItsSpelling() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var data = JObject.Parse(File.ReadAllText(Path.Combine(portal.DataFolder, "prepareLogin.json")));
                data["SSI"] = "a licence";
                data["ssi"] = "a licence";
                portal.Reply("prepareLogin", data.ToString());
                Exception error;

                Assert.Null(Login(out error).sSI); // the login window counts the licence as expired
            }
        });

        [Fact]
        public void WithoutTheServerTheLoginEndsWithNoUserAfterItsRetries() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Host.Stop();
                Exception error;

                Assert.Null(Login(out error));
            }
        });
    }
}
