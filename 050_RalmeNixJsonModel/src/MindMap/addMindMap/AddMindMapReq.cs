/*
 * Describes the request body sent under the addMindMap portal name to create a mind map, and
 * exposes the same data through cache, key and file-reference interfaces. Several interface
 * members are aliases over plain fields: resourcesName reads and writes name, and sectionId reads
 * and writes schoolSection. format and subContentType fill in defaults when first read empty.
 */
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.MindMap.addMindMap
{
    /// <summary>
    /// Pairs this class with the addMindMap portal name, which AddMindMapResp also carries, and
    /// sets its cache, operation, resource and sync options through the attribute.
    /// </summary>
    [Portal(ProtalName = "addMindMap", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Add, ResoureType = InterfaceResoureType.MindMap, SyncType=SyncType.Submit)]
    public class AddMindMapReq : IReqBase, IResourceCache, IResourceKey, IFileRefrenceInfo
    {
        /// <summary>
        /// Defaults to "0", so a request that never sets isClassAdd still sends a value.
        /// </summary>
        private string _isClassAdd = "0";
        public string name { get; set; }
        public string bookId { get; set; }
        public string catalogId { get; set; }
        public string schoolSection { get; set; }
        public string filePath { get; set; }
        public string mindMapMD5 { get; set; }
        public string scheduleId { get; set; }
        public string isClassAdd
        {
            get
            {
                return _isClassAdd;
            }
            set
            {
                this._isClassAdd = value;
            }
        }
        private bool _isCanQuery = true;
        public string resourceVersion { get; set; }
        #region 实现更新缓存新增字段时添加的新的接口
        public string resourceCode { get; set; }
        public string resourcesName { get { return this.name; } set { this.name = value; } }
        public string contentType { get; set; }
        private string _format;
        /// <summary>
        /// Reading format while it is null or empty stores and returns "zip_mm". For example,
        /// assigning "" and reading back gives "zip_mm", not "".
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
        public string resourcesId { get; set; }
        private string _subContentType;
        /// <summary>
        /// Uses the same lazy default as format, taking SubContentTypeEnum.MindMap converted by
        /// EnumUtils.EnumToString.
        /// </summary>
        public string subContentType { get { if (string.IsNullOrEmpty(this._subContentType)) { this._subContentType = EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } return this._subContentType; } set { this._subContentType = value; } }
        public string clientCode { get; set; }
        public string lastUpdateTime { get; set; }
        public string referTimes { get; set; }
        public int submitState { get; set; }
        /// <summary>
        /// Newtonsoft leaves jsonPath out of the JSON, so it stays on the client.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }
        /// <summary>
        /// Backed by _isCanQuery, which starts true.
        /// </summary>
        public bool isCanQuery { get { return this._isCanQuery; } set { this._isCanQuery = value; } }
        [JsonIgnore]
        public long UnSyncTimes { get; set; }
        public string Reserve { get; set; }
        #endregion
        #region 实现资源引用树需要新增的接口
        public string CreatorName { get; set; }
        /// <summary>
        /// Md5Code and FtpPath are read-only views of mindMapMD5 and filePath for the
        /// file-reference interface.
        /// </summary>
        public string Md5Code { get { return mindMapMD5; } }
        public string FtpPath { get { return filePath; } }
        /// <summary>
        /// Always returns the MindMap enum string, whatever was assigned to the lower-case
        /// subContentType.
        /// </summary>
        public string SubContentType { get { return EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } }
        #endregion
    }
}
