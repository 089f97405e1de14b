/*
 * Factory exposing the resource center service as a property and the upload-file check service
 * through a method.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ResourceCenter
{
    public interface IResourceCenterServiceFactory : IServiceFactoryBase
    {
        IResourceCenterService ResourceCenterService { get; }

        IUpLoadFileCheckService GetUpLoadFileService();
    }
}
