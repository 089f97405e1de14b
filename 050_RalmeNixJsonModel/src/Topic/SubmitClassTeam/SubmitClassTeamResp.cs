/*
 * Models the submitClassTeam response, which echoes historyRecordId and status as strings plus the
 * ServerResult. The request sends a studentInfoList, but nothing about students comes back here.
 */
namespace RalmeNix.JsonModel.Topic.SubmitClassTeam
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 提交互动交流组队响应
    /// </summary>
    [Portal(ProtalName = "submitClassTeam")]
    public class SubmitClassTeamResp : IRespBase
    {
        /// <summary>
        /// 互动交流历史记录标识
        /// </summary>
        public string historyRecordId { set; get; }

        /// <summary>
        /// 当前状态
        /// </summary>
        public string status { set; get; }

        public ServerResult serverResult { set; get; }
    }
}
