/*
 * Request body for the finishPutMindMap portal name, carrying only the putId it refers to.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.finishPutMindMap
{
    [Portal(ProtalName = "finishPutMindMap")]
    public class PutMindMapFinishedReq : IReqBase
    {
        public string putId { get; set; }
    }
}
