/*
 * Response for topPrepareLessonTalk, carrying only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonTalk
{
    /// <summary>
    /// 置顶预习讨论 响应
    /// </summary>
    [Portal(ProtalName = "topPrepareLessonTalk")]
    public class TopPrepareLessonTalkResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
