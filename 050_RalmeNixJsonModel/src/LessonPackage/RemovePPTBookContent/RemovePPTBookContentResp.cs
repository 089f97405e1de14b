using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.RemovePPTBookContent
{
    /// <summary>
    /// 出版社PPT移出备授课包响应包
    /// </summary>
    [Portal(ProtalName = "removePPTBookContent")]
    public class RemovePPTBookContentResp:IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
