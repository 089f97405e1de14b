/*
 * Request for getContentInfo that identifies one resource by contentId and subContentType
 * together, each tagged with its DBResourceReq role.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System;

namespace RalmeNix.JsonModel.ResourceOperate.getContentInfo
{
    /// <summary>
    /// Sets IsNeedCache with CacheType ResourceCache, and the response names content as its cache
    /// property.
    /// </summary>
    [Portal(ProtalName = "getContentInfo", IsNeedCache = true,CacheType=Enum.CacheType.ResourceCache)]
    public class GetContentInfoReq : IReqBase
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        [DBResourceReq(DbResourceReqType = Enum.DBResourceReqType.ResourceID)]
        public string contentId { get; set; }

        /// <summary>
        /// 跟contentId一起拼接起来唯一定义某个资源
        /// 资源类型值
        /// </summary>
        [DBResourceReq(DbResourceReqType=Enum.DBResourceReqType.SubContentType)]
        public string subContentType { get; set; }
    }
}
