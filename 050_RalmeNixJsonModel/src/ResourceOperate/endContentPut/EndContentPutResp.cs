using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.endContentPut
{
    /// <summary>
    /// 结束上传资源内容 返回结果
    /// </summary>
    [Portal(ProtalName = "endContentPut")]
    public class EndContentPutResp : IRespBase
    {
        /// <summary>
        /// 【服务器返回结果】
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
