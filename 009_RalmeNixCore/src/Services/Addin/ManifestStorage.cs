/*
 * Process-wide table of parsed manifests keyed by service factory interface name, shared by the
 * loader, the provide service and ServiceFactoryStorage.
 */
using RalmeNix.Core.Interface.Addin;
using System.Collections;

namespace RalmeNix.Core.Services.Addin
{
    internal static class ManifestStorage
    {
        private static readonly Hashtable ManifestMetaList = new Hashtable();

        /// <summary>
        /// The first manifest for a key wins; later ones with the same interface name are dropped
        /// without any log.
        /// </summary>
        public static void ManifestMetaAdd(IManifestMeta manifestMeta)
        {
            lock (ManifestMetaList.SyncRoot)
            {
                if (!ManifestMetaList.Contains(manifestMeta.ServiceFactoryIntefaceName))
                {
                    ManifestMetaList.Add(manifestMeta.ServiceFactoryIntefaceName, manifestMeta);
                }
            }
        }

        public static Hashtable GetManifestList()
        {
            return ManifestMetaList;
        }
    }
}
