/*
 * Request model for updateMyContent that wraps one Content object and, through IFileRefrenceInfo,
 * exposes the MD5, path and sub-content type of its real file. The three derived properties carry
 * JsonIgnore, so only content is serialized, and each derived property is recomputed from
 * content.fileList on every read.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.ResourceOperate.UpdateMyContent
{
    /// <summary>
    /// Flags this request with IsNeedCache, Submit sync, Resource type and Modify operation, and
    /// names content as the cache property.
    /// </summary>
    [Portal(ProtalName = "updateMyContent", 
        IsNeedCache = true, 
        SyncType = SyncType.Submit, 
        ResoureType = InterfaceResoureType.Resource, 
        OperateType = ResourceOperateType.Modify, 
        CachePropertyName = "content")]
    public class UpdateMyContentReq : IReqBase,IFileRefrenceInfo
    {
        /// <summary>
        /// 资源对像
        /// </summary>
        public Content content { get; set; }

        [JsonIgnore]
        public string Md5Code
        {
            get
            {
                // Returns the fileMd5 of the first fileList entry whose type equals the RealFile
                // enum's string form. It returns null when content or fileList is null or no entry
                // matches.
                if (content != null && content.fileList != null)
                {
                    foreach (var item in content.fileList)
                    {
                        if (item.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                        {
                            return item.fileMd5;
                        }
                    }
                }
                return null;
            }
        }

        [JsonIgnore]
        public string FtpPath
        {
            get
            {
                if (content != null && content.fileList != null)
                {
                    foreach (var item in content.fileList)
                    {
                        // Uses the same first-RealFile rule as Md5Code, so both properties
                        // describe one entry.
                        if (item.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                        {
                            return item.localPath;
                        }
                    }
                }
                return null;
            }
        }

        [JsonIgnore]
        public string SubContentType
        {
            get
            {
                return this.content == null ? null : this.content.subContentType;
            }
        }
    }
}
