/*
 * Response for submitDeviceUseRecord; like the other submission responses, it carries only the
 * server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceUseRecord
{
    [Portal(ProtalName = "submitDeviceUseRecord")]
    public class SubmitDeviceUseRecordResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
