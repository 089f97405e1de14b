using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AddinService.Enum;
using AddinService.Message;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Local.Submit;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.Core;
using RalmeNix.DBCommon.BuninessQueue;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceUseRecord;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Other.PrepareLogout;
using RalmeNix.JsonModel.System;
using RalmeNix.JsonModel.System.getAppConfigInfo;
using RalmeNix.JsonModel.System.insertFunctionConfig;
using Xunit;

namespace RalmeNix.Tests.BusinessFramework
{
    /// <summary>
    /// Portal calls as the program makes them: IService from ServiceManager → BusinessService →
    /// HttpTransceiver → 027, against the stand-in. The user database is one per process, so these
    /// run with the other database tests, one at a time.
    /// </summary>
    [Collection("UserDB")]
    public class PortalCallTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public PortalCallTests(PortalFixture portal)
        {
            this.portal = portal;
            portal.Context.RunType = RunType.IntranetOnline;
            ServerLinkHelper.CanLinkToService = true;
            ServerLinkHelper.ResetServerLink();
            UserDataBaseBiz.InitUserDB(Path.Combine(portal.Folder.Path, "db", "UserDB_" + Guid.NewGuid().ToString("N") + ".db"), "1");
        }

        [Fact]
        public void PortalCallPostsTheRequestAsJsonAndReadsTheReply()
        {
            var service = ServiceManager.Instance.GetWebApiService<LoginReq, LoginResp>();

            Assert.True(service.GetJsonData(new LoginReq { userId = "teacher01", staticPassword = "secret", orgId = "org01" }, out LoginResp resp, out string msg));

            Assert.Equal("teacher01", resp.loginId);
            var sent = portal.Host.Requests.Last(r => r.Path.EndsWith("/prepareLogin"));
            Assert.Equal("POST", sent.Method);
            Assert.Equal("/portal/ClientApi/prepareLogin", sent.Path);
            Assert.Contains("\"userId\":\"teacher01\"", sent.Body);
        }

        [Fact]
        public void CurrentTimeIsAskedWithABareGet()
        {
            Assert.True(ServiceManager.Instance.GetWebApiService<GetCurrentTimeReq, GetCurrentTimeResp>()
                .GetJsonData(new GetCurrentTimeReq(), out GetCurrentTimeResp resp));

            Assert.True(DateTime.TryParse(resp.currentTime, out _));
            var sent = portal.Host.Requests.Last(r => r.Path.EndsWith("/getCurrentTime"));
            Assert.Equal("GET", sent.Method);
            Assert.Equal("", sent.Body);
        }

        [Fact]
        public void RefusalsAndNetworkFailuresReachTheCallerAsFailures()
        {
            var logout = ServiceManager.Instance.GetWebApiService<LogoutReq, LogoutResp>();
            Assert.False(logout.GetJsonData(new LogoutReq(), out LogoutResp refused, out string msg));
            Assert.Equal(30001, refused.serverResult.resultCode);
            Assert.Equal("refused", msg);

            var login = ServiceManager.Instance.GetWebApiService<LoginReq, LoginResp>();
            try
            {
                PortalFixture.PointAt(PortalFixture.ClosedPort());
                Assert.False(login.GetJsonData(new LoginReq(), out LoginResp down, out msg));
                Assert.Equal(10010, down.serverResult.resultCode);

                bool? ok = null;
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    login.GetJsonData(new LoginReq(), (result, r, ex) => { ok = result; error = ex; down = r; done.Set(); });
                    Assert.True(done.Wait(30000));
                }
                Assert.False(ok);
                Assert.NotNull(error);
                Assert.Equal(10010, down.serverResult.resultCode);
            }
            finally
            {
                PortalFixture.PointAt(portal.Host.Port);
            }

