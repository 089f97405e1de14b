using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.login
{
    /// <summary>
    /// 添加随机码返回信息
    /// </summary>
    [Portal(ProtalName = "addRandomCode")]
    public class AddRandomCodeResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
