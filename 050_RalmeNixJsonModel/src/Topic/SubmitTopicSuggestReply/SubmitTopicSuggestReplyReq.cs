using System;

namespace RalmeNix.JsonModel.Topic.SubmitTopicSuggestReply
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    /// <summary>
    /// 提交课题建议回复请求
    /// </summary>
    [Portal(ProtalName = "submitTopicSuggestReply")]
    public class SubmitTopicSuggestReplyReq : IReqBase
    {
        /// <summary>
        /// 建议Id
        /// </summary>
        public string suggestId { set; get; }

        /// <summary>
        /// 创建者
        /// </summary>
        public String creatorId { set; get; }

        /// <summary>
        /// 回复内容
        /// </summary>
        public string content { set; get; }

        /// <summary>
        /// 回复类型
        /// 1文字回复
        /// 2语音回复
        /// </summary>
        public string type { set; get; }

        /// <summary>
        /// 评语等级项Id
        /// </summary>
        public string evaluateItemId { set; get; }

    }
}
