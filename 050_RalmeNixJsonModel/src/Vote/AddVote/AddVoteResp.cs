using System.Collections.Generic;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.JsonModel.Vote.AddVote
{
    /// <summary>
    /// 添加投票返回；新投票的ID同时作为同步后的资源ID
    /// </summary>
    [Portal(ProtalName = "addVote")]
    public class AddVoteResp : IRespBase, ISyncResp
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 投票ID
        /// </summary>
        public string voteId { get; set; }

        #region 实现ISyncResp的返回值
        private List<string> _afterSyncIdList;
        public List<string> AfterSyncIdList
        {
            get { return _afterSyncIdList ?? (_afterSyncIdList = new List<string>() { voteId }); }
        }
        public List<string> ResourceCodeList
        {
            get { return AfterSyncIdList; }
        }
        public string SubContent { get { return EnumUtils.EnumToString(SubContentTypeEnum.Vote); } }
        #endregion
    }
}
