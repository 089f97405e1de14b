using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using AddinService.Model.SystemConfig;
using PortalServer;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.Tests.BusinessFramework
{
    /// <summary>
    /// The business server stand-in on a free loopback port, answering from its shipped data files
    /// plus one refusing portal; the client pointed at it through its own portal settings file, the
    /// requests registered and a context made current, as the launcher does at start.
    /// </summary>
    public sealed class PortalFixture : IDisposable
    {
        public const string RefusedPortal = "logout";

        public readonly TempFolder Folder = new TempFolder();
        public readonly PortalHost Host;
        public readonly TestContext Context = new TestContext();

        /// <summary>Copies the stand-in's shipped data files (its accounts too) into a folder of a test's own.</summary>
        public static void CopyShippedData(string folder)
        {
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            foreach (var file in Directory.GetFiles(shipped, "*.json", SearchOption.AllDirectories))
            {
                var copy = Path.Combine(folder, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        public PortalFixture()
        {
            // A program's folder ends in a separator, and the layer joins file names straight onto it;
            // Mono's test host gives it without one, so it is set as a program's would be.
            var appBase = AppDomain.CurrentDomain.BaseDirectory;
            if (!appBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
                setup.ApplicationBase = appBase + Path.DirectorySeparatorChar;
            }
            var data = Path.Combine(Folder.Path, "Data");
            CopyShippedData(data);
            Folder.Write("Data/" + RefusedPortal + ".json", "{\"serverResult\":{\"resultCode\":30001,\"resultMessage\":\"refused\"}}");
            Host = new PortalHost(data, Path.Combine(Folder.Path, "Files"));
            Host.Start();

            ContextManager.Instance.UpdateContext(Context);
            BusinessCore.RegisterAll();
            PointAt(Host.Port);
            // The server's settings (the other modules' addresses) as read from this host, not left
            // from a fixture that came before.
            AppConfigBiz.InitServerConfig();
        }

        /// <summary>The portal settings as the server settings screen saves them.</summary>
        public static void PointAt(int port)
        {
            LocalServiceConfigService.SavePortSettingInfos(new List<PortalSetitingInfo>
            {
                new PortalSetitingInfo { ModuleName = "TeachingCenter", Portal = "127.0.0.1", Port = port.ToString(), Address = "/portal/ClientApi/", IsLastConfig = true }
            });
            PortalUriHelper.ClearPort();
        }

        /// <summary>A loopback port nothing listens on.</summary>
        public static int ClosedPort()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            Host.Dispose();
            Folder.Dispose();
        }
    }

    /// <summary>The run's context, as the start-up context holds it.</summary>
    public sealed class TestContext : IContext
    {
        public ContextType ContextType { get; set; } = ContextType.Default;
        public string LoginID { get; set; }
        public RunType RunType { get; set; } = RunType.IntranetOnline;
        public TeachModel TeachModel { get; set; } = TeachModel.Normal;
        public SystemModels SystemModel { get; set; }
        public ProxyInfo Proxy { get; set; } = new ProxyInfo { Type = ProxyType.None };
        public LoginResp CurrentLoginUser { get; set; } = new LoginResp { UserInfo = new UserInfo { userAccount = "teacher01" } };
        public PrepareLogInfo CurrentCourseware { get; set; }
        public LessonPackageInfo CurrentLessonPackage { get; set; }
        public GetUserInfoResp UserTeachingInfo { get; set; }
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        public SystemConfigModel SystemConfig { get; set; }
        public ObjVNC VncInfo { get; set; }
        public ResourceEnvironment Environment { get; set; }
        public bool IsAnweModel { get; set; }
        public bool IsLicenseExpired { get; set; }
    }
}
