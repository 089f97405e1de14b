/*
 * Thin public-facing loader: directory scanning goes to its own ManifestMetaLoadService, and
 * starting an addin by name goes straight to the static ServiceFactoryStorage.
 */
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Core.Services.Addin
{
    internal class AddinLoadService : IAddinLoadService
    {
        private readonly IManifestMetaLoadService _manifestMetaService = new ManifestMetaLoadService();

        public void LoadAddIn(string addinDirectory, bool isSync = false)
        {
            _manifestMetaService.LoadManifestMetaList(addinDirectory, isSync);
        }

        public void TryStartAddin(string serviceFactoryFullName)
        {
            ServiceFactoryStorage.TryStartAddin(serviceFactoryFullName);
        }
    }
}
