/*
 * Request model for the batchInsertBookHot portal call, carrying a prepare log id, a book id and
 * the BookHot entries to add, together with the resource-description members of IResourceCache and
 * IResourceKey. resourcesId reads and writes prepareLogId, so both names always hold one value.
 * subContentType and isCanQuery return fixed values and drop anything assigned to them. Members
 * marked JsonIgnore stay out of Newtonsoft.Json output in both directions. BookHot is the
 * per-entry type, and the batch update request and both responses use it too.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot
{
    /// <summary>
    /// Tags the request with its portal name and marks it as cached, sent on Submit sync, and an
    /// Add on the BookHotList resource type.
    /// </summary>
    [Portal(ProtalName = "batchInsertBookHot", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.BookHotList, OperateType = ResourceOperateType.Add)]
    public class BatchInsertBookHotReq : IReqBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// 备课记录ID
        /// </summary>
        public string prepareLogId { get; set; }
        /// <summary>
        /// 教材ID
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// hotId集合
        /// </summary>
        public List<BookHot> bookHotList { get; set; }
        public string isSyn { get; set; }

        /// <summary>
        /// Alias over prepareLogId: assigning resourcesId overwrites prepareLogId, and assigning
        /// prepareLogId changes what resourcesId returns.
        /// </summary>
        public string resourcesId
        {
            get { return this.prepareLogId; }
            set { this.prepareLogId = value; }
        }

        public string subContentType
        {
            // Always the string EnumUtils.EnumToString gives for BookHotList; the empty setter
            // lets deserialization or callers assign without changing the value.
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
        /// Kept out of JSON, so it only holds what local code assigns and is null after
        /// deserialization.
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

    /// <summary>
    /// One entry of the hot list; positions, sizes, page and lesson numbers are all carried as
    /// strings, not numeric types.
    /// </summary>
    public class BookHot
    {
        /// <summary>
        /// 外链关联ID
        /// </summary>
        public string hotId { get; set; }
        public string newHotId { get; set; }
        public string pageNum { get; set; }
        public string lessonNum { get; set; }
        /// <summary>
        /// 资源ID
        /// </summary>
        public string contentId { get; set; }
        /// <summary>
        /// 外链类型
        /// </summary>
        public string type { get; set; }
        public string startWidth { get; set; }
        public string startHeight { get; set; }
        public string endWidth { get; set; }
        public string endHeight { get; set; }
        public string title { get; set; }
        public string format { get; set; }

        /// <summary>
        /// contentKey, encryptStates and resourceCode are skipped by Newtonsoft.Json both ways, so
        /// they stay null after deserialization and are never written out; subContentType between
        /// them is serialized normally.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string contentKey { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string encryptStates { get; set; }
        public string subContentType { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string resourceCode { get; set; }
    }
}
