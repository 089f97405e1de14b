/*
 * Response model for batchInsertBookHot with the returned hot entries in hotList and the server
 * result. OfflineResp stores the given id list in BeforeSyncIdList, whose private setter leaves
 * that method as its only writer.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot
{
    [Portal(ProtalName = "batchInsertBookHot")]
    public class BatchInsertBookHotResp : IRespBase, IOfflineResp
    {
        public List<BookHot> hotList { get; set; }
        public ServerResult serverResult { get; set; }

        public void OfflineResp(List<string> idList)
        {
            this.BeforeSyncIdList = idList;
        }
        public List<String> BeforeSyncIdList { get; private set; } 
    }
}
