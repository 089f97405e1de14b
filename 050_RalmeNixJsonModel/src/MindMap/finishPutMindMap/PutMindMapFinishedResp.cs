/*
 * Reply to finishPutMindMap; it carries nothing beyond its ServerResult.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.finishPutMindMap
{
    [Portal(ProtalName = "finishPutMindMap")]
    public class PutMindMapFinishedResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
