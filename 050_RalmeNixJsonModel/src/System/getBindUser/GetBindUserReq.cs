using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.getBindUser
{
    /// <summary>
    /// 获取绑定的用户请求类
    /// </summary>
    [Portal(ProtalName = "getBindUser")]
    public class GetBindUserReq : IReqBase
    {
        /// <summary>
        /// 随机码
        /// </summary>
        public string randomCode { get; set; }
    }
}
