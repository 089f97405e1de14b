/*
 * Models the modifyTaskAuthority response. It carries only the ServerResult, so the outcome of the
 * authority change is read from that object alone.
 */
namespace RalmeNix.JsonModel.Topic.ModifyTaskAuthority
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 修改授权响应
    /// </summary>
    [Portal(ProtalName = "modifyTaskAuthority")]
    public class ModifyTaskAuthorityResp : IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
