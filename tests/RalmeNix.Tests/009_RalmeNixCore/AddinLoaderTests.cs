using System.IO;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Core
{
    // The manifest table is static: each test uses interface names of its own.
    public class AddinLoaderTests
    {
        private static string Manifest(string name, string iface, string immediately = "0", string assemblyName = "RalmeNix.Sample")
        {
            return "<AddIn><Name>" + name + "</Name><DllName>RalmeNix.Sample.dll</DllName><Path>\\RalmeNix.Sample</Path>" +
                   "<Version>1.0</Version><AssemblyName>" + assemblyName + "</AssemblyName><Addin>RalmeNix.Sample.AddIn</Addin>" +
                   "<ServiceFactoryIntefaceName>" + iface + "</ServiceFactoryIntefaceName><Immediately>" + immediately + "</Immediately></AddIn>";
        }

        private static IManifestMeta Find(string iface)
        {
            return CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()[iface] as IManifestMeta;
        }

        [Fact]
        public void ManifestOfAnAddinFolderIsReadIntoTheTable()
        {
            using (var dir = new TempFolder())
            {
                dir.Write("Sample/Manifest.ATConfig", Manifest("Sample", " Test.Read.ISampleFactory "));
                dir.Write("NoInterface/Manifest.ATConfig", Manifest("NoInterface", "", assemblyName: "Test.Read.Assembly"));

                CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(dir.Path, true);

                var meta = Find("Test.Read.ISampleFactory");
                Assert.Equal("Sample", meta.Name);
                Assert.Equal("RalmeNix.Sample.dll", meta.DllName);
                Assert.Equal("1.0", meta.Version);
                Assert.Equal("RalmeNix.Sample.AddIn", meta.AddinClass);
                Assert.Equal(dir.Path + "\\RalmeNix.Sample\\RalmeNix.Sample.dll", meta.FullPath);
                Assert.Equal(AssemblyLoadMode.Lazy, meta.LoadMode);
                Assert.Null(meta.AddInAssembly);
                Assert.Equal("NoInterface", Find("Test.Read.Assembly").Name);
            }
        }

        [Fact]
        public void FirstManifestPerInterfaceWins()
        {
            using (var first = new TempFolder())
            using (var second = new TempFolder())
            {
                first.Write("A/Manifest.ATConfig", Manifest("First", "Test.Twice.IFactory"));
                second.Write("B/Manifest.ATConfig", Manifest("Second", "Test.Twice.IFactory"));

                CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(first.Path, true);
                CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(second.Path, true);

                Assert.Equal("First", Find("Test.Twice.IFactory").Name);
            }
        }

        [Fact]
        public void OnlyManifestsOneFolderDownThatLoadCount()
        {
            using (var dir = new TempFolder())
            {
                dir.Write("Manifest.ATConfig", Manifest("Root", "Test.Skip.IRoot"));
                dir.Write("A/B/Manifest.ATConfig", Manifest("Deep", "Test.Skip.IDeep"));
                dir.Write("C/manifest.xml", Manifest("Other", "Test.Skip.IOther"));
                dir.Write("D/Manifest.ATConfig", "<AddIn><Name>Broken");
                dir.Write("E/Manifest.ATConfig", Manifest("NoDll", "Test.Skip.INoDll", immediately: "1"));
                var loader = CoreFactory.GetInstance().GetAddinLoader();

                loader.LoadAddIn(dir.Path, true);
                loader.LoadAddIn(Path.Combine(dir.Path, "none"), true);
                loader.LoadAddIn(null, true);

                Assert.Null(Find("Test.Skip.IRoot"));
                Assert.Null(Find("Test.Skip.IDeep"));
                Assert.Null(Find("Test.Skip.IOther"));
                Assert.Null(Find("Test.Skip.INoDll"));
            }
        }
    }
}
