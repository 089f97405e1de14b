/*
 * Response for updateContentPutResultCompared that carries only the ServerResult, so success or
 * failure is read from it alone.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.updateContentPutResultCompared
{
    [Portal(ProtalName = "updateContentPutResultCompared")]
    public class UpdateContentPutResultComparedResp : IRespBase
    {
        public ServerResult serverResult
        {
                get;
                set;
        }
    }
}
