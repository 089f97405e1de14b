using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonResult
{
    /// <summary>
    /// 置顶预习结果请求
    /// </summary>
    [Portal(ProtalName = "topPrepareLessonResult")]
    public class TopPrepareLessonResultReq : IReqBase
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 是否置顶 0非置顶 1置顶
        /// </summary>
        public string isTop { get; set; }
        /// <summary>
        /// 备课id
        /// </summary>
        public string prepareLessonId { get; set; }
        /// <summary>
        /// 任务Id
        /// </summary>
        public string taskId { get; set; }
        /// <summary>
        /// 任务结果Id
        /// </summary>
        public string taskResultId { get; set; }
    }
}
