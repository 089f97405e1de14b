/*
 * Request that adds one geometricImage to the board given by boardId; addGeometricImageResp
 * carries the same portal name.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Formula
{
    [Portal(ProtalName = "addGeometricImage")]
    public class addGeometricImageReq:IReqBase
    {
        public string boardId { get; set; }

        public geometricImage geometricImage { get; set; }
    }
}
