/*
 * Response for deleteMyQuestion. OfflineResp stores the given id list as BeforeSyncIdList, which
 * callers can read but only this class can set, and serverResult holds the outcome.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.deleteMyQuestion
{
    [Portal(ProtalName = "deleteMyQuestion")]
    public class DeleteMyQuestionResp : IRespBase, IOfflineResp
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