            // Offline, nothing is sent at all.
            var before = portal.Host.Requests.Count(r => r.Path.EndsWith("/prepareLogin"));
            portal.Context.RunType = RunType.Offline;
            Assert.False(login.GetJsonData(new LoginReq(), out LoginResp offline, out msg));
            Assert.Equal(10010, offline.serverResult.resultCode);
            Assert.Equal(before, portal.Host.Requests.Count(r => r.Path.EndsWith("/prepareLogin")));
        }

        [Fact]
        public void ServerConfigurationFillsTheBaseUrlsAndTheLinkCheckFindsTheNetwork()
        {
            AppConfigBiz.InitServerConfig();
            Assert.Equal(portal.Host.BaseUrl + "portal/", AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PortalUri));
            Assert.Equal(portal.Host.BaseUrl + "dls/", PortalUriHelper.Dls);

            Assert.False(string.IsNullOrEmpty(ServerLinkHelper.TryLinkServer(out RunType runType)));
            Assert.Equal(RunType.IntranetOnline, runType);

            var lan = AppConfigBiz.ServerConfig["portal"];
            try
            {
                AppConfigBiz.ServerConfig["portal"] = "http://127.0.0.1:" + PortalFixture.ClosedPort() + "/portal/";
                ServerLinkHelper.TryLinkServer(out runType);
                Assert.Equal(RunType.ExtranetOnline, runType);

                AppConfigBiz.ServerConfig["portal_wan"] = AppConfigBiz.ServerConfig["portal"];
                ServerLinkHelper.TryLinkServer(out runType);
                Assert.Equal(RunType.Offline, runType);
                Assert.False(ServerLinkHelper.CanLinkToService);
            }
            finally
            {
                AppConfigBiz.InitServerConfig();
            }
        }

        [Fact]
        public void LinkCheckAnsweredWithAWebPageInsteadOfTheTimeFindsNoLink()
        {
            var page = "signin-" + Guid.NewGuid().ToString("N") + ".html";
            File.WriteAllText(Path.Combine(portal.Host.FilesFolder, page), "<html><body>Sign in to use the network</body></html>");

            Assert.False(ServerLinkHelper.TryLinkServerUrl(portal.Host.BaseUrl + "dls/" + page, 5000, out string time));
            Assert.False(ServerLinkHelper.CanLinkToService);
        }

        [Fact]
        public void LinkCheckWhoseReplyStallsAfterItsHeadersEndsWithinItsTimeoutAndFindsNoLink()
        {
            var server = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            server.Start();
            System.Net.Sockets.TcpClient client = null;
            var serving = System.Threading.Tasks.Task.Run(() =>
            {
                client = server.AcceptTcpClient();
                var stream = client.GetStream();
                var request = new byte[4096];
                stream.Read(request, 0, request.Length);
                // The headers at once, then none of the 100-byte body they announce.
                var head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: 100\r\n\r\n");
                stream.Write(head, 0, head.Length);
            });
            try
            {
                var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)server.LocalEndpoint).Port + "/portal/ClientApi/getCurrentTime";
                var probe = System.Threading.Tasks.Task.Run(() => ServerLinkHelper.TryLinkServerUrl(url, 1000, out string time));

                Assert.True(probe.Wait(15000));
                Assert.False(probe.Result);
                Assert.False(ServerLinkHelper.CanLinkToService);
            }
            finally
            {
                serving.Wait(5000);
                client?.Close();
                server.Stop();
            }
        }

        [Fact]
        public void CachedReplyIsReadBackOffline()
        {
            AppConfigBiz.InitServerConfig();
            var served = AppConfigBiz.ServerConfig;

            portal.Context.RunType = RunType.Offline;
            var service = ServiceManager.Instance.GetWebApiService<GetAppConfigInfoReq, GetAppConfigInfoResp>();
            Assert.True(service.GetJsonDataSyncFromTransceiver(new GetAppConfigInfoReq(), null, out GetAppConfigInfoResp cached, out string msg), msg);

            Assert.Equal(served.Count, cached.configList.Length);
            Assert.Equal(portal.Host.BaseUrl + "portal/", cached.configList.Single(c => c.keyId == "portal").keyValue);
        }

        [Fact]
        public void RequestsSavedOfflineAreSentWhenTheServerAnswersAgainAndARefusedOneStaysQueued()
        {
            portal.Folder.Write("Data/submitDeviceUseRecord.json", "{\"serverResult\":{\"resultCode\":30001,\"resultMessage\":\"refused\"}}");
            portal.Context.RunType = RunType.Offline;
            Assert.True(ServiceManager.Instance.GetWebApiService<InsertFunctionConfigReq, InsertFunctionConfigResp>().GetJsonDataSyncFromTransceiver(
                new InsertFunctionConfigReq { configModuleList = new List<ConfigModule> { new ConfigModule { configKey = "pen", configValue = "1" }, new ConfigModule { configKey = "vote", configValue = "0" } } },
                null, out InsertFunctionConfigResp saved, out string msg));
            Assert.True(ServiceManager.Instance.GetWebApiService<SubmitDeviceUseRecordReq, SubmitDeviceUseRecordResp>().GetJsonDataSyncFromTransceiver(
                new SubmitDeviceUseRecordReq(), null, out SubmitDeviceUseRecordResp recorded, out msg));
            int Sent(string name) => portal.Host.Requests.Count(r => r.Path.EndsWith("/" + name));
            try
            {
                SubmitService.Instance.Start(); // as 042's database part does at login
                Thread.Sleep(300);
                Assert.Equal(0, Sent("insertFunctionConfig"));

                portal.Context.RunType = RunType.IntranetOnline;
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RUNTYPE_CHANGED, RunType.IntranetOnline);
                Assert.True(SpinWait.SpinUntil(() => Sent("submitDeviceUseRecord") == SubmitService.MaxRetryTime + 1 && SubmitService.Instance.IsSyncCompleted(), 20000));
            }
            finally
            {
                SubmitService.Instance.Stop();
            }

            var sent = portal.Host.Requests.Single(r => r.Path.EndsWith("/insertFunctionConfig"));
            Assert.Contains("\"configKey\":\"pen\"", sent.Body);
            Assert.Contains("\"configKey\":\"vote\"", sent.Body);
            // The refused one, tried until its retries ran out, is kept in the database for the next login.
            Assert.Equal(typeof(SubmitDeviceUseRecordReq).AssemblyQualifiedName, new BusinessAccess().GetQueues("teacher01").Single().ReqModeType);
        }

        [Fact]
        public void AFailedSendThatComesBackKeepsTheLaterChangeOfTheSameSettingQueued()
        {
            InsertFunctionConfigReq Pen(string value) => new InsertFunctionConfigReq { configModuleList = new List<ConfigModule> { new ConfigModule { configKey = "pen", configValue = value } } };
            var service = ServiceManager.Instance.GetWebApiService<InsertFunctionConfigReq, InsertFunctionConfigResp>();
            portal.Context.RunType = RunType.Offline;
            Assert.True(service.GetJsonDataSyncFromTransceiver(Pen("1"), null, out InsertFunctionConfigResp saved, out string msg));
            var failed = new BusinessAccess().GetQueues("teacher01").Single();
            Assert.True(service.GetJsonDataSyncFromTransceiver(Pen("0"), null, out saved, out msg));
            try
            {
                // The first one's send failed while the second was queued; the sync thread puts it back.
                SubmitService.Instance.Enqueue(failed, true);
                Assert.True(SubmitService.Instance.Dequeue(out var queued));
                Assert.Contains("\"configValue\":\"0\"", queued.ReqJson);
            }
            finally
            {
                while (SubmitService.Instance.Dequeue(out _)) { }
            }
        }

        [Fact]
        public void UploadedFileLandsOnTheServerAndComesBackByAResumedDownload()
        {
            AppConfigBiz.InitServerConfig();
            var content = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
            var local = Path.Combine(portal.Folder.Path, "lesson-" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(local, content);

            Assert.True(new UpFileBiz().UpFileSync(ServerUriBiz.HttpUploadPath, local, out FileUpRsp uploaded));

            var stored = uploaded.succFiles[Path.GetFileName(local)];
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(portal.Host.FilesFolder, stored)));

            // A download that broke off after 5000 bytes is resumed from there.
            var target = Path.Combine(portal.Folder.Path, "down", Path.GetFileName(local));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllBytes(target + ".tmp", content.Take(5000).ToArray());
            bool? ok = null;
            using (var done = new ManualResetEventSlim())
            {
                Assert.True(new DownFileBiz().DownFileAttachTag(PortalUriHelper.Dls + stored, target, null, (tag, result, text, ex) => { ok = result; done.Set(); }));
                Assert.True(done.Wait(30000));
            }
            Assert.True(ok);
            Assert.Equal(content, File.ReadAllBytes(target));
            Assert.Equal("bytes=5000-", portal.Host.Requests.Last(r => r.Method == "GET" && r.Path.EndsWith(Path.GetFileName(local))).Headers["Range"]);
        }

        [Fact]
        public void UploadThatCannotReachTheServerIsReportedAsAFailure()
        {
            var local = Path.Combine(portal.Folder.Path, "upload-" + Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(local, Guid.NewGuid().ToByteArray());
            bool? ok = null;
            using (var done = new ManualResetEventSlim())
            {
                new UpFileBiz { OnDataComplete = (result, rsp, ex) => { ok = result; done.Set(); } }
                    .UpFile("http://127.0.0.1:" + PortalFixture.ClosedPort() + "/dls/upload", local);
                Assert.True(done.Wait(30000));
            }
            Assert.False(ok);
        }
    }
}
