/*
 * Factory whose ResourcePushService property builds a new ResourcePushService on each read.
 */
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.ResourcePush;

namespace RalmeNix.ResourcePush
{
    class ResourcePushServiceFactory : IResourcePushServiceFactory
    {
        public IResourcePushService ResourcePushService
        {
            get
            {
                return new Service.ResourcePushService();
            }
        }
    }
}
