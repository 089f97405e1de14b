/*
 * Hands out the plug-in's services. Every getter builds a new instance on each call, so callers
 * never share instance fields. GetResourceFlowService returns the ResourceFlowServiceImpl
 * subclass, not the empty base ResourceFlowService.
 */
using AddinService.Interface.ResourceFlow;
using AddinService.Interface.ResourceFlow.Service;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourceFlow.Services;

namespace RalmeNix.ResourceFlow
{
    internal class ResourceFlowFactory : IResourceFlowFactory, IServiceFactoryBase
    {
        public IResourceFlowService GetResourceFlowService()
        {
            return new ResourceFlowServiceImpl();
        }

        public IResourceInfoService ResourceInfoService()
        {
            return new ResourceInfoService();
        }

        public IWebResourceService GetWebResourceService()
        {
            return new WebResourceService();
        }

        public IResourceDetailsService GetResourceDetailsService()
        {
            return new ResourceDetailsService();
        }

        public IOfflinePictureProvider GetOfflinePictureProvider()
        {
            return new OfflinePictureProviderService();
        }
    }
}
