using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Vote.GetVoteInfo
{
    /// <summary>
    /// 获取投票详情请求
    /// </summary>
    [Portal(ProtalName = "getVoteInfo")]
    public class GetVoteInfoReq : IReqBase
    {
        /// <summary>
        /// 投票ID
        /// </summary>
        public string voteId { get; set; }
        /// <summary>
        /// 子资源类型
        /// </summary>
        public string subContentType { get; set; }
    }

    /// <summary>
    /// 投票详情返回
    /// </summary>
    [Portal(ProtalName = "getVoteInfo")]
    public class GetVoteInfoResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// 投票
        /// </summary>
        public VoteModel vote { get; set; }
    }
}
