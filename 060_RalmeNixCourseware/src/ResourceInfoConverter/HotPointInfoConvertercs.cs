/*
 * Builds a ResourceInfo from a HotPointInfo. Id, No and encryption come from its courseware info
 * when that is present, and StartTime and EndTime are converted from milliseconds to seconds. The
 * first entry of FileList decides the URI: an existing local file wins, and otherwise
 * ServerUriService builds a stream URI or a plain server URI depending on the isStreamFile flag.
 * The extension falls back from the hotspot's format to the local path and then to the remote
 * path, and some file formats force a fixed extension at the end.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.BusinessModel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using MelroRex.LaunchUtils;
using AddinService.Model.BusinessModel.HotPointFile;
using HotFileInfo = AddinService.Model.BusinessModel.HotPointFile.HotFileInfo;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.Courseware.ResourceInfoConverter
{
    public class HotPointInfoConvertercs: IResourceInfoConverter
    {
        public void Dispose()
        {

        }

        public ResourceInfo Convert(object value)
        {
            var info = value as HotPointInfo;

            if (info == null)
            {
                return null;
            }

            // CoursewareInfo may be null, in which case Id and No stay null.
            string strId = info.CoursewareInfo != null ? info.CoursewareInfo.CoursewareID : null;
            string strNo = info.CoursewareInfo != null ? info.CoursewareInfo.ContentNo : null;

            // The times arrive in milliseconds, and dividing by 1000.0 keeps the fraction, so 1500
            // becomes 1.5 seconds.
            var resourceInfo = new ResourceInfo()
            {
                Id = strId,
                No = strNo,
                ResourceDetails = null,
                Title = info.Title,
                TypeInfo = new ResourceTypeInfo() { TypeHot = info.Type, FileExtension = info.format },
                StartTime = info.StartTime / 1000.0,
                EndTime = info.EndTime / 1000.0,
                HotId = info.HotID
            };

            // With courseware info, the content key and its encrypt state are carried over.
            // Without it, the resource is marked as needing no decryption.
            if (info.CoursewareInfo != null)
                resourceInfo.EncryptInfo = new ResourceEncryptInfo() { ContentKey = info.CoursewareInfo.ContentKey, EncryptState = ResourceEncryptStatus.GetANewStatus(info.CoursewareInfo.EncryptState) };
            else
                resourceInfo.EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() };

            
            HotFileInfo obj = null;
            // Only the first file is used. When FileList is null or empty, no UriInfo is set and
            // the type info keeps only info.format with no TypeFile.
            if (info.FileList != null && info.FileList.Count > 0)
            {
                obj = info.FileList[0];
            }
            if (obj != null)
            {
                string uriPath = string.Empty;
                // A file already on disk is preferred. If it is missing and RemotePath is empty as
                // well, Uri ends up as an empty string.
                if (System.IO.File.Exists(obj.LocalPath))
                {
                    uriPath = obj.LocalPath;
                }
                else
                {
                    if (!string.IsNullOrEmpty(obj.RemotePath))
                    {
                        // isStreamFile is a string compared with the text form of
                        // BooleanEnum.True. Streams get a URI built from the file id, the remote
                        // path and the format that info.format maps to.
                        if (obj.isStreamFile == EnumUtils.EnumToString((BooleanEnum)BooleanEnum.True))
                        {
                            var type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(info.format);
                            uriPath = ServerUriService.GetStreamUri(obj.FileId, obj.RemotePath, type);
                        }
                        else
                        {
                            uriPath = ServerUriService.GetServerUriByRelativePathOrFileId(obj.RemotePath, obj.FileId);
                        }
                    }
                }
               
                resourceInfo.UriInfo = new ResourceUriInfo()
                {
                    IsStream = obj.isStreamFile == EnumUtils.EnumToString((BooleanEnum)BooleanEnum.True),
                    Uri = uriPath
                };
                resourceInfo.TypeInfo.FileExtension = info.format;
                resourceInfo.TypeInfo.TypeFile = info.FileFormat;
                // The extension falls back in this order: info.format first, then the local path's
                // extension together with the file's own format, then the remote path's extension.
                // The format taken from the file is only used when the local path step runs.
                if (string.IsNullOrEmpty(resourceInfo.TypeInfo.FileExtension))
                {
                    resourceInfo.TypeInfo.FileExtension = FileUtils.GetFileExtNonePoint2(obj.LocalPath);
                    resourceInfo.TypeInfo.TypeFile = obj.FileFormat;
                }
                if (string.IsNullOrEmpty(resourceInfo.TypeInfo.FileExtension))
                {
                    resourceInfo.TypeInfo.FileExtension = FileUtils.GetFileExtNonePoint2(obj.RemotePath);
                }
                
                // These checks run last, so they override any extension found above. STP4 files
                // get st4, and the three _MM formats get zip_mm.
                if (obj.FileFormat == AddinService.Enum.Resource.FormatType.STP4)
                {
                    resourceInfo.TypeInfo.FileExtension = "st4";
                }

                if (obj.FileFormat == AddinService.Enum.Resource.FormatType.PDF_MM || obj.FileFormat == AddinService.Enum.Resource.FormatType.Excel_MM ||
                    obj.FileFormat == AddinService.Enum.Resource.FormatType.DOC_MM)
                {
                     resourceInfo.TypeInfo.FileExtension = "zip_mm";
                }
            }

            resourceInfo.SubContentType = info.SubContentType;
            return resourceInfo;
        }


        public System.Type GetBeforeConvertType()
        {
            return typeof(HotPointInfo);
        }
    }
}
