using System.Reflection;
using AddinService.Interface.ResourceAddIn;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Resource
{
    // The result views (ResourceResultView, GeoPanelResultvView) and their view models hold Visibility
    // fields, the answer converter returns ResourceInfo (a WPF Window field): the answers' polling, ending
    // a task, resubmission and the answer detail are read, not run here. Its factory is a marker no caller
    // asks a member of (014's ResourceServiceFactory is unused); 046 reaches the result views by their
    // [TeachTaskContract] and starts the add-in by the factory interface its manifest names.
    public class ResourceAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IResourceServiceFactory));

            Assert.Equal("RalmeNix.Resource", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IResourceServiceFactory)));
        }
    }
}
