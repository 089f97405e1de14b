/*
 * A factory contract that hands out the works-library service.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.WorksLibrary
{
    public interface IWorksServiceFactory : IServiceFactoryBase
    {
        IWorksService GetWorksService();
    }
}
