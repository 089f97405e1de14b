/*
 * Request body for modifyMindMap, which changes an existing mind map identified by mindMapId and
 * exposes it through the cache, key and file-reference interfaces. Aliases tie the interface names
 * to plain fields: resourcesId, resourceCode, resourcesName and sectionId read and write
 * mindMapId, mindMapCode, name and schoolSection. format and subContentType fill in defaults when
 * read empty.
 */
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.MindMap.modifyMindMap
{
    [Portal(ProtalName = "modifyMindMap", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Modify, ResoureType = InterfaceResoureType.MindMap, SyncType=SyncType.Submit)]
    public class ModifyMindMapReq : IReqBase, IResourceCache, IResourceKey, IFileRefrenceInfo
    {
        public string mindMapId { get; set; }
        public string name { get; set; }
        public string schoolSection { get; set; }
        public string sourceFilePath { get; set; }
        public string mindMapCode { get; set; }
        public string versionNum { get; set; }
        public string mindMapMD5 { get; set; }
        private bool _isCanQuery = true;
        /// <summary>
        /// resourceVersion has its own storage and is not tied to versionNum, so setting one leaves
        /// the other unchanged.
        /// </summary>
        public string resourceVersion { get; set; }
        #region 实现更新缓存新增字段时添加的新的接口
        public string resourceCode { get { return mindMapCode; } set { this.mindMapCode = value; } }
        public string resourcesName { get { return this.name; } set { this.name = value; } }
        public string contentType { get; set; }
        private string _format;
        /// <summary>
        /// Reads as "zip_mm" whenever the stored value is null or empty, and stores that value on
        /// the first such read.
        /// </summary>
        public string format { get { if (string.IsNullOrEmpty(this._format)) { this._format = "zip_mm"; } return this._format; } set { this._format = value; } }
        public string sectionId { get { return this.schoolSection; } set { this.schoolSection = value; } }
        public string gradeId { get; set; }
        public string subjectId { get; set; }
        public string termId { get; set; }
        public string shareRange { get; set; }
        public string creatorId { get; set; }
        public string questionType { get; set; }
        public string typeLevelLabelName { get; set; }
        public string resourcesId { get { return this.mindMapId; } set { this.mindMapId = value; } }
        private string _subContentType;
        public string subContentType { get { if (string.IsNullOrEmpty(this._subContentType)) { this._subContentType = EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } return this._subContentType; } set { this._subContentType = value; } }
        public string clientCode { get; set; }
        public string lastUpdateTime { get; set; }
        public string referTimes { get; set; }
        public int submitState { get; set; }
        [JsonIgnore]
        public string jsonPath { get; set; }
        public bool isCanQuery { get { return this._isCanQuery; } set { this._isCanQuery = value; } }

        /// <summary>
        /// Not marked JsonIgnore here, so Newtonsoft writes UnSyncTimes into the request JSON.
        /// </summary>
        public long UnSyncTimes { get; set; }
        public string Reserve { get; set; }
        #endregion
        #region 实现资源引用树需要新增的接口
        public string CreatorName { get; set; }
        public string Md5Code { get { return mindMapMD5; } }
        /// <summary>
        /// FtpPath forwards to sourceFilePath, and Md5Code above forwards to mindMapMD5; neither
        /// has a setter.
        /// </summary>
        public string FtpPath { get { return sourceFilePath; } }
        /// <summary>
        /// Always returns the MindMap enum string, independent of the lower-case subContentType.
        /// </summary>
        public string SubContentType { get { return EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } }
        #endregion
    }
}
