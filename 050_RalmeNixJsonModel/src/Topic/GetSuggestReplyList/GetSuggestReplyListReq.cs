using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetSuggestReplyList
{
    /// <summary>
    /// 获取话题建议回复列表接口
    /// </summary>
    [Portal(ProtalName = "getSuggestReplyList")]
    public class GetSuggestReplyListReq : IReqBase
    {
        /// <summary>
        /// 话题建议Id
        /// </summary>
        public string suggestId { get; set; }
    }
}
