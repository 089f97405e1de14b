using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System
{
    /// <summary>
    /// 变更主题信息返回类
    /// </summary>
    [Portal(ProtalName = "changeThemeInfo")]
    public class ChangeThemeInfoResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
