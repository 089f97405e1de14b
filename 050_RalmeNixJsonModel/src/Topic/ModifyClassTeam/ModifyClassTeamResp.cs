/*
 * Models the modifyClassTeam response, which echoes historyRecordId and status as strings beside
 * the ServerResult. SubmitClassTeamResp has the same fields but is a separate type under a
 * different Portal name.
 */
namespace RalmeNix.JsonModel.Topic.ModifyClassTeam
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;
    
    /// <summary>
    /// 修改互动交流组队响应
    /// </summary>
    [Portal(ProtalName = "modifyClassTeam")]
    public class ModifyClassTeamResp : IRespBase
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
