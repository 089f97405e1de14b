using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 获取认证信息请求类
    /// </summary>
    [Portal(ProtalName = "getAuthenticationInfo", IsNeedCache = true, CacheType = CacheType.UserCache)]
    public class GetAuthenticationInfoReq : IReqBase
    {
        /// <summary>
        /// 学校ID
        /// </summary>
        public string schoolId { get; set; }

        /// <summary>
        /// 应用ID
        /// </summary>
        public string appId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 登陆名
        /// </summary>
        public string loginName { get; set; }

        /// <summary>
        ///    登录密码
        /// </summary>
        public string password { get; set; }

        /// <summary>
        ///    包名
        /// </summary>
        public string packageName { get; set; }

    }
}
