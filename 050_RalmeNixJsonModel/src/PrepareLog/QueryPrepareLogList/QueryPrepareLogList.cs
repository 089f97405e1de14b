/*
 * Request and response shapes for the paged, filtered queryPrepareLogList call. The request
 * combines a free-text keyword, sort orders, a Pagination page and SearchCondition filters. The
 * response returns one page of PrepareLogInfo records plus totalNum, and only the request
 * attribute asks for SearchList caching.
 */
namespace RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList
{
    using global::System.Collections.Generic;

    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    using global::MelroRex.LaunchUtils;

    using Newtonsoft.Json;

    [Portal(ProtalName = "queryPrepareLogList", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class QueryPrepareLogListReq : IReqBase
    {
        public string keyword {get;set;}
        public List<OrderMethod> orderMethodList { get; set; }
        /// <summary>
        /// Pagination holds pageNo and numPerPage as strings, so nothing here checks them as
        /// numbers or ranges.
        /// </summary>
        public Pagination pagination { get; set; }
        public List<SearchCondition> searchConditionList { get; set; }
        public string searchType { get; set; }
        public string catalogId { get; set; }
    }

    [Portal(ProtalName = "queryPrepareLogList")]
    public class QueryPrepareLogListResp : IRespBase
    {
        public List<PrepareLogInfo> prepareLogList { get; set; }
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public int totalNum { get; set; }
    }
}
