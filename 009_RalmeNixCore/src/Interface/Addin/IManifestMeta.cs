/*
 * Describes one addin as read from its manifest file: its names, where its assembly sits on disk,
 * the loaded assembly once there is one, the key it is stored under and its load mode.
 */
using System.Reflection;

namespace RalmeNix.Core.Interface.Addin
{
    public interface IManifestMeta
    {
        string Name { get; set; }
        string DllName { get; set; }
        string Path { get; set; }

        string FullPath { get; set; }
        string Version { get; set; }

        string AssemblyName { get; set; }
        string AddinClass { get; set; }
        Assembly AddInAssembly { get; set; }

        string ServiceFactoryIntefaceName { get; set; }

        AssemblyLoadMode LoadMode { get; set; }
    }
}
