using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using AddinService.Enum;
using AddinService.Enum.ScreenCast;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using AddinService.Model.ScreenCast;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.Other.PrepareLogin;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>The launcher's settings: saved local users, server addresses, proxy and language.</summary>
    [Collection("UserDB")]
    public class SettingsTests
    {
        private static LoginResp User(string account) =>
            new LoginResp { loginId = account, UserInfo = new UserInfo { userAccount = account, userName = account } };

        [Fact]
        public void ChangedUsersAreSavedNewestFirstAndADeletedOneIsGone() => LaunchDomain.Run(() =>
        {
            using (new LaunchPortal())
            {
                File.Delete(SystemConstValue.DBFILE_PATH);
                Assert.True(SQLiteHelper.InitDB(SystemConstValue.DBFILE_PATH, SystemConstValue.DBALTER_VERSION)); // as DBBusinessPart opens it
                var users = BusinessLaunchCommonFactory.GetInstance().GetLocalUserService();

                users.ChangeUser(User("u1"), "first", true, false);
                System.Threading.Thread.Sleep(1100); // the login time is kept to the second
                users.ChangeUser(User("u2"), "second", false, true);

                Assert.Equal("second", users.GetLocalFirstName());
                var saved = users.GetLocalUserInfos().Single(u => u.loginAccount == "first");
                Assert.True(saved.IsRemeberPass);
                Assert.Equal(users.DefaultFacePath, saved.faceLocalPath);

                users.DeleteUser(users.GetLocalUserInfos().Single(u => u.loginAccount == "second"));
                Assert.Equal("first", users.GetLocalFirstName());

                BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateRunType(RunType.Offline);
                users.ChangeUser(User("u3"), "offline", true, true);
                Assert.Equal("first", users.GetLocalFirstName());
            }
        });

        [Fact]
        public void ASavedServerAddressIsTheOneLinkedTo() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var server = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService();

                var current = server.GetPortalSetitingInfos().Single(s => s.IsLastConfig);
                Assert.Equal("127.0.0.1", current.Portal);
                Assert.Equal(portal.Host.Port.ToString(), current.Port);
                Assert.True(server.TryLinkServerUrl(portal.Host.BaseUrl + "portal/ClientApi/getCurrentTime", 5000));

                portal.Host.Stop();
                Assert.False(server.TryLinkServerUrl(portal.Host.BaseUrl + "portal/ClientApi/getCurrentTime", 2000));

                // An auto-login link whose portal address can't be read leaves the settings as they are.
                server.SaveAutoLoginSetting("portal");
                Assert.Equal(portal.Host.Port.ToString(), server.GetPortalSetitingInfos().Single(s => s.IsLastConfig).Port);
            }
        });

        [Fact]
        public void AProxySetIsKeptAndGivesTheWebProxy() => LaunchDomain.Run(() =>
        {
            var context = new LaunchContext();
            var proxies = BusinessLaunchCommonFactory.GetInstance().GetProxyConfigService();
            File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + "Config/ProxyConfig.ini");
            Assert.Equal(ProxyType.None, proxies.ReadProxyConfigInfo().Type);

            proxies.SetProxy(new ProxyInfo { Type = ProxyType.Http, Address = "http://10.1.2.3", Port = "3128", UserName = "u", Password = "p", Domain = "d" }, context);

            var read = proxies.ReadProxyConfigInfo();
            Assert.Equal(ProxyType.Http, context.Proxy.Type);
            Assert.Equal(new[] { "10.1.2.3", "3128", "u", "p", "d" }, new[] { read.Address.Replace("http://", ""), read.Port, read.UserName, read.Password, read.Domain });
            var web = (WebProxy)proxies.GetWebProxy(read);
            Assert.Equal("http://10.1.2.3:3128/", web.Address.ToString());
            Assert.Equal("u", ((NetworkCredential)web.Credentials).UserName);
            File.Delete(System.AppDomain.CurrentDomain.BaseDirectory + "Config/ProxyConfig.ini");
        });

        [Fact]
        public void ACustomBroadcastProfileWithAnEmptyValueStillShowsItsPresetAndStartsTheClass() => LaunchDomain.Run(() =>
        {
            var cast = BusinessLaunchCommonFactory.GetInstance().GetScreenCastService();
            cast.GetLocalSettingInfo("cast01"); // shown first, the settings panel makes the teacher's profile
            cast.SaveSetting(new ScreenCastSettingInfo { UserId = "cast01", ScreenCastSettingType = ScreenCastSettingType.Custom, FrameRate = 10, Quality = 2, Resolustion = 360, Bitrate = 800 });
            // The teacher's Custom.xml with a value left empty (not a number).
            File.WriteAllText((SystemConstValue.DATA_PATH + "\\ScreenCast\\cast01\\Custom.xml").Replace('\\', '/'),
                "<root><resolution>360</resolution><framRate></framRate><quality>2</quality><bitRate>800</bitRate></root>");

            Assert.Equal(ScreenCastSettingType.Custom, cast.GetLocalSettingInfo("cast01").ScreenCastSettingType);
            Assert.True(cast.StartTeaching("cast01"));
        });

        [Fact]
        public void TheLanguageWrittenIsReadBackAndAnEmptyOneIsRefused() => LaunchDomain.Run(() =>
        {
            var language = BusinessLaunchCommonFactory.GetInstance().GetLanguageService();
            File.Delete(SystemConstValue.USER_PATH + "/language.lgg");
            Assert.Equal("zh_CN", language.ReadLanguage()); // first run: config.xml's installer language, Chinese

            Assert.True(language.WriteLanguage("en_US"));
            Assert.Equal("en_US", language.ReadLanguage());
            Assert.False(language.WriteLanguage(""));
            Assert.Equal("en_US", language.ReadLanguage());
        });

        [Fact]
        public void AUserFolderThatCannotBeMadeFailsTheUserCheckWithItsMessage() => LaunchDomain.Run(() =>
        {
            var appData = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var blocked = appData + "-blocked"; // a file where %AppData% should be a folder
            File.WriteAllText(blocked, "");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", blocked);
            try
            {
                // The launcher's first loading part runs this check.
                var checkUser = typeof(SystemConstValue).Assembly.GetType("RalmeNix.BusinessCommon.CommonService.ApplicationRunEnvironmentService")
                    .GetMethod("CheckUser", BindingFlags.NonPublic | BindingFlags.Static);
                var args = new object[] { null };

                Assert.False((bool)checkUser.Invoke(null, args));
                Assert.NotEmpty((string)args[0]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
                File.Delete(blocked);
            }
        });
    }
}
