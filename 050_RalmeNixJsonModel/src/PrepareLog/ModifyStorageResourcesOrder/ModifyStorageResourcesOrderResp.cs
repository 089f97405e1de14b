/*
 * Response for modifyStorageResourcesOrder, holding only the server result and the id list that
 * OfflineResp stores. BeforeSyncIdList has a private setter, so that method is its only writer.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.ModifyStorageResourcesOrder
{
    [Portal(ProtalName = "modifyStorageResourcesOrder")]
    public class ModifyStorageResourcesOrderResp : IRespBase,IOfflineResp
    {
        public ServerResult serverResult { set; get; }
        public void OfflineResp(List<string> idList)
        {
            this.BeforeSyncIdList = idList;
        }
        public List<string> BeforeSyncIdList { get; private set; }
    
    }
}
