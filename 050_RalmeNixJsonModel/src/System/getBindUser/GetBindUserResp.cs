using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.getBindUser
{
    /// <summary>
    /// 获取绑定的用户返回类
    /// </summary>
    [Portal(ProtalName = "getBindUser")]
    public class GetBindUserResp : IRespBase
    {
        ///<summary>is Binded ?</summary>
        public string isBinded { get; set; }

        ///<summary>Container, getter auto generated, setter called by the JsonConvert only.</summary>
        public string loginId { get; set; }
        /// <summary>
        /// Like loginId, these are filled in from the JSON reply.
        /// </summary>
        public string loginName { get; set; }
        public string orgId { get; set; }
        public string userId { get; set; }

        ///<summary>Container, getter auto generated, setter called by the JsonConvert only.</summary>
        public string password { get; set; }
        /// <summary>
        /// Kept as the raw string from the server. It is not parsed here.
        /// </summary>
        public string serverTime { get; set; }

        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
