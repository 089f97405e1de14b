/*
 * Response for the same portal name, holding only the server result of the submission.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceAndSoftWare
{
    [Portal(ProtalName = "submitDeviceAndSoftWare")]
    public class SubmitDeviceAndSoftWareResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
