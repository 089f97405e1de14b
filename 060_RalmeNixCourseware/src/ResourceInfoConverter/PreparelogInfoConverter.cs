/*
 * Maps a PrepareLogInfo into a ResourceInfo. Id and No both take the preparelog id, the hot type
 * is looked up from the sub content type, and the file format is looked up from the format
 * extension, both through the business factory's resource type service. Returns null for any other
 * input type.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using MelroRex.LaunchUtils;
using System;
using System.Reflection;

namespace RalmeNix.Courseware.ResourceInfoConverter
{
    public class PreparelogInfoConverter : IResourceInfoConverter
    {
        #region IResourceInfoConverter 成员

        public Type GetBeforeConvertType()
        {
            return typeof(PrepareLogInfo);
        }

        public ResourceInfo Convert(object value)
        {
            var prepareLogInfo = value as PrepareLogInfo;
            if (prepareLogInfo == null) return null;
            var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
            // No address is built here: UriInfo is non-stream with Uri left unset. Encryption is
            // always marked as not needing decryption, so callers must supply any URI themselves.
            return new ResourceInfo()
            {
                ResourceDetails = null,
                Id = prepareLogInfo.preparelogId,
                No = prepareLogInfo.preparelogId,
                Title = prepareLogInfo.preparelogName,
                SubContentType = prepareLogInfo.subContentType,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = prepareLogInfo.format,
                    TypeHot = resourceTypeService.GetHotTypeBySubContentType(prepareLogInfo.subContentType),
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(prepareLogInfo.format),

                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                },
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption(),
                }
            };
        }

        #endregion

        public void Dispose()
        {
          
        }
    }
}
