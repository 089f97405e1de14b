/*
 * Response for addFavoriteItem that carries only the server result, under the same ProtalName as
 * AddFavoriteItemReq.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.addFavoriteItem
{
    [Portal(ProtalName="addFavoriteItem")]
   public class AddFavoriteItemResp:IRespBase
    {
        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
