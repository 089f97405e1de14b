/*
 * Converts a cloud-disk Resource object from the platform into the add-in's ResourceInfo. The hot
 * type and file type come from the resource type service, and the local and remote URIs come from
 * ServerUriService. GetBeforeConvertType reports Resource as the accepted input type, and Dispose
 * has nothing to release.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.ResourceConverter
{
    ///<summary>
    ///富文本资源的平台与LS之间的转换器
    ///</summary>
    public class CloudResourceConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            Resource resource = value as Resource;

            // Returns null for input that is not a Resource and for resources without a
            // subContentType, because the hot type lookup below needs its invariant string form.
            if (resource == null || resource.subContentType == null)
            {
                return null;
            }
            var subContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType.ToString(CultureInfo.InvariantCulture));

            var addInfo = new ResourceAddInfo();
            // IsStream is true only when isStreamFile equals the string form of BooleanEnum.True.
            // IsSynced is true when UnSyncTimes is zero or negative. Uri is left unset here and
            // filled in below.
            ResourceInfo curResource = new ResourceInfo
            {
                AuthorId = resource.creatorId,
                Id = resource.resourceId,
                No = resource.contentNo,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetANewStatus(resource.isEncrypt), ContentKey = resource.contentKey },
                ResourceDetails = null,
                Title = resource.resourceName,
                TypeInfo = new ResourceTypeInfo() { FileExtension = resource.format, TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format), TypeHot = subContentType },
                UriInfo = new ResourceUriInfo() { IsStream = resource.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True), Md5Code = resource.fileMd5 },
                SubContentType = resource.subContentType,
                IsSynced = resource.UnSyncTimes <= 0
            };
            // Streamed resources get a stream URI built from fileId, streamUrl and the format type
            // looked up from the extension. Other resources get a server URI from fileUrl or
            // fileId.
            if (curResource.UriInfo.IsStream)
            {
                var streamType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                curResource.UriInfo.Uri =
                    ServerUriService.GetStreamUri(resource.fileId, resource.streamUrl, streamType);
            }
            else
            {
                curResource.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
            }
            // RemoteUri takes the server URI whatever the stream flag is, so a streamed resource
            // carries both a stream Uri and a server RemoteUri.
            curResource.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
            curResource.ResourceType = resource.resourceType;
            return curResource;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(Resource);
        }

        public void Dispose()
        {
        }
    }
}
