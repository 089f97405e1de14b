using System.Reflection;
using AddinService.Interface.ResourcePush;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.ResourcePush
{
    // AddIn.Start merges its language dictionary through WPF before it registers the factory, so under
    // Mono the loader's start stops there: the test checks what the loader reads up to that point.
    // Not run here: pushing a local file ends in ResourceInfo (014, holding a Window) handed to 005's
    // PushService, and every screen and view model of the part (push info, ratio, task records,
    // activities) names WPF types.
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
    }
}
