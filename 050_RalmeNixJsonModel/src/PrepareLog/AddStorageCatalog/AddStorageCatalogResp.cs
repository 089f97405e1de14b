/*
 * Response model for addStorageCatalog; when the call is answered offline, OfflineResp fills
 * catalogId and sortNo from the locally generated ids and keeps the full list as BeforeSyncIdList.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.AddStorageCatalog
{
    [Portal(ProtalName = "addStorageCatalog")]
    public class AddStorageCatalogResp : IRespBase, IOfflineResp
    {
        public string catalogId { get; set; }

        public string sortNo { get; set; }

        public ServerResult serverResult { get; set; }

        public void OfflineResp(List<string> idList)
        {
            foreach (var item in idList)
            {
                // Each id must have the form "sortNo,catalogId" with at least one comma, or
                // requestInfo[1] throws IndexOutOfRangeException. For "3,cat7", sortNo becomes "3"
                // and catalogId becomes "cat7"; with several items, the last one wins.
                var requestInfo = item.Split(',');
                sortNo = requestInfo[0];
                catalogId = requestInfo[1];
            }
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
    }

}
