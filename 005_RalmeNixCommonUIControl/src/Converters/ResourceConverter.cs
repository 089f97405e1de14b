/*
 * Maps one server resource-list record into the app's ResourceInfo model, so the resource flow can
 * handle items fetched from the list service. Type information comes from the resource type
 * service twice: the hot type from subContentType and the file type from the format extension. The
 * playable address is then chosen by the stream flag, while RemoteUri is always the server address
 * built from fileUrl or fileId.
 */
using System;
using System.Globalization;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using getResourceList = RalmeNix.JsonModel.ResourceOperate.getResourceList;
using MelroRex.LaunchUtils;
using IResourceInfoConverter = AddinService.Interface.ResourceFlow.Component.IResourceInfoConverter;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.CommonUIControl.Converters
{
    public class ResourceConverter : IResourceInfoConverter
    {
        public void Dispose()
        { }


        public ResourceInfo Convert(object value)
        {
            var resource = value as getResourceList.resource;
            // Records of another type, or with no subContentType, give null, because the hot type
            // lookup below needs that value.
            if (null == resource || resource.subContentType == null)
            {
                return null;
            }

            var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType.ToString(CultureInfo.InvariantCulture));
            var addInfo = new ResourceAddInfo();
            // isStreamFile is text and counts as streaming only when it equals the string form of
            // BooleanEnum.True. IsSynced holds when UnSyncTimes is zero or below, so 0 or -1 give
            // true and 2 gives false.
            var info = new ResourceInfo
            {
                AuthorId = resource.creator,
                Id = resource.resourcesId,
                No = resource.contentNo,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetANewStatus(resource.isEncrypt),
                    ContentKey=resource.contentKey
                },
                ResourceDetails = null,
                Title = resource.resourcesName,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = resource.format,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format),
                    TypeHot = hotType
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = resource.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True),
                    Md5Code = resource.fileMd5
                },
                SubContentType = resource.subContentType,
                IsSynced = resource.UnSyncTimes <= 0
            };

            // Streamed files get a stream address built from fileId, streamUrl and the format's
            // file type. Other files use the same server address that RemoteUri receives below.
            if (info.UriInfo.IsStream)
            {
                var fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                info.UriInfo.Uri = ServerUriService.GetStreamUri(resource.fileId, resource.streamUrl, fileType);
            }
            else
            {
                info.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
            }
            info.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);

            return info;
        }

        /// <summary>
        /// Tells callers which input type Convert accepts.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(getResourceList.resource);
        }
    }
}
