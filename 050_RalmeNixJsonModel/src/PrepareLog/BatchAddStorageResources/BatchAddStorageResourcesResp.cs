/*
 * Response model for batchAddStorageResources; when answered offline, OfflineResp only records the
 * local id list as BeforeSyncIdList and fills no other field.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources
{
    [Portal(ProtalName = "batchAddStorageResources")]
    public class BatchAddStorageResourcesResp : IRespBase,IOfflineResp
    {
        public ServerResult serverResult { get; set; }
        public void OfflineResp(List<string> idList)
        {
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
    }
}
