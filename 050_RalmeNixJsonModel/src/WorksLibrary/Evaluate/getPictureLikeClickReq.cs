/*
 * Request naming, by picId, the picture whose like data is fetched from getPictureLikeClick, with
 * SearchList caching configured.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "getPictureLikeClick", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class getPictureLikeClickReq : IReqBase
    {
        /// <summary>
        /// 请求的图片的ID
        /// </summary>
        public string picId { get; set; }
    }
}
