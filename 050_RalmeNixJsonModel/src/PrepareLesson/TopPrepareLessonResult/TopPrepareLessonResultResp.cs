/*
 * Response for topPrepareLessonResult, carrying only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.TopPrepareLessonResult
{
    /// <summary>
    /// 置顶预习结果响应
    /// </summary>
    [Portal(ProtalName = "topPrepareLessonResult")]
    public class TopPrepareLessonResultResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
