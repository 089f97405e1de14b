/*
 * Request for the getBookHotList portal, asking for a resource package's hot areas by book, page
 * and prepare log, with attributes that mark it as a cached resource query.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Teach.GetBookHotList
{
    /// <summary>
    /// The cache settings and the BookHotList resource type mirror the Portal attribute on
    /// GetBookHotListResp, so the request and reply describe the same cached resource.
    /// </summary>
    [Portal(ProtalName = "getBookHotList", IsNeedCache = true,OperateType=ResourceOperateType.Query, ResoureType=InterfaceResoureType.BookHotList, CacheType = CacheType.ResourceCache)]
    public class GetBookHotListReq : IReqBase
    {
        /// <summary>
        /// 资源包ID
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public string pageNum { get; set; }

        /// <summary>
        /// 上课资料包ID
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string prepareLogId { get; set; }

        ///<summary>
        /// 最后一次同步请求时间（本地更新时间）
        /// </summary>
        public string lastRequestTime { get; set; }
        ///<summary>
        /// 是否强制刷新
        /// </summary>
        public string isRef { get; set; }

        /// <summary>
        /// Always the string form of SubContentTypeEnum.BookHotList; the empty setter discards any
        /// value a caller or deserializer assigns, so the value tagged for the DB resource request
        /// never changes.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType { get { return EnumUtils.EnumToString(SubContentTypeEnum.BookHotList); } set { } }

    }
}
