using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Game.getGameTemplate
{
    /// <summary>
    /// 查询游戏模板列表请求；gameId 不为空时只查该游戏所用的模板
    /// </summary>
    [Portal(ProtalName = "getGameTemplate")]
    public class GetGameTemplateReq : IReqBase
    {
        /// <summary>
        /// 游戏ID
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
