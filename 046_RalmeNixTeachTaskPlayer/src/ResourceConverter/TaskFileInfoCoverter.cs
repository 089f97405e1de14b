/*
 * Converts a TaskFileInfo into a ResourceInfo for resource playback, copying its id, number,
 * title, encryption state, type details and stream flag. The playable URI is resolved from the
 * first source that applies. The first source is an attachment whose type is "1". The next is the
 * first real file in the content info fetched from the server. The last is the task file's own
 * FileUrl and FileId. The server request is made only when no such attachment exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using RalmeNix.JsonModel.Task.CommonModel;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.TeachTaskPlayer.ResourceConverter
{
    public class TaskFileInfoCoverter : IResourceInfoConverter
    {
        /// <summary>
        /// The converter holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Any value that is not a TaskFileInfo, including null, yields null.
        /// </summary>
        public ResourceInfo Convert(object value)
        {
            var oriResource = value as TaskFileInfo;
            if (oriResource == null)
            {
                return null;
            }
            // An empty SubContentType maps to HotType.FirstDefault; otherwise the resource type
            // service resolves the hot type.
            var resourceHotType =
                String.IsNullOrEmpty(oriResource.SubContentType)
                    ? AddinService.Enum.Resource.HotType.FirstDefault
                    : BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(oriResource.SubContentType.ToString(System.Globalization.CultureInfo.InvariantCulture));
            var addInfo = new ResourceAddInfo();
            // ResourceDetails starts null and is filled only after a successful content-info
            // request. The extension comes from Format when it is set, or from FileUrl when Format
            // is empty, and that same extension picks TypeFile.
            var oriRe = new ResourceInfo
            {
                Id = oriResource.ContentId,
                No = oriResource.ContentNo,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetANewStatus(oriResource.EncryptStates), ContentKey = oriResource.ContentKey },
                ResourceDetails = null,
                Title = oriResource.ContentName,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = String.IsNullOrEmpty(oriResource.Format)
                        ? FileUtils.GetFileExtNonePoint2(oriResource.FileUrl)
                        : oriResource.Format,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService()
                        .GetFormatTypeByExt(String.IsNullOrEmpty(oriResource.Format)
                            ? FileUtils.GetFileExtNonePoint2(oriResource.FileUrl)
                            : oriResource.Format),
                    TypeHot = resourceHotType
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = oriResource.IsStream,
                    Md5Code = oriResource.Md5Code
                },
                SubContentType = oriResource.SubContentType
            };
            // A null attachment list is treated as empty, so a missing list simply moves on to the
            // server lookup.
            TaskAttachmentFileInfo attachFile =
                (oriResource.AttachmentFileInfos
                    ?? new List<TaskAttachmentFileInfo>()).FirstOrDefault(
                        a => a.type == "1");
            if (attachFile != null)
            {
                // "1" marks a streamed attachment. The Uri becomes a stream URI built from
                // streamUrl and the attachment's format type, and RemoteUri points at localPath.
                // In this branch Md5Code keeps the task file's value.
                if (attachFile.isStreamFile == "1")
                {
                    AddinService.Enum.Resource.FormatType tType =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(attachFile.format);
                    oriRe.UriInfo.IsStream = true;
                    oriRe.UriInfo.Uri =
                        ServerUriService.GetStreamUri(string.Empty, attachFile.streamUrl,
                            tType);
                    oriRe.UriInfo.RemoteUri =
                        ServerUriService.GetServerUriByRelativePathOrFileId(attachFile.localPath, null);
                }
                else
                {
                    // For a non-stream attachment, RemoteUri is not assigned here.
                    oriRe.UriInfo.IsStream = false;
                    oriRe.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(attachFile.localPath, null);
                }
                
            }
            else
            {
                // The content is looked up on the server by the task file's ContentId.
                var request = new GetContentInfoReq
                                  {
                                      contentId = oriResource.ContentId
                                  };
                GetContentInfoResp response;
                if (
                    BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(request, out response, true))
                {
                    // The raw response is kept as ResourceDetails even when its content turns out
                    // to be null. In that case the URI fields keep the values set above.
                    oriRe.ResourceDetails = response;
                    if (response != null && response.content != null)
                    {
                        ContentFile mainFile = null;
                        if (response.content.fileList!=null)
                        {
                            foreach (var file in response.content.fileList)
                            {
                                // The first non-null entry whose type string equals the RealFile
                                // enum's string form is taken as the main file.
                                if (file!=null && file.type==EnumUtils.EnumToString(FileTypeEnum.RealFile))
                                {
                                    mainFile = file;
                                    break;
                                }
                            }
                        }
                        if (mainFile!=null)
                        {
                            if (mainFile.isStreamFile == EnumUtils.EnumToString(StreamFileEnum.Stream))
                            {
                                AddinService.Enum.Resource.FormatType tType =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(mainFile.format);
                                oriRe.UriInfo.IsStream = true;
                                oriRe.UriInfo.Uri =
                                    ServerUriService.GetStreamUri(string.Empty, mainFile.streamUrl,
                                        tType);
                                oriRe.UriInfo.RemoteUri =
                                    ServerUriService.GetServerUriByRelativePathOrFileId(mainFile.localPath, null);
                            }
                            else
                            {
                                oriRe.UriInfo.IsStream = false;
                                oriRe.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(mainFile.localPath, null);
                            }
                            // Unlike the attachment branch, the server file's MD5 replaces the one
                            // copied from the task file.
                            oriRe.UriInfo.Md5Code = mainFile.fileMd5;
                        }
                        else
                        {
                            // With no real file listed, the URI falls back to the task file's
                            // FileUrl and FileId. A streamed file also gets a RemoteUri built with
                            // the Flv format, whatever its actual format.
                            oriRe.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(oriResource.FileUrl, oriResource.FileId);
                            if (oriResource.IsStream)
                            {
                                oriRe.UriInfo.RemoteUri = ServerUriService.GetStreamUri(oriResource.FileUrl,
                                                                                        oriResource.FileId,
                                                                                        AddinService.Enum.Resource.
                                                                                            FormatType.Flv);
                            }
                        }
                        
                    }
                }
                else
                {
                    // When the request fails, the same FileUrl/FileId fallback as the no-real-file
                    // case is used.
                    oriRe.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(oriResource.FileUrl, oriResource.FileId);
                    if (oriResource.IsStream)
                    {
                        oriRe.UriInfo.RemoteUri = ServerUriService.GetStreamUri(oriResource.FileUrl,
                                                                                oriResource.FileId,
                                                                                AddinService.Enum.Resource.
                                                                                    FormatType.Flv);
                    }
                }
            }
            return oriRe;
        }

        public Type GetBeforeConvertType()
        {
            // Reports TaskFileInfo as the only input type this converter accepts.
            return typeof(TaskFileInfo);
        }
    }
}
