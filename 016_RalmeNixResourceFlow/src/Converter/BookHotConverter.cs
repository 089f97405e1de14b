/*
 * Converts a BookHot entry into a ResourceInfo, asking the resource type service for the hot type
 * by sub-content type and for the format type by file extension. Whether the first courseware file
 * is a stream decides how its address is built. The encryption state and content key are copied
 * over, so later download and decryption steps can act on them.
 */
using System;
using System.Globalization;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;

namespace RalmeNix.ResourceFlow.Converter
{
    /// <summary>
    /// Maps a hot-list book entry to a ResourceInfo whose Uri is the hot's first attached file, as
    /// 060 HotPointInfoConvertercs reads it in the teaching window.
    /// </summary>
    public class BookHotConverter : IResourceInfoConverter
    {
        /// <summary>
        /// Returns null for anything that is not a BookHot, so callers need to check the result.
        /// </summary>
        public ResourceInfo Convert(object value)
        {
            var bookHot = value as BookHot;
            if (bookHot == null)
            {
                return null;
            }

            HotType hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(bookHot.subContentType.ToString(CultureInfo.InvariantCulture));
          
            var resourceAddInfo = new ResourceAddInfo();
            // An empty format maps to FormatType.Other without asking the service.
            FormatType formatType = string.IsNullOrEmpty(bookHot.format) ? FormatType.Other : BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(bookHot.format);
            // A stream file gets a stream address; any other file resolves by relative path or file id.
            HotFile file = bookHot.courseWareFileList != null && bookHot.courseWareFileList.Count > 0 ? bookHot.courseWareFileList[0] : null;
            // The flag is compared with the string form of BooleanEnum.True; any other value, or
            // no file at all, means non-stream.
            bool isStream = file != null && file.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True);
            // No file or an empty fileUrl gives an empty Uri, for which DefaultResourceDownload
            // later produces no file name.
            string uri = file == null || string.IsNullOrEmpty(file.fileUrl) ? "" : isStream
                ? ServerUriService.GetStreamUri(file.fileId, file.fileUrl, formatType)
                : ServerUriService.GetServerUriByRelativePathOrFileId(file.fileUrl, file.fileId);

            return new ResourceInfo
                       {
                           AuthorId = bookHot.createrId,
                           Id = bookHot.courseWareId,
                           No = bookHot.resourceCode,
                           AddInfo = resourceAddInfo,
                           EncryptInfo = new ResourceEncryptInfo{EncryptState = ResourceEncryptStatus.GetANewStatus(bookHot.encryptStates),ContentKey = bookHot.contentKey},
                           ResourceDetails = null,
                           Title = bookHot.title,
                           TypeInfo = new ResourceTypeInfo
                           {
                               FileExtension = bookHot.format,
                               TypeFile = formatType,
                               TypeHot = hotType
                           },
                           UriInfo = new ResourceUriInfo{IsStream = isStream,Uri = uri},
                           SubContentType = bookHot.subContentType
                       };
        }

        /// <summary>
        /// Reports BookHot as the input type this converter handles.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(BookHot);
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
