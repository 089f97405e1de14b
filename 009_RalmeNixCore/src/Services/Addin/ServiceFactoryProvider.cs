/*
 * Stateless adapter that forwards factory lookups to ServiceFactoryStorage, so every instance sees
 * the same registrations.
 */
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Core.Services.Addin
{
    internal class ServiceFactoryProvider<TIServiceFactory>:IServiceFactoryProvider<TIServiceFactory> where TIServiceFactory : IServiceFactoryBase
    {
        public TIServiceFactory GetServiceFactory(string identifierName = null)
        {
            return ServiceFactoryStorage.GetService<TIServiceFactory>(identifierName);
        }
    }
}
