using System;
using System.Linq;
using System.Threading;
using MelroRex.LaunchUtils;
using Newtonsoft.Json.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.PrepareLogin;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>Portal login (CCELoginService.PrepareLogin): getCurrentTime, then prepareLogin with the fields DES-encrypted by its time.</summary>
    [Collection("UserDB")]
    public class LoginTests
    {
        private static LoginResp Login(out Exception error)
        {
            LoginResp result = null;
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogin("teacher01", "secret", "org01", (resp, ex) =>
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
        public void ARefusedLoginHandsBackTheServersCodeAndMessage() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("prepareLogin", "{\"serverResult\":{\"resultCode\":172003,\"resultMessage\":\"no such user\"}}");
                Exception error;
                var resp = Login(out error);

                Assert.Equal(172003, resp.serverResult.resultCode);
                Assert.Equal("no such user", error.Message);
                Assert.Null(BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetPrepareLogId());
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
