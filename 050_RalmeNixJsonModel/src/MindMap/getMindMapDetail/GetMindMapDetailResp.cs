/*
 * Carries the getMindMapDetail reply for one mind map, plus ClassInfo entries for the classes tied
 * to it. The object also implements the resource cache and key interfaces. resourcesId,
 * resourceVersion, resourceCode, resourcesName and sectionId are aliases that read and write
 * mindMapId, versionNum, mindMapCode, mindMapName and schoolSection, so either name changes the
 * same value. contentType and subContentType fill in enum-based defaults when read empty.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.MindMap.getMindMapDetail
{
    [Portal(ProtalName = "getMindMapDetail", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.MindMap)]
    public class GetMindMapDetailResp : IRespBase, IResourceCache, IResourceKey
    {
        public string mindMapId { get; set; }
        public string mindMapName { get; set; }
        public string sourceFilePath { get; set; }
        public string mindMapCode { get; set; }
        public string versionNum { get; set; }
        public string shareRange { get; set; }
        public string creatorId { get; set; }
        public string questionType { get; set; }
        public string typeLevelLabelName { get; set; }
        public string clientCode { get; set; }
        public string lastUpdateTime { get; set; }
        public string referTimes { get; set; }
        public int submitState { get; set; }
        [JsonIgnore]
        public string jsonPath { get; set; }
        /// <summary>
        /// Always reports true; assignments are accepted and dropped.
        /// </summary>
        public bool isCanQuery { get { return true; } set { } }
        #region 实现更新缓存新增字段时添加的新的接口
        /// <summary>
        /// For example, setting resourcesId to "a1" makes mindMapId "a1", and reading either one
        /// afterwards gives "a1".
        /// </summary>
        public string resourcesId { get { return this.mindMapId; } set { this.mindMapId = value; } }
        public string resourceVersion { get { return this.versionNum; } set { this.versionNum = value; } }
        public string resourceCode { get { return this.mindMapCode; } set { this.mindMapCode = value; } }
        public string resourcesName { get { return this.mindMapName; } set { this.mindMapName = value; } }
        private string _contentType;
        /// <summary>
        /// If _contentType is null or empty, the getter stores ContentTypeEnum.MindMap as a string.
        /// Assigning "" therefore brings the default back on the next read.
        /// </summary>
        public string contentType { get { if (string.IsNullOrEmpty(this._contentType)) { this._contentType = EnumUtils.EnumToString(ContentTypeEnum.MindMap); } return this._contentType; } set { this._contentType = value; } }
        private string _subContentType;
        /// <summary>
        /// Follows the same lazy default rule, based on SubContentTypeEnum.MindMap.
        /// </summary>
        public string subContentType { get { if (string.IsNullOrEmpty(this._subContentType)) { this._subContentType = EnumUtils.EnumToString(SubContentTypeEnum.MindMap); } return this._subContentType; } set { this._subContentType = value; } }
        public string format { get; set; }
        /// <summary>
        /// sectionId has no storage of its own; it forwards to schoolSection, declared below.
        /// </summary>
        public string sectionId { get { return this.schoolSection; } set { this.schoolSection = value; } }
        public string schoolSection { get; set; }
        public string gradeId { get; set; }
        public string subjectId { get; set; }
        public string termId { get; set; }
        #endregion
        /// <summary>
        /// 结果页面快照
        /// </summary>
        public string snapshotPath { get; set; }
        /// <summary>
        /// 1为允许业务引用，0为不允许引用
        /// </summary>
        public string pushFlag { get; set; }

        public string referenceFlag { get; set; }
        /// <summary>
        /// 文件MD5码
        /// </summary>
        public string mindMapMD5 { get; set; }
        /// <summary>
        /// Stays null when the reply JSON has no classList.
        /// </summary>
        public List<ClassInfo> classList { get; set; }
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// Newtonsoft ignores pushId and UnSyncTimes, so they are client-side only and are never
        /// read from or written to the JSON.
        /// </summary>
        [JsonIgnore]
        public string pushId { set; get; }
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }
        // 使用下面的creatorName字段来替代CreatorName属性，用于界面数据绑定
        public string CreatorName { get { return creatorName; } set { creatorName = value; } }
        //创建者姓名。用于在界面中进行数据绑定
        public string creatorName { get; set; }
    }
    /// <summary>
    /// One class entry in classList. All values, including status, canResubmit and publishTime, are
    /// kept as strings exactly as received.
    /// </summary>
    public class ClassInfo
    {
        /// <summary>
        /// 班级主键
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
        public string status { get; set; }
        public string canResubmit { get; set; }
        public string publishTime { get; set; }
        /// <summary>
        /// 是否分小组推送 0为否，1为是
        /// </summary>
        public string isGroup { get; set; }
    }
}
