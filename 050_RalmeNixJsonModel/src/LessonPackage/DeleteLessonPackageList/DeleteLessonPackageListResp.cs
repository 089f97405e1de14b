using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList
{
    /// <summary>
    /// 删除备授课包响应包
    /// </summary>
    [Portal(ProtalName = "deleteLessonPackageList")]
    public class DeleteLessonPackageListResp : IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
