/*
 * Response for replyPrepareLessonResult: the reply id as a string, plus the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.ReplyPrepareLessonResult
{
    /// <summary>
    /// 回复预习任务
    /// </summary>
    [Portal(ProtalName = "replyPrepareLessonResult")]
    public class ReplyPrepareLessonResultResp : IRespBase
    {
        public string replyId { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
