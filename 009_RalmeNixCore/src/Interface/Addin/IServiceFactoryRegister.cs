/*
 * Write side of the factory registry: adds or removes a callback that produces a factory, keyed by
 * interface type or by identifier.
 */
using System;

namespace RalmeNix.Core.Interface.Addin
{
    public interface IServiceFactoryRegister<TIServiceFactory> where TIServiceFactory : IServiceFactoryBase
    {
        void Register(Func<TIServiceFactory> getInstanceCallback, string identifierName = null);

        void UnRegister(string identifierName = null);
    }
}
