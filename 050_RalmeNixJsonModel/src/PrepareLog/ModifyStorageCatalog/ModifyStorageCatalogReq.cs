/*
 * Request model for modifyStorageCatalog, cached as a resource-cache entry and submitted later as
 * a Modify on StorageCatlogList. It sends a list of catalogs for one course hour. coursewareId is
 * tagged as the resource id, and subContentType always reads StorageResourceList, with writes
 * dropped.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.ModifyStorageCatalog
{
    [Portal(ProtalName = "modifyStorageCatalog",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        CacheType = CacheType.ResourceCache,
        ResoureType = InterfaceResoureType.StorageCatlogList,
        OperateType = ResourceOperateType.Modify
        )]
    public class ModifyStorageCatalogReq:IReqBase
    {
        public List<StorageCatalog> storageCatalogList { get; set; }
    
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

    /// <summary>
    /// Catalog entry being modified, identified by preparelogId and catalogId. The SaveAsPreparelog
    /// namespace has a different class with the same name and neither of these ids.
    /// </summary>
    public class StorageCatalog
    {
        public string preparelogId { get; set; }

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string sortNo { get; set; }
    }
}
