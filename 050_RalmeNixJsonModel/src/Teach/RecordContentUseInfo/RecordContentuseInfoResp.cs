/*
 * Reply for recordContentUseInfo, holding only the server result status and no other data.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.RecordContentUseInfo
{
    [Portal(ProtalName = "recordContentUseInfo")]
    public class RecordContentuseInfoResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
