/*
 * Request model for batchUpdateBookHot, shaped like the batch insert request but with a prepare
 * log title, no isSyn member, and attribute flags for a cached Modify of the BookHotList resource.
 * The BookHot entries come from the batch insert namespace, so a change to that type affects both
 * calls. resourcesId aliases prepareLogId, and subContentType and isCanQuery return fixed values.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchUpdateBookHot
{
    /// <summary>
    /// CachePropertyName names bookHotList by string, so renaming that property without changing
    /// this text breaks the match between them.
    /// </summary>
    [Portal(ProtalName = "batchUpdateBookHot", IsNeedCache = true, SyncType = SyncType.Submit, CacheType = CacheType.ResourceCache, ResoureType = InterfaceResoureType.BookHotList, OperateType = ResourceOperateType.Modify, CachePropertyName = "bookHotList")]
    public class BatchUpdateBookHotReq : IReqBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// 备课记录ID
        /// </summary>
        public string prepareLogId { get; set; }
        /// <summary>
        /// 备课记录标题
        /// </summary>
        public string preparelogName { get; set; }
        /// <summary>
        /// 教材ID
        /// </summary>
        public string bookId { get; set; }
        public List<BookHot> bookHotList { get; set; }
        /// <summary>
        /// Reads and writes prepareLogId, so the two names always agree.
        /// </summary>
        public string resourcesId
        {
            get { return this.prepareLogId; }
            set { this.prepareLogId = value; }
        }

        public string subContentType
        {
            // Fixed to the BookHotList string, the same value the insert request reports;
            // assignments are ignored.
            get { return EnumUtils.EnumToString(SubContentTypeEnum.BookHotList); }
            set { }
        }

        public string clientCode { get; set; }

        public string resourceVersion { get; set; }

        public string resourceCode { get; set; }

        public string resourcesName { get; set; }

        public string contentType { get; set; }

        public string format { get; set; }

        public string sectionId { get; set; }

        public string gradeId { get; set; }

        public string subjectId { get; set; }

        public string termId { get; set; }

        public string shareRange { get; set; }

        public string creatorId { get; set; }

        public string questionType { get; set; }

        public string typeLevelLabelName { get; set; }

        public string lastUpdateTime { get; set; }

        public string referTimes { get; set; }

        public int submitState { get; set; }

        /// <summary>
        /// Excluded from JSON in both directions.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string jsonPath { get; set; }

        public bool isCanQuery
        {
            get { return true; }
            set { }
        }

        public long UnSyncTimes { set; get; }

        public string Reserve { set; get; }

        public string CreatorName { get; set; }
    }
}
