using System.Reflection;
using AddinService.Interface.Other;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Other
{
    // OtherService's only rule is GetOtherView, which makes the WPF OtherTaskView: read, not run here.
    // AddIn.Start merges its language dictionary through WPF before it registers the factory, so under
    // Mono the loader's start stops there: the test checks what the loader reads up to that point.
    public class OtherAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IOtherServiceFactory));

            Assert.Equal("Other", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IOtherServiceFactory)));
        }
    }
}
