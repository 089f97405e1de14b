/*
 * Response to prepareLogin. It returns the login account, an sSI string and a UserInfo object with
 * the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    [Portal(ProtalName = "prepareLogin")]
    public class LoginResp : IRespBase
    {
        /// <summary>
        /// 登录账号
        /// </summary>
        public string loginId { get; set; }
        public string sSI { get; set; }
        /// <summary>
        /// The only property here named with an upper-case initial.
        /// </summary>
        public UserInfo UserInfo { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
