using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.DeleteSuggest
{
    /// <summary>
    /// 删除学生建议返回结果
    /// </summary>
    [Portal(ProtalName = "deleteSuggest")]
    public class DeleteSuggestResp : IRespBase
    {
        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
