using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Vote.DelVoteInfo
{
    /// <summary>
    /// 清空一次投票发布的作答记录请求
    /// </summary>
    [Portal(ProtalName = "delVoteInfo")]
    public class DelVoteInfoServiceReq : IReqBase
    {
        /// <summary>
        /// 发布ID
        /// </summary>
        public string publishId { get; set; }
    }

    /// <summary>
    /// 清空投票作答记录返回
    /// </summary>
    [Portal(ProtalName = "delVoteInfo")]
    public class DelVoteInfoServiceResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
