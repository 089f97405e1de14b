using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.ClearTeachingData
{
    /// <summary>
    /// 清除班级上次授课请求包
    /// </summary>
    [Portal(ProtalName = "clearTeachingData")]
    public class ClearTeachingDataReq : IReqBase
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 授课日程id
        /// </summary>
        public string scheduleId { get; set; }

    }
}
