/*
 * Holds one addin manifest as parsed by ManifestMetaLoadService. Its properties are plain, except
 * the service factory interface name, which is normalized when it is assigned.
 */
using RalmeNix.Core.Interface.Addin;
using System.Reflection;

namespace RalmeNix.Core.Model.Addin
{
    public class ManifestMeta : IManifestMeta
    {
        public string Name { get; set; }
        public string DllName { get; set; }

        public string Path { get; set; }

        public string FullPath { get; set; }

        public string Version { get; set; }

        public string AssemblyName { get; set; }

        public string AddinClass { get; set; }

        public Assembly AddInAssembly { get; set; }

        private string _serviceFactoryIntefaceName;

        /// <summary>
        /// The setter trims a non-empty value and otherwise copies AssemblyName as it is at that
        /// moment, so AssemblyName must be set first. For example, "  Ns.IFoo " stores "Ns.IFoo",
        /// an empty value with AssemblyName "Ns.Foo" stores "Ns.Foo", and whitespace-only input
        /// trims to empty instead of falling back.
        /// </summary>
        public string ServiceFactoryIntefaceName
        {
            get { return _serviceFactoryIntefaceName; }
            set
            {
                var serviceInterface = value;
                if (!string.IsNullOrEmpty(serviceInterface))
                {
                    serviceInterface = serviceInterface.Trim();
                }
                else
                {
                    serviceInterface = AssemblyName;
                }
                _serviceFactoryIntefaceName = serviceInterface;
            }
        }


        public AssemblyLoadMode LoadMode { get; set; }
    }
}
