/*
 * Request model for deleteStorageCatalog, cached as a resource-cache entry and submitted later as
 * a Delete on StorageCatlogList. catalogId names the catalog to remove, coursewareId is tagged as
 * the resource id, and subContentType is fixed to StorageResourceList with writes ignored.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLog.DeleteStorageCatalog
{
    [Portal(ProtalName = "deleteStorageCatalog",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        CacheType = CacheType.ResourceCache,
        ResoureType = InterfaceResoureType.StorageCatlogList,
        OperateType = ResourceOperateType.Delete)]
    public class DeleteStorageCatalogReq:IReqBase
    {
        /// <summary>
        /// courseHourId is JsonIgnore'd, so it is usable in memory but absent from the serialized
        /// request.
        /// </summary>
        [JsonIgnore]
        public string courseHourId { get; set; }

        public string catalogId { get; set; }

        [DBResourceReq(DbResourceReqType =DBResourceReqType.ResourceID)]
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
