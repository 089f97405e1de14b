/*
 * Factory for resource-flow services: the flow runner, ResourceInfo conversion, web resources,
 * resource details and offline preview pictures. ResourceInfoService is the only one without a Get
 * prefix.
 */
using AddinService.Interface.ResourceFlow.Service;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ResourceFlow
{
    public interface IResourceFlowFactory : IServiceFactoryBase
    {
        IResourceFlowService GetResourceFlowService();
        IResourceInfoService ResourceInfoService();
        IWebResourceService GetWebResourceService();
        IResourceDetailsService GetResourceDetailsService();
        IOfflinePictureProvider GetOfflinePictureProvider();
    }
}
