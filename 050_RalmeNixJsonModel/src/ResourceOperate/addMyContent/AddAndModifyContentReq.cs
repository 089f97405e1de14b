/*
 * Request model for addMyContent that places one Content under a book, catalog and lesson package.
 * Through IFileRefrenceInfo it exposes the MD5, local path and sub-content type of the content's
 * real file. The derived properties carry JsonIgnore, so only bookId, catalogId, lessonPackageId
 * and content reach the JSON body. Each getter rescans content.fileList on every read.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.ResourceOperate.addMyContent
{
    /// <summary>
    /// Matches the updateMyContent request in every attribute value except OperateType, which is
    /// Add here.
    /// </summary>
    [Portal(ProtalName = "addMyContent", 
        IsNeedCache = true, 
        SyncType = SyncType.Submit, 
        ResoureType = InterfaceResoureType.Resource, 
        OperateType = ResourceOperateType.Add, 
        CachePropertyName = "content")]
    public class AddAndModifyContentReq : IReqBase,IFileRefrenceInfo
    {
        /// <summary>
        /// 所属教材ID
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 章节ID
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 所属教学活动ID
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 资源对像
        /// </summary>
        public Content content { get; set; }

        [JsonIgnore]
        public string Md5Code
        {
            get
            {
                // The loop stops at the first entry whose type equals the RealFile string, so with
                // two real files only the first MD5 is returned. It returns null when content,
                // fileList or a match is missing.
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
                        if (item.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                        {
                            // Returns the localPath of that same first RealFile entry, so Md5Code
                            // and FtpPath always refer to one file.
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
                // Null-safe pass-through of content.subContentType.
                return this.content == null ? null : this.content.subContentType;
            }
        }
    }
}
