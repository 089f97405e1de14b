/*
 * Response for deletePrepareLogList: only the server result, plus the id list that OfflineResp
 * stores in BeforeSyncIdList, whose private setter makes that method its only writer.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.DeletePrepareLogList
{
    [Portal(ProtalName = "deletePrepareLogList")]
    public class DeletePrepareLogListResp : IRespBase, IOfflineResp
    {
        public ServerResult serverResult { get; set; }

        public void OfflineResp(List<string> idList)
        {
            this.BeforeSyncIdList = idList;
        }
        public List<String> BeforeSyncIdList { get; private set; } 
    }
}
