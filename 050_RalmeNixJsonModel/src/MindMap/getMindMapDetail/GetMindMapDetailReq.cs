/*
 * Request body for getMindMapDetail. Its DBResourceReq attributes mark which properties hold the
 * resource id and the sub-content type.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.MindMap.getMindMapDetail
{
    [Portal(ProtalName = "getMindMapDetail", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class GetMindMapDetailReq : IReqBase
    {
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string mindMapId { get; set; }
        public string isPushQuery { get; set; }
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType { get { return "70003"; } }
        public string putId { get; set; }
    }
}
