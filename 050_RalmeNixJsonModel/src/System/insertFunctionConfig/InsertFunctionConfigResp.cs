using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.System.insertFunctionConfig
{
    /// <summary>
    ///     插入或修改功能设置返回信息
    /// </summary>
    [Portal(ProtalName = "insertFunctionConfig")]
    public class InsertFunctionConfigResp : IRespBase
    {
        /// <summary>
        /// 服务器返回结果类
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
