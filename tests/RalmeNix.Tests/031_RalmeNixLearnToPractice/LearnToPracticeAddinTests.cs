using System.Reflection;
using AddinService.Interface.LearnToPractice;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.LearnToPractice
{
    // LearnToPracticeService implements ILearnToPracticeService, whose ShowLearnToPraceticeView takes a
    // WPF Window: Mono cannot make the service ("Could not resolve the signature of a virtual method"),
    // so its jobs (the list dialog, CreateIntelligence's newIntelligenceBook request and its 110029
    // rule) are read, not run here; the catalog and knowledge screens keep theirs in view models with
    // Visibility fields (PresentationCore). AddIn.Start merges its WPF language dictionary before it
    // registers the factory. What runs: the loader finds the add-in under the factory interface 051
    // and 060 ask for, with its AddIn and the factory class that hands the service out.
    public class LearnToPracticeAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(ILearnToPracticeServiceFactory));

            Assert.Equal("RalmeNix.LearnToPractice", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(ILearnToPracticeServiceFactory)));
        }
    }
}
