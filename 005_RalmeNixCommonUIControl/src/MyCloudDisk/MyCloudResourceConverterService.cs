/*
 * Copies a cloud-disk Resource into the getResourceList.resource model that the resource loader
 * accepts, field by field. It is a one-way conversion and creates a new object on each call.
 */
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.ResourceOperate;
using getResourceList = RalmeNix.JsonModel.ResourceOperate.getResourceList;

namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    /// <summary>
    /// 云盘资源信息转换器；云盘模型为状态均为string
    /// 公共模型使用int状态。
    /// </summary>
    public class MyCloudResourceConverterService
    {
        public getResourceList.resource CloudResourceConverterToResource(Resource cloudResource)
        {
            // A null input yields null instead of an empty resource.
            if (cloudResource == null) return null;
            getResourceList.resource resource = new getResourceList.resource();
            resource.folderId = cloudResource.folderId;
            // Several fields are renamed along the way, for example resourceId becomes resourcesId
            // and contentNo becomes resourceCode.
            resource.resourcesId = cloudResource.resourceId;
            resource.resourceCode = cloudResource.contentNo;
            resource.resourcesName = cloudResource.resourceName;
            resource.contentKey = cloudResource.contentKey;
            resource.isEncrypt = cloudResource.isEncrypt;
            resource.fileId = cloudResource.fileId;
            resource.format = cloudResource.format;
            resource.resourcesName = cloudResource.resourceName;
            resource.fileUrl = cloudResource.fileUrl;
            resource.isStreamFile = cloudResource.isStreamFile;
            resource.subContentType = cloudResource.subContentType;
            resource.resourcesType = cloudResource.resourceType;
            resource.fileMd5 = cloudResource.fileMd5;
            // String fields are assigned directly, so the new resource shares those references
            // with the source.
            return resource;
        }
    }
}
