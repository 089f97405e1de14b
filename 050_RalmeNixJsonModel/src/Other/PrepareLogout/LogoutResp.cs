/*
 * Response to logout, which carries only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.PrepareLogout
{
    /// <summary>
    /// Same ProtalName as LogoutReq, which pairs the two classes.
    /// </summary>
    [Portal(ProtalName = "logout")]
    public class LogoutResp:IRespBase
    {
        /// <summary>
        /// 退出登录结果。 1：退出登录成功  0：退出登录失败
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
