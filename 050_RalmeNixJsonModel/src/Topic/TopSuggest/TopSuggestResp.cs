/*
 * Models the topSuggest response: only the ServerResult comes back, with no per-suggestion pin
 * results.
 */
namespace RalmeNix.JsonModel.Topic.TopSuggest
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 学生建议置顶响应
    /// </summary>
    [Portal(ProtalName = "topSuggest")]
    public class TopSuggestResp : IRespBase
    {
        public ServerResult serverResult { set; get; }

    }
}
