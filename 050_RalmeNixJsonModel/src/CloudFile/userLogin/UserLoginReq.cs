/*
 * Holds the login request body for the AIDisk module: a login name, a password and an isCCEUser
 * flag, all sent as strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.CloudFile.userLogin
{
    /// <summary>
    /// 用户登录请求
    /// </summary>
    [Portal(ProtalName = "userLogin", Module = ModuleEnum.AIDisk)]
    public class UserLoginReq : IReqBase
    {

        public string loginName { get; set; }

        public string password { get; set; }

        public string isCCEUser { get; set; }
    }
}
