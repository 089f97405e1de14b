using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    /// <summary>
    /// 登录
    /// </summary>
    [Portal(ProtalName = "prepareLogin", Module = ModuleEnum.Default, IsFilterWhenPreviewTeach = false)]
    public class LoginReq : IReqBase
    {
        /// <summary>
        /// 登录帐号
        /// </summary>
        public string loginId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 静态密码
        /// </summary>
        public string staticPassword { get; set; }

        /// <summary>
        /// 机构ID
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        /// 终端IP
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// 登录方式
        ///"T"=老师登录
        /// "S"=学生登录
        /// "P"=家长登录
        /// "TMA"=老师登录管理验证
        /// "M"=老师在云平台手机登录
        /// "PD"=大屏课桌登录
        /// </summary>
        public string loginType { get; set; }
    }
}
