/*
 * Factory returning the online resource service through one method.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ResourceOnline
{
    public interface IResourceOnlineServiceFactory : IServiceFactoryBase
    {
        IResourceOnlineService GetResOnlineService();
    }
}
