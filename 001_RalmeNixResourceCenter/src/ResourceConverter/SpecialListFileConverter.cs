/*
 * Converts a topic resource object into a ResourceInfo. Hot type and file type come from the
 * resource type service, and the URI is built from the object's local path or id. Input of any
 * other type gives null. GetBeforeConvertType reports resourceObjectInfo as the accepted type.
 */
using System;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.ResourceOperate.getResourceForTheme;

namespace RalmeNix.ResourceCenter.ResourceConverter
{
    ///<summary>
    ///专题资源的平台与LS之间的转换器
    ///</summary>
    internal class SpecialListFileConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            resourceObjectInfo info = value as resourceObjectInfo;
            if (info == null)
            {
                return null;
            }

            var addInfo = new ResourceAddInfo();
            ResourceInfo curResource = new ResourceInfo
            {
                AuthorId = info.creatorId,
                Id = info.resourceObjectId,
                No = info.fileCode,
                AddInfo = addInfo
            };
            curResource.EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetANewStatus(info.isEncrypt), ContentKey = info.contentKey };
            curResource.ResourceDetails = null;
            curResource.Title = info.resourceObjectName;
            // The hot type is looked up from subContentType as given, with no string conversion or
            // null test first.
            curResource.TypeInfo = new ResourceTypeInfo()
            {
                TypeHot = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(info.subContentType),
                TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(info.format),
                FileExtension = info.format
            };
            // IsStream is always false for topic resources, and the empty Uri set here is replaced
            // below.
            curResource.UriInfo = new ResourceUriInfo() { IsStream = false, Uri = "" };
            curResource.SubContentType = info.subContentType;
            // The URI is resolved from localPath, with resourceObjectId passed as the file id. No
            // RemoteUri is set.
            curResource.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(info.localPath, info.resourceObjectId);
            return curResource;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(resourceObjectInfo);
        }

        public void Dispose()
        {
        }
    }
}
