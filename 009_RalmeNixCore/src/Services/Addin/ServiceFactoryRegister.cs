/*
 * Stateless adapter that forwards registration and removal to ServiceFactoryStorage. A duplicate
 * identifierName throws there, while a duplicate unnamed registration is only logged.
 */
using RalmeNix.Core.Interface.Addin;
using System;

namespace RalmeNix.Core.Services.Addin
{
    internal class ServiceFactoryRegister<TIServiceFactory>:IServiceFactoryRegister<TIServiceFactory> where TIServiceFactory : IServiceFactoryBase
    {
        public void Register(Func<TIServiceFactory> getInstanceCallback, string identifierName = null)
        {
            ServiceFactoryStorage.Register(getInstanceCallback, identifierName);
        }

        public void UnRegister(string identifierName = null)
        {
            ServiceFactoryStorage.UnRegister<TIServiceFactory>(identifierName);
        }

    }
}
