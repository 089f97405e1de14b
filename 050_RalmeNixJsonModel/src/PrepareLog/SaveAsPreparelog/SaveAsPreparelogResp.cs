/*
 * Response model for saveAsPreparelog that returns prepareLogId and courseHourId with the server
 * result; unlike the other responses here, it has no OfflineResp.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog
{
    [Portal(ProtalName = "saveAsPreparelog")]
    public class SaveAsPreparelogResp : IRespBase
    {
        public string prepareLogId { get; set; }

        public string courseHourId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
