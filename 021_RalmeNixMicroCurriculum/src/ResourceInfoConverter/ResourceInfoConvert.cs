/*
 * Turns a micro-course resource JSON object into the framework's ResourceInfo. It gets the hot and
 * format types from the resource-type service, picks the first real-file entry from the file list
 * to decide streaming and build the URI, and maps the other fields directly. GetBeforeConvertType
 * names the one input type accepted; any other input gives null.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public.Enum;
using System;
using System.Globalization;

namespace RalmeNix.MicroCurriculum.ResourceInfoConverter
{
    public class ResourceInfoConvert : IResourceInfoConverter
    {
        #region IResourceInfoConvert 成员

        public ResourceInfo Convert(object value)
        {
            if (value == null)
            {
                return null;
            }

            if (value is JsonModel.MicroCurriculum.Resource)
            {
                var resource = value as JsonModel.MicroCurriculum.Resource;
                // subContentType is formatted with the invariant culture, so the lookup key does
                // not depend on the current culture's number formatting.
                HotType hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType.ToString(CultureInfo.InvariantCulture));

                ResourceAddInfo addInfo = new ResourceAddInfo();

                JsonModel.MicroCurriculum.File mediaFileInfo = null;
                // A null fileList leaves mediaFileInfo null, which later means IsStream is false
                // and no Uri is set.
                if (resource.fileList != null)
                {
                    //媒体文件
                    var fileId = MelroRex.LaunchUtils.EnumUtils.EnumToString(FileTypeEnum.RealFile);
                    foreach (var fileItem in resource.fileList)
                    {
                        // Only the first entry whose fileType matches the real-file code is used;
                        // later matches are ignored.
                        if (fileItem.fileType == fileId)
                        {
                            mediaFileInfo = fileItem;
                            break;
                        }
                    }
                }

                // Encryption counts as successful only when encryptStates equals the
                // encrypt-succeeded code; any other value, null included, gives the not-decrypted
                // status. ResourceDetails stays null here.
                ResourceInfo info = new ResourceInfo
                {
                    No = resource.resourceCode,
                    Id = resource.resourceId,
                    AddInfo = addInfo,
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = (resource.encryptStates == MelroRex.LaunchUtils.EnumUtils.EnumToString(EncryptStateEnum.EncryptSucceed)) ? ResourceEncryptStatus.GetSuccessDecryption() : ResourceEncryptStatus.GetNotDecryption(),
                        ContentKey = resource.contentKey,//contentKey
                    },
                    ResourceDetails = null,
                    Title = resource.resourceName,
                    TypeInfo = new ResourceTypeInfo
                    {
                        FileExtension = resource.format,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format),
                        TypeHot = hotType,
                    },
                    UriInfo = new ResourceUriInfo()
                    {
                        IsStream = mediaFileInfo != null ? (mediaFileInfo.isStreamFile == MelroRex.LaunchUtils.EnumUtils.EnumToString(BooleanEnum.True)) : false
                    },
                    SubContentType = resource.subContentType,
                };

                // SLIDE formats are reported as Ppt after the lookup, so consumers treat the two
                // the same way.
                if (info.TypeInfo.TypeFile == FormatType.SLIDE)
                {
                    //幻灯片处理为ppt
                    info.TypeInfo.TypeFile = FormatType.Ppt;
                }

                if (mediaFileInfo != null)
                {
                    if (info.UriInfo.IsStream)
                    {
                        FormatType fType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resource.format);
                        // For streams the format is looked up again from the raw extension, so
                        // SLIDE is passed here rather than the Ppt replacement.
                        info.UriInfo.Uri = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.GetStreamUri(string.Empty, mediaFileInfo.filePath, fType);
                    }
                    else
                    {
                        // Non-stream files resolve filePath against the server as a relative path
                        // or a file id.
                        info.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(mediaFileInfo.filePath);
                    }
                }
                return info;
            }
            return null;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(JsonModel.MicroCurriculum.Resource);
        }
        #endregion

        #region IResourcePart 成员

        public void Dispose()
        {

        }

        #endregion
    }
}
