/*
 * Response for getPreparelogDetailInfo that wraps one PrepareLogInfo and exposes it through the
 * IResourceCache and IResourceKey members. Most of those members read straight from prepareLogInfo
 * and ignore writes. lastUpdateTime, creatorId and CreatorName write through to the record, while
 * resourceCode and resourceVersion are always empty. Because prepareLogInfo creates an empty
 * record on first read, the projections return null fields instead of throwing when no record was
 * deserialized.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using System;

namespace RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo
{
    [Portal(ProtalName = "getPreparelogDetailInfo", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.PrepareLog)]
    public class GetPreparelogDetailInfoResp : IRespBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Backing field, null until the first read or an assignment; assigning null makes the next
        /// read create a fresh empty record.
        /// </summary>
        private PrepareLogInfo _prepareLogInfo;
        public PrepareLogInfo prepareLogInfo
        {
            get { return this._prepareLogInfo ?? (this._prepareLogInfo = new PrepareLogInfo()); }
            set { this._prepareLogInfo = value; }
        }
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// Read-only view of the record's shareRange; the empty setter lets deserializers assign
        /// without effect, as with the projections below.
        /// </summary>
        public string shareRange
        {
            get { return this.prepareLogInfo.shareRange; }
            set { }
        }

        public string subContentType
        {
            get { return this.prepareLogInfo.subContentType; }
            set { }
        }

        public string resourcesId
        {
            get { return this.prepareLogInfo.preparelogId; }
            set { }
        }

        public string resourceCode
        {
            // Always empty, whatever is assigned.
            get { return string.Empty; }
            set { }
        }

        public string resourcesName
        {
            get { return this.prepareLogInfo.preparelogName; }
            set { }
        }

        /// <summary>
        /// Maps the record's schoolSection, not a member named sectionId.
        /// </summary>
        public string sectionId
        {
            get { return this.prepareLogInfo.schoolSection; }
            set { }
        }

        public string gradeId
        {
            get { return this.prepareLogInfo.gradeId; }
            set { }
        }

        public string subjectId
        {
            get { return this.prepareLogInfo.subjectId; }
            set { }
        }

        public string termId
        {
            get { return this.prepareLogInfo.termId; }
            set { }
        }

        public string referTimes
        {
            get { return this.prepareLogInfo.referTimes; }
            set { }
        }

        public string questionType { get; set; }
        public string typeLevelLabelName { get; set; }
        public string clientCode { get; set; }

        /// <summary>
        /// Unlike most projections, assigning here changes the wrapped record's lastUpdateTime.
        /// </summary>
        public string lastUpdateTime
        {
            get { return this.prepareLogInfo.lastUpdateTime; }
            set { this.prepareLogInfo.lastUpdateTime = value; }
        }

        public string resourceVersion
        {
            get { return string.Empty; }
            set { }
        }

        public string contentType { get; set; }
        public string format { get; set; }
        public int submitState { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public String jsonPath { get; set; }

        public string creatorId
        {
            get { return this.prepareLogInfo != null ? this.prepareLogInfo.creatorId : string.Empty; }
            set { if (this.prepareLogInfo != null) this.prepareLogInfo.creatorId = value; }
        }

        public bool isCanQuery
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Here UnSyncTimes and Reserve are excluded from JSON, unlike the request models, where
        /// they carry no JsonIgnore and are serialized.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public long UnSyncTimes { set; get; }

        [Newtonsoft.Json.JsonIgnore]
        public string Reserve { set; get; }

        /// <summary>
        /// Backed by the record's createUserName, so reading or writing it creates the record if
        /// none exists yet.
        /// </summary>
        public string CreatorName
        {
            get { return this.prepareLogInfo.createUserName; }
            set { this.prepareLogInfo.createUserName = value; }
        }
    }
}
