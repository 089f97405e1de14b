/*
 * Converts a StorageResource into a ResourceInfo. The creator, id and resource code fill the
 * identity fields, and the string flags isEncrypt and isStreamFile are compared with the text of
 * BooleanEnum.True. The file format and hot type are looked up from format and subContentType
 * through the resource type service. The URI is filled in afterwards from localPath, as either a
 * stream URI or a server URI.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.Courseware.ResourceInfoConverter
{
    public class StorageResourceConverter : IResourceInfoConverter
    {
        #region IResourceInfoConverter 成员

        public ResourceInfo Convert(object value)
        {
            var resource = value as StorageResource;
            if (resource == null) return null;

            // An encrypted resource is given the successful-decryption status together with its
            // contentKey. Any other isEncrypt value means no decryption.
            var resourceInfo = new ResourceInfo()
            {
                AuthorId = resource.creatorId,
                Id = resource.storageResourceId,
                No = resource.resourceCode,
                EncryptInfo = new ResourceEncryptInfo()
                {
                    ContentKey = resource.contentKey,
                    EncryptState = resource.isEncrypt == EnumUtils.EnumToString((BooleanEnum)BooleanEnum.True) ? ResourceEncryptStatus.GetSuccessDecryption() : ResourceEncryptStatus.GetNotDecryption()
                },
                ResourceDetails = null,
                Title = resource.storageResourceName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = resource.format,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format),
                    TypeHot = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType)
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = resource.isStreamFile == EnumUtils.EnumToString((BooleanEnum)BooleanEnum.True),                     
                }
            };

            // IsStream must already be set here because it picks the URI builder. Streams also
            // need the file id and the format looked up from format. An empty localPath leaves Uri
            // unset in both branches.
            if (resourceInfo.UriInfo.IsStream)
            {
                if (!string.IsNullOrEmpty(resource.localPath))
                {
                    var type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                    resourceInfo.UriInfo.Uri = ServerUriService.GetStreamUri(resource.fileId, resource.localPath, type);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(resource.localPath))
                {
                    resourceInfo.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(resource.localPath);
                }
            }

            resourceInfo.SubContentType = resource.subContentType;
            return resourceInfo;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(StorageResource);
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
