using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.AddLessonPackage
{
    /// <summary>
    /// 添加备授课包响应包
    /// </summary>
    [Portal(ProtalName = "addLessonPackage")]
    public class AddLessonPackageResp : IRespBase
    {
        /// <summary>
        /// 备授课包id
        /// </summary>
        public string lessonPackageId { get; set; }
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
