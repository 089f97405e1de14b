using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.AddCourseHourInfo
{
    /// <summary>
    /// 手工录入课时响应包
    /// </summary>
    [Portal(ProtalName = "addCourseHourInfo")]
    public class AddCourseHourInfoResp : IRespBase
    {
        /// <summary>
        /// 课时id
        /// </summary>
        public string courseHourId { get; set; }
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
