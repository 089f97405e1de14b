/*
 * Reply to publishMindMap, carrying only its ServerResult.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.publishMindMap
{
    [Portal(ProtalName = "publishMindMap")]
    public class PublishMindMapResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
