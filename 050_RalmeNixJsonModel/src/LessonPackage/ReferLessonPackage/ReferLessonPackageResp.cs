using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.ReferLessonPackage
{
    /// <summary>
    /// 引用备课包响应包
    /// </summary>
    [Portal(ProtalName = "referLessonPackage")]
    public class ReferLessonPackageResp:IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
