/*
 * Request and response shapes for the getRecentPreparelogInfo call. The request names a book, a
 * catalog and a course-hour node by string ids, and the response returns one PrepareLogInfo with a
 * ServerResult. Only the request attribute sets IsNeedCache with the SearchList cache type.
 */
namespace RalmeNix.JsonModel.PrepareLog.GetRecentPreparelogInfo
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    using PrepareLog.QueryPrepareLogList;


    [Portal(ProtalName="getRecentPreparelogInfo", IsNeedCache = true, CacheType=CacheType.SearchList)]
    public class GetRecentPreparelogInfoReq : IReqBase
    {
        /// <summary>
        /// 课本Id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 目录Id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 节点Id
        /// </summary>
        public string courseHourId { get; set; }
    }

    [Portal(ProtalName="getRecentPreparelogInfo")]
    public class GetRecentPreparelogInfoResp : IRespBase
    {
        /// <summary>
        /// Uses the same PrepareLogInfo type as the items of
        /// QueryPrepareLogListResp.prepareLogList.
        /// </summary>
        public PrepareLogInfo prepareLogInfo { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
