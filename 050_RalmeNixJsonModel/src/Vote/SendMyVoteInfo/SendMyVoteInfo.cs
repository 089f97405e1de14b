using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Vote.SendMyVoteInfo
{
    /// <summary>
    /// 代学生提交投票（答题器作答）请求
    /// </summary>
    [Portal(ProtalName = "sendMyVoteInfo")]
    public class SendMyVoteInfoReq : IReqBase
    {
        /// <summary>
        /// 发布ID
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 投票ID
        /// </summary>
        public string voteId { get; set; }
        /// <summary>
        /// 各小题的作答
        /// </summary>
        public List<ChildVote> childVoteList { get; set; }
    }

    /// <summary>
    /// 一个学生对一道投票小题的作答；sequenceNo 为选项序号，逗号分隔
    /// </summary>
    public class ChildVote
    {
        /// <summary>
        /// 小题投票ID
        /// </summary>
        public string voteId { get; set; }
        /// <summary>
        /// 学生ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        /// 选择的选项序号
        /// </summary>
        public string sequenceNo { get; set; }
    }

    /// <summary>
    /// 提交投票返回
    /// </summary>
    [Portal(ProtalName = "sendMyVoteInfo")]
    public class SendMyVoteInfoResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
