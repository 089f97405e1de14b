using System.Reflection;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Topic
{
    // 023's jobs (publish, list, replies, evaluation) live in its view models and views, whose classes
    // hold Visibility fields and WPF controls (PresentationCore/PresentationFramework, absent under
    // Mono): read, not run here. So is 046's scan of its [TeachTaskContract] (GetTypes of a WPF
    // assembly). What runs: the loader finds the add-in, which names no factory, under its assembly
    // name, the key 046's player starts it by.
    public class TopicAddinTests
    {
        [Fact]
        public void LoaderKeepsTheFactorylessAddinUnderItsAssemblyName()
        {
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(BuiltAddins.Folder, true);
            var meta = CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()["RalmeNix.Topic"] as IManifestMeta;

            Assert.NotNull(meta);
            Assert.IsAssignableFrom<IAddIn>(Assembly.LoadFile(meta.FullPath).CreateInstance(meta.AddinClass));
        }
    }
}
