/*
 * Response for publishBatchPrepareLesson holding only the server result; unlike the add and edit
 * responses, it has no offline or sync members.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.PublishBatchPrepareLesson
{
    /// <summary>
    /// 发布预习任务
    /// </summary>
    [Portal(ProtalName = "publishBatchPrepareLesson")]
    public class publishBatchPrepareLessonResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
