/*
 * Response model for batchDeleteStorageResources; when answered offline, OfflineResp keeps the
 * given id list as BeforeSyncIdList and sets nothing else.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchDeleteStorageResources
{
    [Portal(ProtalName = "batchDeleteStorageResources")]
    public class BatchDeleteStorageResourcesResp : IRespBase, IOfflineResp
    {
        public ServerResult serverResult { get; set; }
        public void OfflineResp(List<string> idList)
        {
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
    }
}
