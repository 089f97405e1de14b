using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.DeleteSuggest
{
    /// <summary>
    /// 删除学生建议请求
    /// </summary>
    [Portal(ProtalName = "deleteSuggest")]
    public class DeleteSuggestReq : IReqBase
    {
        /// <summary>
        /// 识题建议列表
        /// </summary>
        public List<string> suggestIdList { get; set; }
    }
}
