/*
 * Request for deleteAutoGroup, naming the group to remove by its autoGroupId.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Paper.DeleteAutoGroup
{
    [Portal(ProtalName = "deleteAutoGroup")]
    public class DeleteAutoGroupReq:IReqBase
    {
        public string autoGroupId { get; set; }
    }
}
