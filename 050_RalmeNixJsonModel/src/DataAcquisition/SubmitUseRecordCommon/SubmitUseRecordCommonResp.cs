/*
 * Response for submitUseRecordCommon; the server result is its only member.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon
{
    [Portal(ProtalName = "submitUseRecordCommon")]
    public class SubmitUseRecordCommonResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
