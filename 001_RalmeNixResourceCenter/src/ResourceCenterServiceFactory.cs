using AddinService.Interface.ResourceCenter;
using RalmeNix.ResourceCenter.Service;

namespace RalmeNix.ResourceCenter
{
    /// <summary>
    /// CoreService.ResourceCenterFactory: the resource centre service and the upload file checker.
    /// </summary>
    class ResourceCenterServiceFactory : IResourceCenterServiceFactory
    {
        public IResourceCenterService ResourceCenterService
        {
            get { return new Service.ResourceCenterService(); }
        }

        public IUpLoadFileCheckService GetUpLoadFileService()
        {
            return new UpLoadFileCheckService();
        }
    }
}
