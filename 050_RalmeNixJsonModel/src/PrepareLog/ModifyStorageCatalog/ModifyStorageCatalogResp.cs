/*
 * Response model for modifyStorageCatalog; when answered offline, OfflineResp only records the id
 * list as BeforeSyncIdList.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.ModifyStorageCatalog
{
    [Portal(ProtalName = "modifyStorageCatalog")]
    public class ModifyStorageCatalogResp : IRespBase,IOfflineResp
    {
        public ServerResult serverResult { get; set; }
        public void OfflineResp(List<string> idList)
        {
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
    }
}
