/*
 * Turns a vote file record into the host's ResourceInfo. It picks a path, decides whether the file
 * is streamed, asks the server URI service for a stream or file address, and fills in the type,
 * encryption and title fields. Any exception is logged with the vote add-in's localized message
 * and becomes a null result.
 */
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.JsonModel.Vote;
using AddinService.Model.Resource;
using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;

namespace RalmeNix.Vote.ResourceInfoConverter
{
    /// <summary>
    /// 投票假资源FileInfo信息转换
    /// </summary>
    //可识别
    //载体文件资源
    public class FileInfoConverter : IResourceInfoConverter
    {
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// 转换方法
        /// </summary>
        public ResourceInfo Convert(object value)
        {
            try
            {
                var fileInfo = value as FileInfo;
                // Input that is not a FileInfo gives null rather than an exception.
                if (fileInfo == null)
                {
                    return null;
                }

                var ext = fileInfo.type;
                // Streaming holds only when isStreamFile equals the string form of
                // BooleanEnum.True; an empty or any other value means a normal file.
                var isStream = (!string.IsNullOrEmpty(fileInfo.isStreamFile) && fileInfo.isStreamFile == EnumUtils.EnumToString(JsonModel.Public.Enum.BooleanEnum.True));
                // A non-empty fileUrl wins over localPath.
                var path = string.IsNullOrEmpty(fileInfo.fileUrl) ? fileInfo.localPath : fileInfo.fileUrl;
                var uri = string.Empty;
                if (isStream)
                {
                    var formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                    uri = BusinessCommon.ServerConfig.ServerUriService.GetStreamUri(fileInfo.fileId, path, formatType);
                }
                else if (!string.IsNullOrEmpty(fileInfo.fileUrl) || !string.IsNullOrEmpty(fileInfo.fileId))
                {
                    uri = BusinessCommon.ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(path, fileInfo.fileId);
                }

                // The hot type is always ReadTextbook and the encryption state is the
                // not-decrypted value, whatever the file's extension.
                var resource = new ResourceInfo()
                {
                    Id = fileInfo.fileId,
                    No = fileInfo.objectId, 
                    TypeInfo = new ResourceTypeInfo()
                    {
                        TypeHot = HotType.ReadTextbook,
                        FileExtension = ext,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext)
                    },
                    EncryptInfo = new ResourceEncryptInfo()
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    },
                    Title = fileInfo.fileName,
                    UriInfo = new ResourceUriInfo() { IsStream = isStream, Uri = uri}
                };
                return resource;
            }
            catch (System.Exception e)
            {
                Log.Write(Log.LogType.Error, e.ToString(), RalmeNix.Vote.Language.LanguageFactory.LanguageKeys.Vote_FileTransferException);
                return null;
            }
        }

        /// <summary>
        /// Tells the resource pipeline which input type this converter accepts.
        /// </summary>
        public System.Type GetBeforeConvertType()
        {
            return typeof(FileInfo);
        }
    }
}
