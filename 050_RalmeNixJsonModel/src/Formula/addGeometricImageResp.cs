/*
 * Reply to addGeometricImageReq, under the same portal name: imageId identifies the added image,
 * and serverResult holds the server's outcome.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Formula
{
    [Portal(ProtalName = "addGeometricImage")]
    public class addGeometricImageResp:IRespBase
    {
        public string imageId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
