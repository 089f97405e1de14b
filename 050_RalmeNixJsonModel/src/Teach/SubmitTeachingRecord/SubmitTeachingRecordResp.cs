/*
 * Reply for submitTeachingRecord, carrying only the server result status.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.SubmitTeachingRecord
{
    [Portal(ProtalName = "submitTeachingRecord")]
    public class SubmitTeachingRecordResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
