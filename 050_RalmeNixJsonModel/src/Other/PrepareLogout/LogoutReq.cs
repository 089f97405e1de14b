using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.PrepareLogout
{
    /// <summary>
    /// 退出登录
    /// </summary>
    [Portal(ProtalName = "logout")]
    public class LogoutReq : IReqBase
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public string loginId { get; set; }
    }
}
