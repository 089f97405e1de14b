using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AddinService.Enum;
using AddinService.Enum.ScreenCast;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.ScreenCast;
using AddinService.Utils;
using agsXMPP.protocol.client;
using MelroRex.LaunchUtils;
using Newtonsoft.Json.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.Xmpp;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.TeacherCenter;
using RalmeNix.TeacherCenter.Service;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.TeacherCenter
{
    /// <summary>
    /// Teaching in class (011) against the portal stand-in: the lesson context as StartTeaching takes
    /// it from the prepare center, and the services ITeacherCenterServiceFactory hands out. The
    /// windows, toolbars and tools (lesson window, roll call, lock and hands-up buttons, clock) are WPF
    /// and are read, not run, here; the screen broadcast settings' view model is not.
    /// </summary>
    [Collection("UserDB")]
    public class TeacherCenterTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;
        private readonly ITeacherCenterServiceFactory factory;

        public TeacherCenterTests(PortalFixture portal)
        {
            this.portal = portal;
            ServerLinkHelper.CanLinkToService = true;
            // AddIn.Start merges the add-in's language dictionary through WPF (absent under Mono)
            // before it registers the factory: the registration is made here as Start makes it.
            CoreFactory.GetInstance().RegisterServiceFactory<ITeacherCenterServiceFactory>(() => new TeacherCenterServiceFactory());
            factory = CoreFactory.GetInstance().GetServiceFactory<ITeacherCenterServiceFactory>();
            portal.Context.TeachModel = TeachModel.Normal;
            portal.Context.VncInfo = new ObjVNC { classId = "class7" };
            portal.Context.CurrentLoginUser.UserInfo.scheduleId = "S9";
            TeacherCenterBootstrapper.InitContextFromPrepare(new StartTeachingEventArgs { Context = portal.Context, TeachingLessonPackage = new LessonPackageInfo() });
        }

        private sealed class FloatWindow : IFloatWindow
        {
            public readonly List<bool> Shown = new List<bool>();
            public List<FloatWindow> Refreshed;
            public IntPtr WindowHandle { get; set; }
            public TeachCondition[] HideConditions { get; set; }
            public void Register() { }
            public void UnRegister() { }
            public void Refresh(bool bShow) { Shown.Add(bShow); Refreshed?.Add(this); }
        }

        private IEnumerable<PortalServer.PortalRequest> Requests(string portalName)
        {
            return portal.Host.Requests.Where(r => r.Path.EndsWith("/" + portalName)).ToList();
        }

        private void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (!condition() && DateTime.Now < deadline)
                Thread.Sleep(100);
        }

        [Fact]
        public void TheAddinsManifestInBinAddinNamesItsStartAndFactory()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "RalmeNix.slnx")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(Path.Combine(dir, "bin", "Addin"), true);

            var meta = (IManifestMeta)CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()[typeof(ITeacherCenterServiceFactory).FullName];

            Assert.Equal(typeof(AddIn).FullName, meta.AddinClass);
            Assert.True(File.Exists(meta.FullPath.Replace('\\', Path.DirectorySeparatorChar)));
            Assert.IsType<TeacherCenterServiceFactory>(factory);
        }

        [Fact]
        public void FloatWindowsHideUnderTheirTeachConditionAndShowAgain()
        {
            var effectHidden = new FloatWindow { HideConditions = new[] { TeachCondition.Effect } };
            var fullScreenHidden = new FloatWindow { HideConditions = new[] { TeachCondition.FullScreen } };
            factory.FloatWindowService.Register(effectHidden);
            factory.FloatWindowService.Register(fullScreenHidden);
            var context = TeacherCenterBootstrapper.TeacherContext;
            try
            {
                context.CurrentTeachCondition = context.CurrentTeachCondition.Add(TeachCondition.Effect);
                context.CurrentTeachCondition = context.CurrentTeachCondition.Remove(TeachCondition.Effect);

                Assert.Equal(new[] { false, true }, effectHidden.Shown);
                Assert.Equal(new[] { true, true }, fullScreenHidden.Shown);
            }
            finally
            {
                factory.FloatWindowService.UnRegister(effectHidden);
                factory.FloatWindowService.UnRegister(fullScreenHidden);
            }
        }

        [Fact]
        public void AFloatWindowRaisedAgainAfterANewOneIsRegisteredIsPutAboveItAgain()
        {
            // The windows are kept topmost, and refreshed, in list order: the last is on top.
            var refreshed = new List<FloatWindow>();
            var a = new FloatWindow { HideConditions = new TeachCondition[0], Refreshed = refreshed };
            var b = new FloatWindow { HideConditions = new TeachCondition[0], Refreshed = refreshed };
            using (var service = new TeachFloatWindowService())
            {
                service.Register(a);
                service.UpdateZIndex(a);
                service.Register(b);
                service.UpdateZIndex(a);
                service.Refresh(TeachCondition.Normal);
            }

            Assert.Equal(new[] { b, a }, refreshed);
        }

        [Fact]
        public void PollingAsksForTheClassOnceAndServesItsCopyUntilARealTimeCall()
        {
            portal.Folder.Write("Data/getStudentStatus.json", "{\"studentStatusList\":[{\"userId\":\"s1\",\"userName\":\"Ann\",\"online\":\"1\"}]}");
            var before = Requests("getStudentStatus").Count();

            Assert.True(factory.PollingService.GetStudentStatus(out var first));
            first.Clear();
            Assert.True(factory.PollingService.GetStudentStatus(out var cached));
            Assert.Equal(before + 1, Requests("getStudentStatus").Count());
            Assert.True(factory.PollingService.GetStudentStatus(out var realTime, true));

            Assert.Equal("Ann", cached.Single().userName);
            Assert.Equal("s1", realTime.Single().userId);
            var asked = Requests("getStudentStatus").Skip(before).ToList();
            Assert.Equal(2, asked.Count);
            Assert.Contains("\"classId\":\"class7\"", asked[0].Body);
        }

        [Fact]
        public void CommentsSpellNamesInPinyinReadingSurnamesAsSurnames()
        {
            // The comment list sorts and groups students by this spelling (FirstCharComparer,
            // StudentEvaluate's WholeChars; StudentEvaluate itself holds a WPF Visibility). 单 and 曾
            // read shan and zeng as surnames, dan and ceng elsewhere.
            Assert.Equal("SHANL", NameHelper.GetPinYinChars("单丽", true));
            Assert.Equal("ZENGH", NameHelper.GetPinYinChars("曾华", true));
            Assert.Equal("SL", NameHelper.GetPinYinChars("单丽", false));
            Assert.Equal("ZHANGS", NameHelper.GetPinYinChars("张三", true));
            Assert.Equal("AMY", NameHelper.GetPinYinChars("Amy", true));
        }

        [Fact]
        public void ClassMessagesFromXmppAreAnsweredOnceAndHandedToTheTools()
        {
            // XMPP is listened to on a portal of authorization login (the portal's login type).
            var config = JObject.Parse(File.ReadAllText(Path.Combine(portal.Folder.Path, "Data", "getAppConfigInfo.json")));
            ((JArray)config["configList"]).Add(new JObject
            {
                ["keyId"] = EnumUtils.EnumToString(ConfigKeyEnum.protalLoginType).ToLower(),
                ["keyValue"] = EnumUtils.EnumToString(ServerUriService.PortalType.AuthorizationLogin)
            });
            portal.Folder.Write("Data/getAppConfigInfo.json", config.ToString());
            AppConfigBiz.InitServerConfig();
            portal.Folder.Write("Data/getXmppInfo.json", "{\"xmppIp\":\"127.0.0.1\",\"xmppPort\":\"5333\",\"xmppUrl\":\"{self}xmpp\",\"xmppUser\":\"t01\",\"xmppPassword\":\"pw\"}");
            XmppBiz.GetXmppInfoReq(true);
            var xmpp = XMPPService.Instance;
            // The lesson window starts listening, then brings the teacher online (011's XmppOnline
            // asks 019's XMPPService first).
            XmppService.StartRun();
            Assert.True(xmpp.XmppOnline(out _));
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            var heard = new List<string>();
            messanger.Register(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN, () => heard.Add("lock"), this);
            messanger.Register<string>(ResourcePlayerMsg.MSG_HANDSUP_OPEN, session => heard.Add("hands up " + session), this);
            // The outside controller sends from its own connection.
            var controller = new agsXMPP.XmppClientConnection { Username = "controller", Password = "pw", Server = xmpp.Server };
            controller.Open();
            try
            {
                // The codes the enum declares for the lock ("3") and the hands-up ("10").
                controller.Send(new Message(xmpp.MyJID, "{\"messageType\":\"3\"}") { Id = "m1" });
                controller.Send(new Message(xmpp.MyJID, "{\"messageType\":\"3\"}") { Id = "m1" });
                controller.Send(new Message(xmpp.MyJID, "{\"messageType\":\"10\"}") { Id = "m2" });

                Assert.Equal(new[] { "lock", "hands up xmpp" }, heard);
                var receipts = Requests("receipt").Select(r => r.Body).ToList();
                Assert.Equal(3, receipts.Count);
                Assert.Contains("\"messageId\":\"m1\"", receipts[0]);
                Assert.Contains("\"messageId\":\"m2\"", receipts[2]);
            }
            finally
            {
                messanger.UnRegister(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN, this);
                messanger.UnRegister(ResourcePlayerMsg.MSG_HANDSUP_OPEN, this);
                controller.Close();
                xmpp.DisConnect(true);
            }
        }

        [Fact]
        public void ScreenBroadcastSettingsShowTheTeachersSavedCustomPreset()
        {
            var account = portal.Context.CurrentLoginUser.UserInfo.userAccount;
            // Shown first, the panel reads the teacher's profile, made from the shipped
            // Config/ScreenDefaultSetting.xml when there is none.
            var first = new ScreenBroadcastSettingViewModel();
            first.Loaded();
            Assert.True(first.IsDefault || first.IsCustom);
            Assert.NotNull(first.SelectedBitrate);
            // Apply saves the chosen preset through 042's service; the panel reads it back when shown.
            BusinessLaunchCommonFactory.GetInstance().GetScreenCastService().SaveSetting(new ScreenCastSettingInfo
            {
                UserId = account, ScreenCastSettingType = ScreenCastSettingType.Custom, FrameRate = 10, Quality = 2, Resolustion = 360, Bitrate = 800
            });
            var vm = new ScreenBroadcastSettingViewModel();

            vm.Loaded();

            Assert.Equal(new[] { false, false, true }, new[] { vm.IsDefault, vm.IsHighDefinition, vm.IsCustom });
            Assert.Equal(new[] { 10, 2, 360, 800 }, new[] { vm.SelectedFrameRate.DisplayValue, vm.SelectedQuality.DisplayValue, vm.SelectedResolution.DisplayValue, vm.SelectedBitrate.DisplayValue });
        }
    }
}
