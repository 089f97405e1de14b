/*
 * Response model for batchUpdateBookHot, returning the updated BookHot entries and the server
 * result. OfflineResp keeps the given id list in BeforeSyncIdList, which nothing else in the class
 * can assign.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.BatchInsertBookHot;

namespace RalmeNix.JsonModel.PrepareLog.BatchUpdateBookHot
{
    [Portal(ProtalName = "batchUpdateBookHot")]
    public class BatchUpdateBookHotResp : IRespBase, IOfflineResp
    {
        public List<BookHot> bookHotList { get; set; }
        public ServerResult serverResult { get; set; }
        public void OfflineResp(List<string> idList)
        {
            this.BeforeSyncIdList = idList;
        }
        public List<String> BeforeSyncIdList { get; private set; } 
    }
}
