/*
 * Hands out a ResourceOnlineService that is created on the first request and then reused.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourceOnline.Service;
using AddinService.Interface.ResourceOnline;

namespace RalmeNix.ResourceOnline
{
    public class ResourceOnlineServiceFactory : IResourceOnlineServiceFactory, IServiceFactoryBase
    {
        private static ResourceOnlineService _iSrv = null;
        public IResourceOnlineService GetResOnlineService()
        {
            // The field is static, so every factory instance returns the same service object.
            return _iSrv ?? (_iSrv = new ResourceOnlineService());
        }
    }
}
