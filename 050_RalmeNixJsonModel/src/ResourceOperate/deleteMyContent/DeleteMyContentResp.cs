/*
 * Response for deleteMyContent whose OfflineResp keeps the offline id list as BeforeSyncIdList.
 * Unlike the add and update responses, it has no content id and no after-sync lists.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.deleteMyContent
{
    [Portal(ProtalName = "deleteMyContent")]
    public class DeleteMyContentResp : IRespBase, IOfflineResp
    {
        public ServerResult serverResult
        {
            get;
            set;
        }
        public void OfflineResp(List<string> idList)
        {
            this.BeforeSyncIdList = idList;
        }

        public List<string> BeforeSyncIdList
        {
            get;
            private set;
        }
    }
}
