/*
 * Reply to createGeometricDrawingBoardReq; boardId is the same kind of id that
 * addGeometricImageReq takes, and it sits beside serverResult.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Formula
{
    [Portal(ProtalName = "createGeometricDrawingBoard")]
    public class createGeometricDrawingBoardResp:IRespBase
    {
        public string boardId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
