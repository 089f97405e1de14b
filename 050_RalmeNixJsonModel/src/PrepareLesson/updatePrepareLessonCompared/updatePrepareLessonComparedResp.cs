/*
 * Response for updatePrepareLessonCompared, carrying only the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLesson.updatePrepareLessonCompared
{
    /// <summary>
    /// 批改预习结果
    /// </summary>
    [Portal(ProtalName = "updatePrepareLessonCompared")]
    public class UpdatePrepareLessonComparedResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
