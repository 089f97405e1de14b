/*
 * Maps the getSuggestReplyList reply: a suggestion id and its replies, each reply a bindable
 * SuggestReply. The reply text is stored exactly as received. It is passed through SignReplaceBack
 * every time it is read, so bindings and code see the converted form while the field keeps the raw
 * one.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using static MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.JsonModel.Topic.GetSuggestReplyList
{
    /// <summary>
    /// 获取话题建议的回复列表返回结果
    /// </summary>
    [Portal(ProtalName = "getSuggestReplyList")]
    public class GetSuggestReplyListResp : IRespBase
    {
        /// <summary>
        /// 建议ID
        /// </summary>
        public string suggestId { get; set; }

        /// <summary>
        /// 回复列表
        /// </summary>
        public List<SuggestReply> replyList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }

    }

    /// <summary>
    /// 识题目的回复
    /// </summary>
    public class SuggestReply : ModelBase
    {
        private string _replyContent;

        /// <summary>
        /// 建议回复人Id
        /// </summary>
        public string replyCreateUserId { get; set; }

        /// <summary>
        /// 建议回复创建人姓名
        /// </summary>
        public string replyCreateUserName { get; set; }

        /// <summary>
        /// 建议回复内容
        /// </summary>
        public string replyContent
        {
            // The conversion runs on every read, not on set. A set raises a change, so bound views
            // read the property again and get the converted text.
            get { return _replyContent.SignReplaceBack(); }
            set
            {
                _replyContent = value;
                RaisePropertyChanged(() => replyContent);
            }
        }

        /// <summary>
        /// 建议回复时间
        /// </summary>
        public string replyPublishTime { get; set; }

        /// <summary>
        /// 建议回复Id
        /// </summary>
        public string replyId { get; set; }
    }


}
