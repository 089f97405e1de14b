using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.EditPackage
{
    /// <summary>
    /// 修改备授课包响应包
    /// </summary>
    [Portal(ProtalName = "editLessonPackage")]
    public class GetEditLessonPackageResp:IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
