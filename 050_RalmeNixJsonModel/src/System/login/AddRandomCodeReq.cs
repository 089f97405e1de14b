using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.System.login
{
    /// <summary>
    /// 添加随机码请求信息
    /// </summary>
    [Portal(ProtalName = "addRandomCode")]
    public class AddRandomCodeReq : IReqBase
    {
        /// <summary>
        /// 随机码
        /// </summary>
        public string randomCode { get; set; }
    }
}
