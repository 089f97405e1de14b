using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    /// <summary>
    /// Ranking request; unlike most requests here, paging is sent as ints, so JSON carries numbers
    /// rather than quoted strings.
    /// </summary>
    [Portal(ProtalName = "getClassPictEvaluteRankList", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getClassPictEvaluteRankListReq : IReqBase
    {
        /// <summary>
        /// 每页显示数量
        /// </summary>
        public int numPerPage { get; set; }

        /// <summary>
        /// 显示第几页
        /// </summary>
        public int pageNum { get; set; }

        /// <summary>
        /// 查询的目录ID
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 查询的文件类型
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 排序方式  “1”:按收藏数排序   “2”:按评论数排序  “3”:按点赞数
        /// </summary>
        public string sortOrder { get; set; }
    }
}
