/*
 * Turns a learn-test resource that was parsed from JSON into the shared ResourceInfo model used by
 * resource flow components. GetBeforeConvertType reports LearnTestResource as the input type that
 * Convert expects. Convert takes the hot type from the sub-content type and the file extension
 * from the format. The URI comes from either the stream path or the plain file path, and the
 * encryption state comes from the content key and the extension of fileUrl. Any exception during
 * conversion is logged as a warning and gives null instead of reaching the caller.
 */
using System;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using ServerConfig = RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using AddinService.Interface.ResourceFlow.Component;

namespace RalmeNix.LearnToPractice.ResourceInfoConverter
{
    /// <summary>
    /// 学练测资源转换
    /// </summary>
    public class LearnTestResourceConverter : IResourceInfoConverter
    {

        /// <summary>
        /// The converter holds no resources, so disposing it does nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// 资源转换
        /// </summary>
        /// <param name="value">json解析为对象的资源</param>
        /// <returns>统一的资源对象.</returns>
        public ResourceInfo Convert(object value)
        {
            try
            {
                // Input that is not a LearnTestResource, including null, gives null rather than an
                // exception.
                var resource = value as LearnTestResource;
                if (resource == null)
                {
                    return null;
                }

                #region 资源类型及打开方式
                // This dotless extension is used three ways: it is stored as
                // TypeInfo.FileExtension, it is the key for the format type lookup, and it feeds
                // the stream URI.
                string hotType = FileUtils.GetFileExtNonePoint(resource.format);

                // Stays UnknownResourceType when subContentType is null or empty; otherwise the
                // resource type service decides the hot type.
                HotType type = HotType.UnknownResourceType;
                if (!string.IsNullOrEmpty(resource.subContentType))
                {
                    //子类型根据后台目录查询设置
                    type = BusinessFactory.GetInstance().
                        GetResourceTypeService().GetHotTypeBySubContentType(resource.subContentType);
                }


              

                //打开方式
                bool isStream = !string.IsNullOrEmpty(resource.isStreamFile) && resource.isStreamFile == EnumUtils.EnumToString(BooleanEnum.True);//判断是否需要流化
                var uri = "";
                FormatType formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(hotType);
                // Streamed resources get a URI built from fileId, streamUrl and the format type;
                // all others resolve fileUrl or fileId to a server URI.
                uri = isStream
                          ? ServerConfig.ServerUriService.GetStreamUri(resource.fileId, resource.streamUrl, formatType)
                          : ServerConfig.ServerUriService.GetServerUriByRelativePathOrFileId(resource.fileUrl, resource.fileId);
                #region 加密类型及加密状态

                //加密类型
                ResourceEncryptInfo encryptInfo = new ResourceEncryptInfo();

                // Marked as decrypted, with the content key attached, only when a key is present
                // and fileUrl has the "dcf" extension; a key with any other extension is marked as
                // not decrypted.
                if (!string.IsNullOrEmpty(resource.contentKey) && FileUtils.GetFileExtNonePoint(resource.fileUrl) == "dcf")
                {
                    encryptInfo.EncryptState = ResourceEncryptStatus.GetSuccessDecryption();
                    encryptInfo.ContentKey = resource.contentKey;
                }
                else
                {
                    encryptInfo.EncryptState = ResourceEncryptStatus.GetNotDecryption();
                }

                #endregion
                #endregion
                #region 拼装资源对象

                var resourceInfotemp = new ResourceInfo
                {
                    Id = resource.resourceId,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeHot = type,
                        FileExtension = hotType,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().  GetFormatTypeByExt(hotType)
                    },
                    EncryptInfo = encryptInfo,
                    Title = resource.resourceName,
                    UriInfo = new ResourceUriInfo { IsStream = isStream, Uri = uri }
                };
                // Sound files are reclassified after the object is built. The player gets Video as
                // the format, and the hot type is forced to Audio, which overrides the
                // sub-content-type lookup.
                if (resourceInfotemp.TypeInfo.TypeFile == FormatType.Sounds)  //声音
                {
                    resourceInfotemp.TypeInfo.TypeFile = FormatType.Video;   //播放中的类型
                    resourceInfotemp.TypeInfo.TypeHot = HotType.Audio;//重置为音频类型
                }
                // Runs after the audio override, so a sound resource never reaches this branch;
                // for File-type resources the Id becomes fileId instead of resourceId.
                if (resourceInfotemp.TypeInfo.TypeHot == HotType.File)
                {
                    resourceInfotemp.Id = resource.fileId;
                }
                #endregion

                return resourceInfotemp;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Warn, ex.ToString(), "文件转换异常");
                return null;
            }
        }

        /// <summary>
        /// Tells the caller which parsed type Convert accepts; anything else makes Convert return
        /// null.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(LearnTestResource);
        }
    }
}
