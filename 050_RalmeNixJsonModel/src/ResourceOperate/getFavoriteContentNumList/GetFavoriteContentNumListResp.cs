/*
 * Response listing content counts per resource type for a favorite entry, together with the server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteContentNumList
{
    /// <summary>
    /// resourceNum resolves through the getResourceList namespace import, not to the
    /// getResourcesNumber class of the same name.
    /// </summary>
    [Portal(ProtalName = "getFavoriteContentNumList")]
   public class GetFavoriteContentNumListResp:IRespBase
    {
        /// <summary>
        /// 资源数量列表
        /// </summary>
        public List<resourceNum> resourceNumList { get; set; }

        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
