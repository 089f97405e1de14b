/*
 * Models the topSuggest request, which sends a batch of TopSuggest entries so that several
 * suggestions can be pinned or unpinned in one call.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.TopSuggest
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 学生建议置顶
    /// </summary>
    [Portal(ProtalName = "topSuggest")]
    public class TopSuggestReq : IReqBase
    {
        /// <summary>
        /// 建议置顶列表
        /// </summary>
        public List<TopSuggest> topSuggestList { get; set; }
    }

    /// <summary>
    /// isTop is a string flag, "1" pinned and "0" not, the same string type as SuggestInfo.isTop.
    /// </summary>
    public class TopSuggest {

        /// <summary>
        /// 建议id
        /// </summary>
        public string suggestId { get; set; }

        /// <summary>
        /// 是否置顶 
        /// 1置顶
        /// 0没有置顶
        /// </summary>
        public string isTop { get; set; }
    }
}
