using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.DeleteTopicSuggestReply
{
    /// <summary>
    /// 删除话题建议回复请求
    /// </summary>
    [Portal(ProtalName = "deleteTopicSuggestReply")]
    public class DelSuggestReplyReq : IReqBase
    {
        /// <summary>
        /// 删除的话题建议的回复Id列表
        /// </summary>
        public List<string> replyIdList { get; set; }
    }
}
