/*
 * Request model for batchDeleteStorageResources, cached as a resource-cache entry and submitted
 * later as a Delete on StorageResourcesList. It reuses StorageResource from
 * BatchAddStorageResources, so the resourceCode of each item is likewise not serialized.
 * coursewareId is tagged as the resource id and subContentType as the sub-content type.
 * subContentType is fixed to StorageResourceList, and writes to it are dropped.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchDeleteStorageResources
{
    [Portal(ProtalName = "batchDeleteStorageResources",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        CacheType = CacheType.ResourceCache,
        ResoureType = InterfaceResoureType.StorageResourcesList,
        OperateType = ResourceOperateType.Delete)]
    public class BatchDeleteStorageResourcesReq : IReqBase
    {
        public string courseHourId { get; set; }

        public List<StorageResource> storageResourcesList { get; set; }

        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string coursewareId { get; set; }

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
    }
}
