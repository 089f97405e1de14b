/*
 * Models the getTopicSuggestRankList response. It has no total count and reuses
 * GetTopicSuggestList.SuggestInfo, so ranked rows carry the same notifying properties and rank
 * string as the plain suggestion list.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestRankList
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 获取建议排行榜响应
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestRankList")]
    public class GetTopicSuggestRankListRsp : IRespBase
    {

       
        /// <summary>
        /// 建议列表
        /// </summary>
        public List<GetTopicSuggestList.SuggestInfo> suggestList { get; set; }

        public ServerResult serverResult { set; get; }
    }
}
