/*
 * Gives callers one entry point to the addin and messaging services. Each method builds a fresh
 * wrapper that forwards to static storage: factory callbacks go to ServiceFactoryStorage, parsed
 * manifests to ManifestStorage, and the messenger is one static instance. So separate CoreFactory
 * objects and the services they return all see the same state.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Core.Services.Addin;
using RalmeNix.Core.Services.Message;

namespace RalmeNix.Core
{
    public class CoreFactory
    {
        private CoreFactory()
        {
            
        }

        /// <summary>
        /// Each call returns a new object, which is harmless because the object holds no state of
        /// its own.
        /// </summary>
        public static CoreFactory GetInstance()
        {
            return new CoreFactory();
        }

        //Addin registe
        public void RegisterServiceFactory<TIServiceFactory>(System.Func<TIServiceFactory> getInstanceCallback, string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            IServiceFactoryRegister<TIServiceFactory> registerInstance = new ServiceFactoryRegister<TIServiceFactory>();
            registerInstance.Register(getInstanceCallback, identifierName);
        }

        public void UnRegisterServiceFactory<TIServiceFactory>(string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            IServiceFactoryRegister<TIServiceFactory> registerInstance = new ServiceFactoryRegister<TIServiceFactory>();
            registerInstance.UnRegister(identifierName);
        }

        /// <summary>
        /// Without an identifierName, a missing factory can make the storage load and start the
        /// matching addin before it retries the lookup.
        /// </summary>
        public TIServiceFactory GetServiceFactory<TIServiceFactory>(string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            IServiceFactoryProvider<TIServiceFactory> registerInstance = new ServiceFactoryProvider<TIServiceFactory>();
            return registerInstance.GetServiceFactory(identifierName);
        }

        public IAddinLoadService GetAddinLoader()
        {
            return new AddinLoadService();
        }

        public IManifestMetaProvideService ManifestMetaProvide()
        {
            return new ManifestMetaProvideService();
        }

        //Message function

        public IMessangerService GetMessangerService()
        {
            return new MessangerService();
        }
    }
}
