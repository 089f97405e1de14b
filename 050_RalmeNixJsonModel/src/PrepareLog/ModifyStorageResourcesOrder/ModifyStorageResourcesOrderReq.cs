/*
 * Request for modifyStorageResourcesOrder, marked as a cached, submitted Modify of
 * StorageResourcesList and carrying a storage resource list with course hour and courseware ids.
 * Its StorageResource comes from the imported BatchAddStorageResources namespace, not the query
 * response's class of the same name.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.ModifyStorageResourcesOrder
{
    [Portal(ProtalName = "modifyStorageResourcesOrder", IsNeedCache = true, SyncType = SyncType.Submit, CacheType = CacheType.ResourceCache, ResoureType = InterfaceResoureType.StorageResourcesList, OperateType = ResourceOperateType.Modify)]
    public class ModifyStorageResourcesOrderReq : IReqBase
    {
        public List<StorageResource> storageResouceList { get; set; }
        public string courseHourId { get; set; }
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string coursewareId { get; set; }
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            // Fixed to the StorageResourceList string, matching getStorageResourcesList so that
            // both requests tag the same sub content type.
            get { return EnumUtils.EnumToString(Public.Enum.SubContentTypeEnum.StorageResourceList); }
            set { }
        }

    }
}
