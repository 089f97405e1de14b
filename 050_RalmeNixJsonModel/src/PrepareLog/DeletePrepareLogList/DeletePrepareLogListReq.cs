/*
 * Request for deletePrepareLogList, flagged as a cached, submitted Delete of the PrepareLog
 * resource with IsList set.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.PrepareLog.DeletePrepareLogList
{
    [Portal(ProtalName = "deletePrepareLogList", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.PrepareLog, OperateType = ResourceOperateType.Delete, IsList = true, CachePropertyName = "prepareLogIdlist")]
    public class DeletePrepareLogListReq : IReqBase
    {
        /// <summary>
        /// Despite the name, holds whole PrepareLogInfo records, and CachePropertyName in the
        /// attribute refers to this property by its exact name.
        /// </summary>
        public List<PrepareLogInfo> prepareLogIdlist { get; set; }
    }
}
