using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.PrepareCenter;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.PrepareCenter;
using RalmeNix.PrepareCenter.Enums;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using RalmeNix.PrepareCenter.ViewModel.TeachTab;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.PrepareCenter
{
    /// <summary>
    /// The prepare centre (051) where it runs without WPF: its add-in found in bin/Addin by 009's loader,
    /// the login's context taken over when the centre starts, a class card's last teaching
    /// record fetched from the portal stand-in, and my downloads' two lists. Starting the add-in (it loads its language
    /// dictionary), the service (its interface names a WPF window) and the home page's, package and
    /// settings view models (WPF fields) need WPF.
    /// </summary>
    [Collection("UserDB")]
    public class PrepareCenterTests
    {
        [Fact]
        public void TheLoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IPrepareCenterServiceFcatory));

            Assert.Equal("PrepareCenter", meta.Name);
            Assert.Equal(AssemblyLoadMode.Lazy, meta.LoadMode);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IPrepareCenterServiceFcatory)));
        }

        [Fact]
        public void RunTakesTheLoginsContextOverForThePrepareCentre() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var login = new LaunchContext { LoginID = "L7", CurrentLoginUser = new LoginResp { UserInfo = new UserInfo { userAccount = "t1" } }, Proxy = new ProxyInfo() };

                PrepareCenterBootstrapper.Run("2.0.1", login);

                var current = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext;
                Assert.Same(PrepareCenterBootstrapper.PrepareContext, current);
                Assert.Equal("L7", current.LoginID);
                Assert.Equal("t1", current.CurrentLoginUser.UserInfo.userAccount);
                Assert.Equal(ResourceEnvironment.PrepareCenter, current.Environment);
                Assert.Equal("2.0.1", PrepareCenterBootstrapper.StrVersion);
            }
        });

        [Fact]
        public void AClassCardFetchesItsLastTeachingRecord() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getTeachRecordList", "{\"teachingRecordList\":[{\"classId\":\"c5\",\"lessonPackageName\":\"Fractions\"}]}");
                var card = new TeachClassViewModel { ClassInfo = new RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo { classId = "c5" } };

                card.SearchForTeachRecord();

                for (var i = 0; i < 100 && card.TeachRecord == null; i++)
                    Thread.Sleep(50);
                Assert.Equal("Fractions", card.TeachRecord.lessonPackageName);
                var call = Assert.Single(portal.Calls("getTeachRecordList"));
                Assert.Contains("\"classId\":\"c5\"", call.Body);
                Assert.Contains("\"numPerPage\":\"1\"", call.Body);
            }
        });

        [Fact]
        public void MyDownloadsListTheSavedTasksAndTheFinishedPageRemovesAndClearsOnlyItsOwn() => LaunchDomain.Run(() =>
        {
            // The main window restores the saved lists on start (LocalDownloadManager.InitData).
            Directory.CreateDirectory(SystemConstValue.DATA_PATH);
            File.WriteAllText(SystemConstValue.DATA_PATH + "MyDownLoad.json",
                "[{\"SessionId\":\"a\",\"DownloadState\":2},{\"SessionId\":\"b\",\"DownloadState\":2},{\"SessionId\":\"w\",\"DownloadState\":4}]");
            var manager = typeof(MyDownloadViewModel).Assembly.GetType("RalmeNix.PrepareCenter.Business.LocalDownloadManager");
            manager.GetMethod("InitData").Invoke(manager.GetMethod("GetInstance").Invoke(null, null), null);
            var vm = new MyDownloadViewModel();

            vm.InitData();
            Assert.True(vm.IsDownloadPage);
            Assert.Equal(new[] { "w" }, vm.DownloadingTasks.Select(t => t.SessionId));
            Assert.Equal(new[] { "a", "b" }, vm.DownloadedTasks.Select(t => t.SessionId).OrderBy(i => i));

            // The finished page's check box sets IsDownloadPage off; its rows' delete and the clear
            // button then act on the finished list only.
            vm.IsDownloadPage = false;
            vm.RemoveDownloadCommand.Execute(vm.DownloadedTasks.First(t => t.SessionId == "a"));
            Assert.Equal(new[] { "b" }, vm.DownloadedTasks.Select(t => t.SessionId));
            vm.ClearListCommand.Execute(null);
            Assert.Empty(vm.DownloadedTasks);
            Assert.Equal(new[] { "w" }, vm.DownloadingTasks.Select(t => t.SessionId));
        });

        [Fact]
        public void ADownloadThatFailsStartsTheTaskWaitingBehindIt() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Context.Proxy = new ProxyInfo();
                // A restored running task whose server refuses the connection, and one queued behind it.
                Directory.CreateDirectory(SystemConstValue.DATA_PATH);
                File.WriteAllText(SystemConstValue.DATA_PATH + "MyDownLoad.json", Newtonsoft.Json.JsonConvert.SerializeObject(new[]
                {
                    new { SessionId = "r", DownloadState = 1, DownloadUrl = "http://127.0.0.1:1/r.ppt", LocalFilePath = SystemConstValue.DATA_PATH + "r.ppt" },
                    new { SessionId = "w", DownloadState = 3, DownloadUrl = "http://127.0.0.1:1/w.ppt", LocalFilePath = SystemConstValue.DATA_PATH + "w.ppt" }
                }));
                var manager = typeof(MyDownloadViewModel).Assembly.GetType("RalmeNix.PrepareCenter.Business.LocalDownloadManager");
                manager.GetMethod("InitData").Invoke(manager.GetMethod("GetInstance").Invoke(null, null), null);
                var vm = new MyDownloadViewModel();
                vm.InitData();
                var waiting = vm.DownloadingTasks.Single(t => t.SessionId == "w");

                for (var i = 0; i < 100 && waiting.DownloadState == LocalDownloadState.Waiting; i++)
                    Thread.Sleep(50);
                Assert.NotEqual(LocalDownloadState.Waiting, waiting.DownloadState);
            }
        });
    }
}
