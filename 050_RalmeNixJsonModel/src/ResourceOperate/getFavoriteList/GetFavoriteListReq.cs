/*
 * Request for the child directories of one favorite directory, given by parentFavoriteId.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteList
{
    /// <summary>
    /// 查询收藏目录下的子目录列表
    /// </summary>
    [Portal(ProtalName = "getFavoriteList")]
    public class GetFavoriteListReq:IReqBase
    {
        public string parentFavoriteId { get; set; }


    }
}
