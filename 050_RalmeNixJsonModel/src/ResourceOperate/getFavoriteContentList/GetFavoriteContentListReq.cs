using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteContentList
{
    /// <summary>
    /// 查询收藏目内容列表 传入 【教案 课件 视频 音频 通卷 单卷 学案 网页 图片 动漫 FLASH】
    /// </summary>
    [Portal(ProtalName="getFavoriteContentList")]
    public class GetFavoriteContentListReq:IReqBase
    {
        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType { get; set; }
        /// <summary>
        /// 收藏目录ID
        /// </summary>
        public string favoriteId { get; set; }
        /// <summary>
        /// 分页应答
        /// </summary>
        public Pagination pagination { get; set; }

        /// <summary>
        /// Filters items by title text. It goes alongside favoriteId and the paging values.
        /// </summary>
        public string keyword { get; set; }
    }
}
