/*
 * Carries the login response: the server result and a UserInfo record whose four fields (userId,
 * loginName, realName and userType) are all plain strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.CloudFile.userLogin
{
    /// <summary>
    /// 用户登录响应
    /// </summary>
    [Portal(ProtalName = "userLogin", Module = ModuleEnum.AIDisk)]
    public class UserLoginResp:IRespBase
    {
        public UserInfo userInfo { get; set; }

        public Public.ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 单点用户
    /// </summary>
    public class UserInfo
    {
        public string userId { get; set; }

        public string loginName { get; set; }
       
        public string realName { get; set; }

        /// <summary>
        /// userType is kept as free text; no enum limits its values.
        /// </summary>
        public string userType { get; set; }
    }
}
