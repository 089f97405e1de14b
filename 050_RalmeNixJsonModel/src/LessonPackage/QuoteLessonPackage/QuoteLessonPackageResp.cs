using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.QuoteLessonPackage
{
    /// <summary>
    /// 引用备课包中的资源响应包
    /// </summary>
    [Portal(ProtalName = "quoteLessonPackage")]
    public class QuoteLessonPackageResp:IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
