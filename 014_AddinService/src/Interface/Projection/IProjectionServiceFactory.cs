/*
 * Factory returning the projection service.
 */
using AddinService.Interface.Projection.Service;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Projection
{
    public interface IProjectionServiceFactory : IServiceFactoryBase
    {
        IProjectionService GetProjectionService();
    }
}
