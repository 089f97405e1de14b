using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.EventHandler.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.PropcessControl;
using RalmeNix.Core;
using RalmeNix.JsonModel.Other.PrepareLogin;
using Xunit;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>The launch chain LauchProcessControl: its stages' rules, and the program's own parts run through it.</summary>
    [Collection("UserDB")]
    public class LaunchChainTests
    {
        private sealed class Part : IInitializationPart, ILoadingPart, ILoginPart, ILoginOutPart
        {
            private readonly List<string> _runs;
            private readonly string _name;
            private readonly bool _succeeds;

            public Part(List<string> runs, string name, JobsPriority priority, bool succeeds = true)
            {
                _runs = runs;
                _name = name;
                _succeeds = succeeds;
                InitializationPriority = LoadingPriority = LoginPriority = LoginOutPriority = priority;
            }

            public JobsPriority InitializationPriority { get; set; }
            public JobsPriority LoadingPriority { get; set; }
            public JobsPriority LoginPriority { get; set; }
            public JobsPriority LoginOutPriority { get; set; }
            public string LoadingTip { get; set; }

            private bool Run(out string error)
            {
                _runs.Add(_name);
                LoadingTip = _name;
                error = _succeeds ? string.Empty : _name + " failed";
                return _succeeds;
            }

            public bool PartInit(out string errorMessage) => Run(out errorMessage);
            public bool PartLoading(IContext context, out string errorMessage) => Run(out errorMessage);
            public bool PartLogin(IContext context, out string errorString) => Run(out errorString);
            public bool PartLoginOut(IContext context, out string errorMessage) => Run(out errorMessage);
            public void Dispose() { }
        }

        [Fact]
        public void LoadingRunsByPriorityReportingEachPartAndStopsAtTheFirstFailure()
        {
            var runs = new List<string>();
            var chain = new ProgramProcessControl();
            chain.AddPart(new Part(runs, "normal", JobsPriority.Normal));
            chain.AddPart(new Part(runs, "highest", JobsPriority.Highest));
            chain.AddPart(new Part(runs, "lower-fails", JobsPriority.Lower, false));
            chain.AddPart(new Part(runs, "lowest", JobsPriority.Lowest));
            var tips = new List<string>();
            LoadingTipChangedHandler onTip = args => tips.Add(args.Tip + " " + args.Progress);
            LauchProcessControl.LoadingTipChanged += onTip;
            string error;
            try
            {
                Assert.False(chain.Loading(new LaunchContext(), out error));
            }
            finally
            {
                LauchProcessControl.LoadingTipChanged -= onTip;
            }

            Assert.Equal(new[] { "highest", "normal", "lower-fails" }, runs);
            Assert.Equal(new[] { "highest 25", "normal 50" }, tips);
            Assert.Equal(string.Empty, error);
        }

        [Fact]
        public void LoginStopsWithTheFailingPartsMessageWhileInitAndLogoutRunEveryPart()
        {
            var runs = new List<string>();
            var chain = new ProgramProcessControl();
            chain.AddPart(new Part(runs, "first-fails", JobsPriority.Highest, false));
            chain.AddPart(new Part(runs, "second", JobsPriority.Lowest));
            string error;

            Assert.False(chain.Login(new LaunchContext(), out error));
            Assert.Equal("first-fails failed", error);
            Assert.Equal(new[] { "first-fails" }, runs);

            runs.Clear();
            Assert.False(chain.LoginOut(new LaunchContext(), out error));
            Assert.Equal(new[] { "first-fails", "second" }, runs);

            runs.Clear();
            Assert.False(chain.Init(out error));
            Assert.Equal(new[] { "first-fails", "second" }, runs);
        }

        [Fact]
        public void TheProgramsPartsLoadLogInAndLogOutAgainstThePortal() => LaunchDomain.Run(() =>
        {
            var addins = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Addin");
            using (var portal = new LaunchPortal())
            {
                try
                {
                    Directory.CreateDirectory(Path.Combine(addins, "Sample"));
                    File.WriteAllText(Path.Combine(addins, "Sample", "Manifest.ATConfig"),
                        "<AddIn><Name>Sample</Name><DllName>RalmeNix.Sample.dll</DllName><Path>\\RalmeNix.Sample</Path><AssemblyName>RalmeNix.Sample</AssemblyName>" +
                        "<Addin>RalmeNix.Sample.AddIn</Addin><ServiceFactoryIntefaceName>Test.Launch.ISampleFactory</ServiceFactoryIntefaceName><Immediately>0</Immediately></AddIn>");
                    LauchProcessControl.LauchProcessControlStart();
                    // These two parts merge WPF dictionaries and bind WPF's Delete command (PresentationFramework
                    // and PresentationCore), which are not on this machine.
                    foreach (var wpfPart in new[] { "languagePart", "routeCommandPart" })
                        LauchProcessControl.RemovePart(typeof(LauchProcessControl).GetField(wpfPart, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
                    string error;

                    Assert.True(LauchProcessControl.IninSystem(out error), error); // the tray icon, from the program's icons
                    // Making the icon set WinForms' context on this thread; the program's start thread pumps its
                    // messages, this one doesn't, and the HTTP replies would wait for it.
                    SynchronizationContext.SetSynchronizationContext(null);

                    var tips = new List<LoadingTipChangedArgs>();
                    LoadingTipChangedHandler onTip = tips.Add;
                    LauchProcessControl.LoadingTipChanged += onTip;

                    Assert.True(LauchProcessControl.LoadingSystem(portal.Context, out error), error);

                    LauchProcessControl.LoadingTipChanged -= onTip;
                    Assert.Equal(RunType.IntranetOnline, portal.Context.RunType);
                    Assert.Equal(ProxyType.None, portal.Context.Proxy.Type);
                    Assert.True(File.Exists(SystemConstValue.DBFILE_PATH));
                    Assert.True(Directory.Exists(SystemConstValue.TEMP_DATA_PATH));
                    Assert.Contains(tips, t => t.Tip == "正在加载插件...");
                    Assert.Equal(7 * (100 / 7), tips.Last().Progress);
                    Assert.NotEmpty(portal.Calls("getCurrentTime"));
                    Assert.NotEmpty(portal.Calls("getAppConfigInfo"));
                    var manifests = CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList();
                    Assert.True(SpinWait.SpinUntil(() => manifests.ContainsKey("Test.Launch.ISampleFactory"), 5000));

                    // The login window signs in first; the portal stand-in gives no licence value, so the licence counts as expired.
                    portal.Context.CurrentLoginUser = new LoginResp { loginId = "teacher01", UserInfo = new UserInfo { userAccount = "teacher01", loginAccount = "teacher01" } };
                    portal.Context.IsLicenseExpired = true;
                    Assert.True(LauchProcessControl.LoginSystem(portal.Context, out error), error);

                    Assert.NotNull(portal.Context.SystemConfig);
                    Assert.NotEmpty(portal.Calls("queryFunctionConfig"));
                    Assert.False(BusinessLaunchCommonFactory.GetInstance().GetLicencseService().GetLicencseStatu());

                    File.WriteAllText(Path.Combine(SystemConstValue.TEMP_DATA_PATH, "left.tmp"), "x");
                    Assert.True(LauchProcessControl.LoginoutSystem(portal.Context, out error), error);

                    Assert.Single(portal.Calls("logout"));
                    Assert.Empty(Directory.GetFiles(SystemConstValue.TEMP_DATA_PATH));
                }
                finally
                {
                    Directory.Delete(addins, true);
                }
            }
        });
    }
}
