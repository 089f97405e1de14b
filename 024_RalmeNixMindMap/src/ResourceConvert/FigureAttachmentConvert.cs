/*
 * Turns an image attachment record of a topic into a ResourceInfo. It first fills the ResourceInfo
 * from the attachment's own fields. For server attachments (type 1) it then asks the content-info
 * JSON service for the full record, and when that record lists a real-file entry it overwrites the
 * URI, stream flag and MD5 from it. If the request returns false, or the returned content lists no
 * real file, the URI is rebuilt from remoteUrl plus fileId. Input of any other type yields null.
 */
using System;
using RalmeNix.MindMap.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.EventHandler.Resource;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.MindMap.ResourceConvert
{
    /// <summary>
    /// 思维导图的图片文件转换类
    /// </summary>
    public class FigureAttachmentConvert : IResourceInfoConverter, IResourcePart, IDisposable
    {
        #region IResourceInfoConverter 成员

        public void Dispose()
        {
            
        }

        public ResourceInfo Convert(object value)
        {
            FigureAttachmentInfo figureAttachmentInfo = value as FigureAttachmentInfo;
            if (figureAttachmentInfo == null) return null;

            // Computed for every attachment, local ones included, from remoteUrl; server
            // attachments may replace it below.
            string uri = ServerUriService.GetServerUriByRelativePathOrFileId(figureAttachmentInfo.remoteUrl);//取得绝对路径
            HotType hotType;
            // Only type 0 is treated as a plain local file. Any other value, not just 1, takes its
            // hot type from subContentType.
            if (figureAttachmentInfo.figureAttachmentType == 0)//本地路径
                hotType = HotType.Common_File;
            else
                hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(figureAttachmentInfo.subContentType);

            // IsStream starts true only when isStreamFile is exactly "1". ResourceDetails is
            // filled in only on the server path.
            ResourceInfo info = new ResourceInfo()
            {
                Id = figureAttachmentInfo.contentId,//资源id
                No = figureAttachmentInfo.contentNo,//资源码
                Title = figureAttachmentInfo.contentName,//资源标题
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetANewStatus(figureAttachmentInfo.isEncrypt),//是否加密
                    ContentKey = figureAttachmentInfo.contentKey//加密密钥
                },
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = figureAttachmentInfo.format,//扩展名 
                    TypeHot = hotType,//文件热类型
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(figureAttachmentInfo.format)//文件格式类型
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = (!string.IsNullOrEmpty(figureAttachmentInfo.isStreamFile) && figureAttachmentInfo.isStreamFile == "1"),//是否是流媒体
                    Uri = uri,//uri
                    Md5Code=figureAttachmentInfo.fileMd5Code //md5
                }
            };
            // Only type 1 triggers the server lookup; attachments of any other type return with
            // the values above.
            if (figureAttachmentInfo.figureAttachmentType == 1)//服务器路径
            {
                GetContentInfoReq req = new GetContentInfoReq();
                req.contentId = figureAttachmentInfo.contentId;
                //请求资源信息
                GetContentInfoResp resp = null;
                // GetJsonData reports success through its return value. On true, resp is stored as
                // ResourceDetails even if it is null.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(req, out resp))//获取完整的资源信息
                {
                    info.ResourceDetails = resp;

                    // A successful call that returns no content keeps the URI and stream flag
                    // computed from the attachment fields.
                    if (resp!=null && resp.content!=null)
                    {
                        ContentFile playFile = null;
                        if (resp.content.fileList != null)
                        {
                            foreach (ContentFile item in resp.content.fileList)
                            {
                                // The first non-null entry whose type equals the RealFile text
                                // wins, and later matches are ignored.
                                if (item != null && item.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                                {
                                    playFile = item; break;
                                }
                            }
                        }
                        if (playFile != null)//有源文件地址
                        {
                            // For stream files, Uri becomes the stream address built from
                            // streamUrl and the format type, while RemoteUri keeps the file
                            // address resolved from localPath.
                            if (playFile.isStreamFile == EnumUtils.EnumToString(StreamFileEnum.Stream))//流媒体文件
                            {
                                FormatType fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(playFile.format);//算格式类型

                                info.UriInfo.IsStream = true;
                                info.UriInfo.Uri = ServerUriService.GetStreamUri(string.Empty, playFile.streamUrl, fileType);

                                info.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(playFile.localPath);
                            }
                            else//flv等上下传的都是非流媒体文件
                            {
                                info.UriInfo.IsStream = false;
                                info.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(playFile.localPath);
                            }
                            // The server file's MD5 replaces the one copied from the attachment,
                            // for stream and non-stream files alike.
                            info.UriInfo.Md5Code = playFile.fileMd5;
                        }
                        else//没有获取到源文件地址
                        {
                            // This fallback passes fileId as well. RemoteUri is set only for
                            // attachments marked "1" as streamed, as a Picture stream.
                            info.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(figureAttachmentInfo.remoteUrl, figureAttachmentInfo.fileId);//取得绝对路径
                            if(figureAttachmentInfo.isStreamFile=="1")
                            {
                                info.UriInfo.RemoteUri = ServerUriService.GetStreamUri(figureAttachmentInfo.remoteUrl, figureAttachmentInfo.fileId, FormatType.Picture);
                            }
                        }
                    }
                }
                else//获取失败用协议文件
                {
                    // Same fallback as when no real file is listed, so a failed request still
                    // yields a URI built from the attachment fields.
                    info.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(figureAttachmentInfo.remoteUrl, figureAttachmentInfo.fileId);//取得绝对路径
                    if (figureAttachmentInfo.isStreamFile == "1")
                    {
                        info.UriInfo.RemoteUri = ServerUriService.GetStreamUri(figureAttachmentInfo.remoteUrl, figureAttachmentInfo.fileId, FormatType.Picture);
                    }
                }
            }
            return info;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(FigureAttachmentInfo);
        }

        #endregion
    }
}
