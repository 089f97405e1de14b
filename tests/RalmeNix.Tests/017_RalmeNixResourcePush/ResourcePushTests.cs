using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Interface.ResourcePush;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.ResourcePush
{
    // AddIn.Start merges its language dictionary through WPF before it registers the factory, so under
    // Mono the loader's start stops there: the test checks what the loader reads up to that point.
    // A local file's push is run up to its upload (its checks, then the file on the server); after
    // that it ends in ResourceInfo (014, holding a Window) handed to 005's PushService, not run here,
    // nor are the part's screens and view models (push info, ratio, task records, activities), which
    // name WPF types.
    public class ResourcePushTests
    {
        [Fact]
        public void LoaderFindsTheLazyAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IResourcePushServiceFactory));

            Assert.Equal("RalmeNix.ResourcePush", meta.Name);
            Assert.Equal(AssemblyLoadMode.Lazy, meta.LoadMode);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IResourcePushServiceFactory)));
        }

        [Fact]
        public void A3gpFileIsAcceptedForPushAndUploaded()
        {
            using (var portal = new PortalFixture())
            {
                var file = portal.Folder.Write("clip.3gp", "a short video");
                var assembly = Assembly.LoadFile(BuiltAddins.Scan(typeof(IResourcePushServiceFactory)).FullPath);
                var push = (IResourcePushService)assembly.CreateInstance("RalmeNix.ResourcePush.Service.ResourcePushService");

                Assert.NotNull(push.PushLocalFile(file, null, null));
                Assert.True(SpinWait.SpinUntil(() => Directory.Exists(portal.Host.FilesFolder)
                    && Directory.GetFiles(portal.Host.FilesFolder, "*", SearchOption.AllDirectories).Any(f => File.ReadAllText(f) == "a short video"), 10000));
            }
        }
    }
}
