/*
 * Request model for addStorageCatalog, cached as a resource-cache entry and submitted later as an
 * Add on StorageCatlogList. coursewareId and subContentType carry DBResourceReq tags that mark
 * them as the resource id and the sub-content type. subContentType always reads
 * StorageResourceList and its setter discards values, so a different value in incoming JSON has no
 * effect.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLog.AddStorageCatalog
{
    [Portal(ProtalName = "addStorageCatalog",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        CacheType = CacheType.ResourceCache,
        ResoureType = InterfaceResoureType.StorageCatlogList,
        OperateType = ResourceOperateType.Add)]
    public class AddStorageCatalogReq:IReqBase
    {
        public string catalogName { get; set; }

        public string sortNo { get; set; }

        public string courseHourId { get; set; }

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
