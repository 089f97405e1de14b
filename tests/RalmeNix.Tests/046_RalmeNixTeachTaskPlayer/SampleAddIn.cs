using System;
using System.Collections;
using System.IO;
using System.Reflection;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Core.Model.Addin;
using Xunit;

namespace RalmeNix.Tests.Storages
{
    /// <summary>
    /// The test assembly as a lazy add-in of its own: a copy of it under a temporary Addin folder with
    /// its manifest. The storages of 016 and 046 find its contract classes and start it; the real
    /// add-ins' Start loads their language through WPF, which Mono lacks.
    /// </summary>
    public static class SampleAddIn
    {
        public const string StartedKey = "RalmeNix.Tests.SampleAddIn.Started";

        /// <summary>Installs the add-in under the interface name and loads the folder as 042's AddInPart does.</summary>
        public static IManifestMeta Install(TempFolder dir, string name, string iface)
        {
            var folder = Path.Combine(dir.Path, "Addin", name);
            Directory.CreateDirectory(folder);
            var dll = Assembly.GetExecutingAssembly().Location;
            File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
            File.WriteAllText(Path.Combine(folder, "Manifest.ATConfig"),
                "<AddIn><Name>" + name + "</Name><DllName>" + Path.GetFileName(dll) + "</DllName><Path>\\" + name + "</Path>" +
                "<Version>1.0</Version><AssemblyName>RalmeNix.Tests</AssemblyName><Addin>" + typeof(SampleAddInEntry).FullName + "</Addin>" +
                "<ServiceFactoryIntefaceName>" + iface + "</ServiceFactoryIntefaceName><Immediately>0</Immediately></AddIn>");
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(Path.Combine(dir.Path, "Addin"), true);
            var meta = (IManifestMeta)CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()[iface];
            Assert.Null(meta.AddInAssembly);
            return meta;
        }

        /// <summary>The manifest list as 025 ResourcePlayHelper holds it in its own process: every assembly loaded (its AssemblyCache).</summary>
        public static Hashtable AsHelperSeesIt(IManifestMeta meta)
        {
            var copy = new ManifestMeta
            {
                Name = meta.Name, DllName = meta.DllName, Path = meta.Path, FullPath = meta.FullPath, AssemblyName = meta.AssemblyName,
                AddinClass = meta.AddinClass, ServiceFactoryIntefaceName = meta.ServiceFactoryIntefaceName,
                AddInAssembly = Assembly.LoadFile(meta.FullPath)
            };
            return new Hashtable { { copy.ServiceFactoryIntefaceName, copy } };
        }
    }

    public class SampleAddInEntry : IAddIn
    {
        public void Start()
        {
            AppDomain.CurrentDomain.SetData(SampleAddIn.StartedKey, true);
        }

        public void Dispose()
        {
        }
    }

    [CollectionDefinition("SampleAddIn")]
    public class SampleAddInCollection
    {
    }
}
