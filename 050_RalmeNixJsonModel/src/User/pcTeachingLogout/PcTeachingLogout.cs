using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.User.pcTeachingLogout
{
    /// <summary>
    /// 授课登出请求
    /// </summary>
    [Portal(ProtalName = "pcTeachingLogout")]
    public class PcTeachingLogoutReq : IReqBase
    {
        /// <summary>
        /// 授课登录ID
        /// </summary>
        public string loginId { get; set; }
        /// <summary>
        /// 课表ID
        /// </summary>
        public string scheduleId { get; set; }
    }

    /// <summary>
    /// 授课登出返回
    /// </summary>
    [Portal(ProtalName = "pcTeachingLogout")]
    public class PcTeachingLogoutResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
