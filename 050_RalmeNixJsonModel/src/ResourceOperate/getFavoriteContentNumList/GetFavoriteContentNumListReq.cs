/*
 * Request for per-type content counts under one favorite entry, filtered by resource type and
 * keyword.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteContentNumList
{
    /// <summary>
    /// 查询收藏条目下的内容数量列表
    /// </summary>
    [Portal(ProtalName="getFavoriteContentNumList")]
    public class GetFavoriteContentNumListReq:IReqBase
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        public string resoureType { get; set; }
        /// <summary>
        /// 收藏ID
        /// </summary>
        public string favoriteId { get; set; }

        /// <summary>
        /// Keyword filter, serialized under this exact property name.
        /// </summary>
        public string keword { get; set; }
    }
}
