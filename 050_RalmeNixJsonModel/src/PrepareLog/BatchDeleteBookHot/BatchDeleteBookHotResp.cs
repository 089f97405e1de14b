/*
 * Response model for batchDeleteBookHot; when answered offline, OfflineResp only stores the given
 * id list as BeforeSyncIdList.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchDeleteBookHot
{
    [Portal(ProtalName = "batchDeleteBookHot")]
    public class BatchDeleteBookHotResp : IRespBase, IOfflineResp
    {
        public ServerResult serverResult { get; set; }
        public void OfflineResp(List<string> idList)
        {
            BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList { get; private set; }
    }
}
