/*
 * Factory exposing the resource push service as a property.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ResourcePush
{
    public interface IResourcePushServiceFactory : IServiceFactoryBase
    {
        IResourcePushService ResourcePushService { get; }
    }
}
