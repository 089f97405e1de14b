using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.AutoPublish
{
    /// <summary>
    /// 自动发布备课包响应包
    /// </summary>
    [Portal(ProtalName = "autoPublish")]
    public class AutoPublishRsp:IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
