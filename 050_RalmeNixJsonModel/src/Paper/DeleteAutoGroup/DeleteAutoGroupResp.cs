/*
 * Response to deleteAutoGroup; it holds nothing but the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.DeleteAutoGroup
{
    [Portal(ProtalName = "deleteAutoGroup")]
    public class DeleteAutoGroupResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
