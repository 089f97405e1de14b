/*
 * Response of the updateMindMapResultCompared portal call; it carries only the server result.
 */
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;


namespace RalmeNix.JsonModel.MindMap.updateMindMapResultCompared
{
    [Portal(ProtalName = "updateMindMapResultCompared")]
    public class UpdateMindMapResultComparedResp : IRespBase
    {
        public ServerResult serverResult { set; get; }
    }
}
