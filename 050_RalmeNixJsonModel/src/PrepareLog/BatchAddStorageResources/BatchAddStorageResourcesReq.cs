/*
 * Request model for batchAddStorageResources that is also its own cache record, since it
 * implements IResourceCache and IResourceKey besides IReqBase. It carries the resources and
 * catalogs to add for a course hour, together with the cache fields. resourcesId aliases
 * coursewareId, subContentType is fixed to StorageResourceList and isCanQuery is always true, and
 * both of these ignore writes. jsonPath is left out of JSON, while UnSyncTimes, unlike in
 * PrepareLogInfo, is serialized. StorageResource is also the element type of
 * BatchDeleteStorageResourcesReq.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources
{
    [Portal(ProtalName = "batchAddStorageResources",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        ResoureType = InterfaceResoureType.StorageResourcesList,
        OperateType = ResourceOperateType.Add
        )]
    public class BatchAddStorageResourcesReq : IReqBase,IResourceCache,IResourceKey
    {
        public string courseHourId { get; set; }

        public List<StorageResource> storageResourcesList { get; set; }

        public string isSyn { get; set; }

        public List<Catalog> catalogList { get; set; }

        /// <summary>
        /// Tagged as the resource id; resourcesId reads and writes this same value.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string coursewareId { get; set; }
     
        /// <summary>
        /// Always StorageResourceList; the empty setter drops any assigned or deserialized value.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            get
            {
                return EnumUtils.EnumToString(SubContentTypeEnum.StorageResourceList);
            }
            set 
            {
            }
        }

        /// <summary>
        /// resourcesId stores nothing itself; writing it sets coursewareId.
        /// </summary>
        public string resourcesId
        {
            get
            {
                return coursewareId;
            }
            set
            {
                coursewareId = value;
            }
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
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// Always true, and the empty setter ignores writes, so this record can never be marked as
        /// not queryable.
        /// </summary>
        public bool isCanQuery { 
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Carries no JsonIgnore here, so the count is written to and read from JSON.
        /// </summary>
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }

        public string CreatorName { get; set; }
    }

    public class Catalog
    {
        public string catalogName { get; set; }

        public string sortNo { get; set; }

        public string catalogId { get; set; }
    }

    /// <summary>
    /// Element of the resource lists; it is shared by the batch add and batch delete requests.
    /// </summary>
    public class StorageResource
    {
        public string coursewareId { get; set; }

        public string courseHourId { get; set; }

        public string coursewareType { get; set; }

        public string storageResourceId { get; set; }
        /// <summary>
        /// resourceCode is JsonIgnore'd, so it lives only in memory and is empty after a serialize
        /// and deserialize round trip.
        /// </summary>
        [JsonIgnore]
        public string resourceCode { get; set; }

        public string resourceType { get; set; }

        public string catalogId { get; set; }

        public string orderNo { get; set; }

        public string catalogName { get; set; }

        public string format { get; set; }

        public string isEncrypt { get; set; }

        public string sortNo { get; set; }

        public string storageResourceName { get; set; }

        public string subContentType { get; set; }
    }
}
