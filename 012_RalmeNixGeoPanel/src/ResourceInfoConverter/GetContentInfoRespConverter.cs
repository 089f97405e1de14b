/*
 * Turns a GetContentInfoResp returned by the resource service into a ResourceInfo. Convert takes
 * the first file of type RealFile as the content file. It then fills identity, encryption, type
 * and URI details from the response and that file. GetBeforeConvertType names the input type
 * Convert accepts, and any other input makes Convert return null.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using MelroRex.LaunchUtils;

using System;
using System.Globalization;

namespace RalmeNix.GeoPanel.ResourceInfoConverter
{
    /// <summary>
    /// 资源库标准资源详情获取接口获取结果转成ResourceInfo
    /// </summary>
    public class GetContentInfoRespConverter : IResourceInfoConverter, IResourcePart, IDisposable
    {
        public ResourceInfo Convert(object value)
        {
            GetContentInfoResp resourceInfo = value as GetContentInfoResp;
            
            if (resourceInfo == null)
            {
                return null;
            }

            ContentFile coverFile = null;
            // Null entries are skipped and the loop stops at the first match. With no list or no
            // match, coverFile stays null and every later use falls back: empty extension,
            // NOT_DEFINED type, IsStream false, and no URI or MD5.
            if (resourceInfo.content.fileList != null)
            {
                foreach (ContentFile tmpFile in resourceInfo.content.fileList)
                {
                    if (tmpFile == null)
                    {
                        continue;
                    }
                    if (tmpFile.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                    {
                        coverFile = tmpFile;
                        break;
                    }
                }
            }
            // For images, the isStreamFile flag is overwritten with "0" before the stream checks
            // below. That value, not the server's, then decides IsStream and which URI branch
            // runs.
            if (coverFile != null && FileUtils.IsImage(coverFile.format))
            {
                coverFile.isStreamFile = "0";
            }
            
            // subContentType is formatted with the invariant culture, so the text passed to the
            // lookup does not depend on the current culture.
            HotType resourceType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resourceInfo.content.subContentType.ToString(CultureInfo.InvariantCulture));

            ResourceAddInfo resourceAddInfo = new ResourceAddInfo();
            ResourceInfo info = new ResourceInfo
            {
                AuthorId = resourceInfo.content.publishUserId,
                Id = resourceInfo.content.resourcesId,
                No = resourceInfo.content.contentNo,
                AddInfo = resourceAddInfo
            };



            info.EncryptInfo = new ResourceEncryptInfo
            {
                EncryptState = ResourceEncryptStatus.GetANewStatus(resourceInfo.content.encryptStatus),
                ContentKey = resourceInfo.content.contentKey
            };


            info.ResourceDetails = resourceInfo;
            info.Title = resourceInfo.content.name;

            info.TypeInfo = new ResourceTypeInfo
            {
                FileExtension = coverFile == null ? "" : coverFile.format,
                TypeFile = (coverFile == null
                    ? FormatType.NOT_DEFINED
                    : BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(coverFile.format)),
                TypeHot = resourceType,

            };

            ResourceUriInfo urlInfo = new ResourceUriInfo
            {
                IsStream =
                    coverFile != null &&
                    coverFile.isStreamFile == EnumUtils.EnumToString(StreamFileEnum.Stream)
            };

            if (coverFile != null)
            {
                // Stream files get a stream Uri built from streamUrl and the format type, and the
                // server path is kept as RemoteUri. Other files get only the server path, as Uri.
                // The MD5 is copied in both cases.
                if (coverFile.isStreamFile == EnumUtils.EnumToString(StreamFileEnum.Stream))
                {
                    FormatType fileType =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(coverFile.format);
                    urlInfo.Uri = ServerUriService.GetStreamUri(String.Empty, coverFile.streamUrl,
                                                                fileType);
                    urlInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(coverFile.localPath, null);

                }
                else
                {
                    urlInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(coverFile.localPath, null);
                }

                urlInfo.Md5Code = coverFile.fileMd5;
            }
            // Null or empty means no local download. Otherwise only the exact text "1" allows it,
            // so "0", "true" or " 1" all give false.
            if (string.IsNullOrEmpty(resourceInfo.content.isAllowDownload))
            {
                urlInfo.IsAllowLocalDownload = false;
            }
            else
            {
                urlInfo.IsAllowLocalDownload = resourceInfo.content.isAllowDownload == "1";
            }
            info.UriInfo = urlInfo;

            return info;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(GetContentInfoResp);
        }


        /// <summary>
        /// The converter holds no resources, so Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
