using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using AddinService.Model.SystemConfig;
using Newtonsoft.Json.Linq;
using PortalServer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>The context the launcher hands the chain (053's DefaultContext holds the same).</summary>
    public class LaunchContext : IContext
    {
        public ContextType ContextType { get; set; } = ContextType.Default;
        public string LoginID { get; set; }
        public RunType RunType { get; set; }
        public TeachModel TeachModel { get; set; }
        public SystemModels SystemModel { get; set; }
        public ProxyInfo Proxy { get; set; }
        public LoginResp CurrentLoginUser { get; set; }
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

    /// <summary>
    /// The portal stand-in on a free port, with the shipped data files (its accounts too) in a folder of
    /// its own (a test may rewrite one), and the client pointed at it as the server settings window does it: through
    /// 042's server config service, which writes Config/appTWPortalConfig.xml. The requests are
    /// registered as the loading stage's BusinessPart does, the launcher's context is the current one,
    /// and the client has linked to the portal as the launcher does it (server config read, run type set).
    /// </summary>
    public sealed class LaunchPortal : IDisposable
    {
        private readonly TempFolder _temp = new TempFolder();
        private readonly int _seen;

        public LaunchPortal()
        {
            DataFolder = Path.Combine(_temp.Path, "data");
            BusinessFramework.PortalFixture.CopyShippedData(DataFolder);
            // The log upload settings the login stage reads (LogUpdateService), uploads off.
            var config = JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "getAppConfigInfo.json")));
            ((JArray)config["configList"]).Add(JObject.Parse("{\"keyId\":\"uploadLogTime\",\"keyValue\":\"0-6\"}"));
            ((JArray)config["configList"]).Add(JObject.Parse("{\"keyId\":\"isAllowUploadLog\",\"keyValue\":\"0\"}"));
            Reply("getAppConfigInfo", config.ToString());
            Host = new PortalHost(DataFolder, Path.Combine(_temp.Path, "files"));
            Host.Start();

            var server = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService();
            server.SaveSetitingInfos(new List<PortalSetitingInfo>
            {
                new PortalSetitingInfo { ModuleName = "TeachingCenter", Portal = "127.0.0.1", Port = Host.Port.ToString(), Address = "/portal/ClientApi/", IsLastConfig = true }
            });
            server.ClearSetting();
            BusinessCore.RegisterAll();
            Context = new LaunchContext();
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateContext(Context);
            server.TryTryLinkServer(true);
            _seen = Host.Requests.Count;
        }

        public PortalHost Host { get; }
        public string DataFolder { get; }
        public LaunchContext Context { get; }

        /// <summary>Sets the stand-in's reply fields for a portal name.</summary>
        public void Reply(string portalName, string json) => File.WriteAllText(Path.Combine(DataFolder, portalName + ".json"), json);

        /// <summary>The calls of a portal name made since the client linked to the stand-in.</summary>
        public IList<PortalRequest> Calls(string portalName) =>
            Host.Requests.Skip(_seen).Where(r => r.Path.EndsWith("/" + portalName, StringComparison.Ordinal)).ToList();

        public void Dispose()
        {
            Host.Stop();
            _temp.Dispose();
        }
    }
}
