/*
 * Read side of the factory registry: looks a factory up by its interface type or by an identifier
 * name.
 */
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Core.Interface.Addin
{
    public interface IServiceFactoryProvider<out TIServiceFactory> where TIServiceFactory : IServiceFactoryBase
    {
        TIServiceFactory GetServiceFactory(string identifierName = null);
    }
}
