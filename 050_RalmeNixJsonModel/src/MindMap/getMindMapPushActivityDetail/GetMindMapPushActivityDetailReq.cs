/*
 * Request body for getMindMapPushActivityDetail, naming a mind map, schedule, put and class by id.
 * All four are plain strings with no defaults.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.getMindMapPushActivityDetail
{
    [Portal(ProtalName = "getMindMapPushActivityDetail")]
    public class GetMindMapPushActivityDetailReq : IReqBase
    {
        public string mindMapId { get; set; }
        public string scheduleId { get; set; }
        public string putId { get; set; }
        public string classId { get; set; }
    }
}
