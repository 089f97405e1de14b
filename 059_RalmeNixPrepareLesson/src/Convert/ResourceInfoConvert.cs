/*
 * Turns a prepare-lesson Resource model into the host's ResourceInfo. It copies the code, id, name
 * and format, then maps the encrypt state and sub-content type through the resource type service.
 * It picks the first file marked as a real file and builds the resource URI from it, either as a
 * stream URI or as a server URI. GetBeforeConvertType reports Resource as the input type, and any
 * other input, null included, yields null.
 */
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.PrepareLesson;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using System;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.PrepareLesson.Convert
{
    /// <summary>
    /// 备课资源信息转换类
    /// </summary>
    internal class ResourceInfoConvert : IResourceInfoConverter
    {
        #region 函数

        /// <summary>
        /// 资源信息转化成ResourceInfo
        /// </summary>
        /// <param name="value">资源信息</param>
        /// <returns>转化后ResourceInfo</returns>
        public ResourceInfo Convert(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Resource)
            {
                Resource resource = (Resource)value;
                var addInfo = new ResourceAddInfo();
             
               // The sub-content type is formatted with the invariant culture, so the lookup key
               // is the same on any machine locale.
               var resourceHotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType.ToString(System.Globalization.CultureInfo.InvariantCulture));

                File fileInfo = null;
                // Only the first file whose fileType equals the RealFile enum string is kept. If
                // fileList is null or holds no such file, fileInfo stays null, IsStream is false
                // and the URI is never set.
                if (resource.fileList != null)
                {
                    foreach (var file in resource.fileList)
                    {
                        if (file.fileType == EnumUtils.EnumToString(JsonModel.Enum.FileTypeEnum.RealFile))
                        {
                            fileInfo = file;

                            break;
                        }
                    }
                }

                // EncryptState is success-decryption only when encryptStates equals the Success
                // enum string; any other value, null included, maps to not-decrypted.
                // ResourceDetails is left null by this converter.
                ResourceInfo resourceInfo = new ResourceInfo()
                {
                    No = resource.resourceCode,
                    Id = resource.resourceId,
                    AddInfo = addInfo,
                    EncryptInfo = new ResourceEncryptInfo()
                    {
                        EncryptState = resource.encryptStates == EnumUtils.EnumToString(JsonModel.Public.Enum.EncryptStateEnum.Success) ? ResourceEncryptStatus.GetSuccessDecryption() : ResourceEncryptStatus.GetNotDecryption(),
                        ContentKey = resource.contentKey
                    },
                    ResourceDetails = null,
                    Title = resource.resourceName,
                    TypeInfo = new ResourceTypeInfo()
                    {
                        FileExtension = resource.format,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format),
                        TypeHot = resourceHotType
                    },
                    UriInfo = new ResourceUriInfo()
                    {
                        IsStream = fileInfo != null && fileInfo.isStreamFile == EnumUtils.EnumToString(JsonModel.Public.Enum.BooleanEnum.True) ? true : false

                    },
                    SubContentType=resource.subContentType
                };
                // An AModel format type is rewritten to A2Model. The stream branch below does its
                // own lookup by extension, so it is passed AModel rather than this rewritten
                // value.
                if (resourceInfo.TypeInfo.TypeFile == AddinService.Enum.Resource.FormatType.AModel)
                {
                    resourceInfo.TypeInfo.TypeFile = AddinService.Enum.Resource.FormatType.A2Model;
                }
                if (fileInfo != null)
                {
                    // A stream file gets its URI from GetStreamUri with an empty first argument,
                    // the file path and the format type. Any other file has its path resolved as a
                    // relative path or a file id.
                    if (resourceInfo.UriInfo.IsStream)
                    {
                        AddinService.Enum.Resource.FormatType type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                        resourceInfo.UriInfo.Uri = ServerUriService.GetStreamUri(string.Empty, fileInfo.filePath, type);
                    }
                    else
                    {
                        resourceInfo.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(fileInfo.filePath);
                    }
                }
               
                return resourceInfo;
            }
            return null;
        }

        /// <summary>
        /// 返回转化的类型
        /// </summary>
        /// <returns>转化的类型</returns>
        public Type GetBeforeConvertType()
        {
            return typeof(Resource);
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
