using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonTalk
{
    /// <summary>
    /// 置顶预习讨论 请求
    /// </summary>
    [Portal(ProtalName = "topPrepareLessonTalk")]
    public class TopPrepareLessonTalkReq : IReqBase
    {
        /// <summary>
        /// 是否置顶  0是非置顶，1是置顶
        /// </summary>
        public string isTop { get; set; }
        /// <summary>
        /// 预习id
        /// </summary>
        public string prepareLessonId { get; set; }
        /// <summary>
        /// 讨论id
        /// </summary>
        public string talkId { get; set; }
        /// <summary>
        /// 任务id
        /// </summary>
        public string taskId { get; set; }
        /// <summary>
        /// 讨论类型
        /// </summary>
        public string talkType { get; set; }
    }
}
