using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.ReplyPrepareLessonResult
{
    /// <summary>
    ///  回复预习任务
    /// </summary>
    [Portal(ProtalName = "replyPrepareLessonResult")]
    public class ReplyPrepareLessonResultReq : IReqBase
    {
        /// <summary>
        /// 回复任务ID
        /// </summary>
        public string resultId { get; set; }
        /// <summary>
        /// 回复内容
        /// </summary>
        public string content { get; set; }
    }
}
