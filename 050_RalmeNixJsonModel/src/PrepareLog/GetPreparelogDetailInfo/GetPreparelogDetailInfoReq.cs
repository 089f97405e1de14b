/*
 * Request for getPreparelogDetailInfo, marked as needing the resource cache.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo
{
    [Portal(ProtalName = "getPreparelogDetailInfo", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class GetPreparelogDetailInfoReq : IReqBase
    {
        /// <summary>
        /// prepareId is tagged through DBResourceReq as the resource id and subContentType as the
        /// sub content type; courseHourId carries no tag.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string prepareId { get; set; }
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType { get; set; }
        public string courseHourId { get; set; }
    }
}
