/*
 * Factory that hands out the courseware service and the book service.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Courseware
{
    public interface ICourcewareServiceFactory : IServiceFactoryBase
    {
        Service.ICourcewareService GetCourcewareService();

        Service.IBookService GetBookService();
    }
}
