using System;
using System.Linq;
using System.Reflection;
using AddinService.Interface.ResourceOnline;
using RalmeNix.Core;
using RalmeNix.ResourceOnline.FunctionClass;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.ResourceOnline
{
    // Not reachable here: the web-file search and import and the link editor's save to my resources
    // (WebFileViewModel, ResOnlineViewModel: view models with Visibility fields), the hyperlink control
    // 001 asks the service for (NewWebResCtrl, a WPF view), the push to the class (WPF message box and
    // main window) and the details loader's own entry, which takes 014's ResourceInfo (a
    // WeakReferencePlus<Window> field). What runs: the service 001 gets and the link lookup the details
    // loader and the push make.
    [Collection("UserDB")]
    public class ResourceOnlineTests
    {
        [Fact]
        public void CallersGetOneOnlineResourceServiceFromTheAddinTheLoaderFinds()
        {
            var meta = BuiltAddins.Scan(typeof(IResourceOnlineServiceFactory));
            var factoryClass = BuiltAddins.FactoryClasses(Assembly.LoadFile(meta.FullPath), typeof(IResourceOnlineServiceFactory)).Single();
            // As AddIn.Start registers it (Start loads its language through WPF first).
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IResourceOnlineServiceFactory)Activator.CreateInstance(factoryClass));
            try
            {
                var service = CoreFactory.GetInstance().GetServiceFactory<IResourceOnlineServiceFactory>().GetResOnlineService();

                Assert.Equal("RalmeNix.ResourceOnline.Service.ResourceOnlineService", service.GetType().FullName);
                Assert.Same(service, CoreFactory.GetInstance().GetServiceFactory<IResourceOnlineServiceFactory>().GetResOnlineService());
            }
            finally
            {
                CoreFactory.GetInstance().UnRegisterServiceFactory<IResourceOnlineServiceFactory>();
            }
        }

        // Over a copy of the tests' folder: run in the launch tests' folder, this call left 050's models
        // with WPF fields failed for the launch tests' domains that came after it.
        [Fact]
        public void LinkIsLookedUpAsAnOnlineResourceAndItsAddressComesBack() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getContentInfo", "{\"content\":{\"contentId\":\"c7\",\"name\":\"Tides\",\"description\":\"https://example.org/tides\"}}");

                Assert.True(ResourceHelp.GetResInfoById("c7", out var resp, out var err), err);

                Assert.Equal("https://example.org/tides", resp.content.description);
                var body = Assert.Single(portal.Calls("getContentInfo")).Body;
                Assert.Contains("\"contentId\":\"c7\"", body);
                Assert.Contains("\"subContentType\":\"40019\"", body);
            }
        });
    }
}
