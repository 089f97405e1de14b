/*
 * Converts a platform resource list entry into a ResourceInfo that includes its folder id, and
 * fills in encryption, type and URI details. It follows the cloud Resource conversion field by
 * field, but reads resourcesId, resourcesName, creator and resourcesType. Type lookups go through
 * the resource type service from BusinessFactory, and URIs through ServerUriService.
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
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.ResourceConverter
{
    ///<summary>
    ///富文本资源的平台与LS之间的转换器
    ///</summary>
    public class ResourceConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            resource resource = value as resource;

            // A missing subContentType gives null, because the hot type lookup below needs its
            // invariant string form.
            if (resource == null || resource.subContentType == null)
            {
                return null;
            }

            // The hot type comes from the sub content type text, while TypeFile below comes from
            // the file extension held in format.
            var subContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType.ToString(CultureInfo.InvariantCulture));

            var addInfo = new ResourceAddInfo();
            // IsStream holds only when isStreamFile matches the text of BooleanEnum.True, and
            // IsSynced holds when UnSyncTimes is zero or less. Uri is filled in after the object
            // is built.
            ResourceInfo curResource = new ResourceInfo
            {
                FolderId = resource.folderId,
                AuthorId = resource.creator,
                Id = resource.resourcesId,
                No = resource.contentNo,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetANewStatus(resource.isEncrypt),
                    ContentKey = resource.contentKey
                },
                ResourceDetails = null,
                Title = resource.resourcesName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = resource.format,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format),
                    TypeHot = subContentType
                },
                UriInfo = new ResourceUriInfo() { IsStream = resource.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True), Md5Code = resource.fileMd5 },
                SubContentType = resource.subContentType,
                IsSynced = resource.UnSyncTimes <= 0
            };
            // Streamed files get a URI from fileId, streamUrl and the format type. Other files
            // resolve fileUrl or fileId to a server URI.
            if (curResource.UriInfo.IsStream)
            {
                var streamFormat = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                curResource.UriInfo.Uri =
                    ServerUriService.GetStreamUri(resource.fileId, resource.streamUrl, streamFormat);
            }
            else
            {
                curResource.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
            }
            // RemoteUri takes the server URI in both branches.
            curResource.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
            curResource.ResourceType = resource.resourcesType;
            return curResource;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(resource);
        }

        public void Dispose()
        {
        }
    }
}
