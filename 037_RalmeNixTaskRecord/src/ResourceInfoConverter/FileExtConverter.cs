/*
 * Converts a FileExt attachment record into a ResourceInfo for the resource flow. It works out the
 * extension, the hot type (from subContentType via the resource type service, defaulting to
 * FileAddthingsAttach), whether the file is streamed, the URI from ServerUriService, and the
 * decryption state, then applies two adjustments to the built object. Input that is not a FileExt
 * gives null, and so does any exception during conversion; exceptions are logged at Info level.
 */
using System;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.TaskRecord;

using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;

namespace RalmeNix.TaskRecord.ResourceInfoConverter
{
    
    /// <summary>
    /// GetBeforeConvertType declares FileExt as the accepted input, and Dispose holds nothing to
    /// release.
    /// </summary>
    public class FileExtConverter : IResourceInfoConverter
    {
        public void Dispose()
        {
        }

        public ResourceInfo Convert(object value)
        {
            try
            {
                FileExt resourceStreamInfo = value as FileExt;
                if (resourceStreamInfo == null)
                {
                    return null;
                }

                //文件后缀
                string format = FileUtils.GetFileExtNonePoint(resourceStreamInfo.fileType);

                //文件类型
                HotType hotType = HotType.FileAddthingsAttach;
                if (!string.IsNullOrEmpty(resourceStreamInfo.subContentType))
                {
                    hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resourceStreamInfo.subContentType);
                }

                //是否流化
                bool isStream = !string.IsNullOrEmpty(resourceStreamInfo.isStreamFile) && resourceStreamInfo.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True);
                // isStream is true only when isStreamFile equals the string EnumUtils produces for
                // BooleanEnum.True; an empty or any other value selects a server URI instead of a
                // stream URI.
                string filePath;
                FormatType fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(format);
                // localPath, when present, replaces fileUrl as the path handed to
                // ServerUriService, and fileId is passed in both cases.
                if (string.IsNullOrEmpty(resourceStreamInfo.localPath))
                {
                    filePath = isStream
                    ? ServerUriService.GetStreamUri(resourceStreamInfo.fileId, resourceStreamInfo.fileUrl, fileType)
                    : ServerUriService.GetServerUriByRelativePathOrFileId(resourceStreamInfo.fileUrl,resourceStreamInfo.fileId);
                }
                else
                {
                    filePath = isStream
                   ? ServerUriService.GetStreamUri(resourceStreamInfo.fileId, resourceStreamInfo.localPath, fileType)
                   : ServerUriService.GetServerUriByRelativePathOrFileId(resourceStreamInfo.localPath, resourceStreamInfo.fileId);
                }
                //加密信息
                ResourceEncryptInfo encryptInfo = new ResourceEncryptInfo();
                // The key is kept only when contentkey is set and the extension read from fileUrl
                // is dcf, even when localPath supplied the URI; otherwise the state is not
                // decrypted and no key is stored.
                if (!string.IsNullOrEmpty(resourceStreamInfo.contentkey) &&
                    FileUtils.GetFileExtNonePoint(resourceStreamInfo.fileUrl) == "dcf")
                {
                    encryptInfo.EncryptState = ResourceEncryptStatus.GetSuccessDecryption();
                    encryptInfo.ContentKey = resourceStreamInfo.contentkey;
                }
                else
                {
                    encryptInfo.EncryptState = ResourceEncryptStatus.GetNotDecryption(); 
                }

                // TypeFile is looked up again from the same extension, so it equals fileType
                // computed above.
                ResourceInfo resourceInfo = new ResourceInfo
                {
                    Id = resourceStreamInfo.resourceId,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeHot = hotType,
                        FileExtension = format,
                        TypeFile =
                            BusinessFactory.GetInstance()
                                .GetResourceTypeService()
                                .GetFormatTypeByExt(format)
                    },
                    EncryptInfo = encryptInfo,
                    Title = resourceStreamInfo.fileName,
                    UriInfo = new ResourceUriInfo {IsStream = isStream, Uri = filePath}
                };

                #region 转换逻辑
                // An ImageLink format has its file type cleared to None and its hot type replaced
                // by FileAddthingsNolinkUrl, whatever subContentType gave.
                if (resourceInfo.TypeInfo.TypeFile == FormatType.ImageLink)
                {
                    resourceInfo.TypeInfo.TypeFile = FormatType.None;
                    resourceInfo.TypeInfo.TypeHot = HotType.FileAddthingsNolinkUrl;
                }

                // For horizon-line-mark items the Id becomes fileId instead of resourceId.
                if (resourceInfo.TypeInfo.TypeHot==HotType.FileAddthingsHorizonLineMark)
                {
                    resourceInfo.Id = resourceStreamInfo.fileId;
                }
                #endregion 

                return resourceInfo;
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so callers see only a null result.
                Log.Write(Log.LogType.Info, ex.ToString(), "文件转换异常");
                return null;
            }
        }

        public Type GetBeforeConvertType()
        {
            return typeof (FileExt);
        }
    }
}
