/*
 * Models the getTopicSuggestList response. GetTopicSuggestListResp holds a string totalRecord, the
 * SuggestInfo rows and the ServerResult. SuggestInfo mixes plain wire fields with properties whose
 * setters raise change notifications through ModelBase. It also has JSON-ignored properties
 * (ReplyList, ToGroupString, TipGroupString) that only code can fill. FileExt describes attached
 * resources and is reused by PublishSuggest's Suggest, and EvaluateSwitchRule describes student
 * evaluation entries. Every scalar value in these classes, counts and flags included, is a string.
 */
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Topic.GetTopicSuggestList
{
    using global::System.Collections.ObjectModel;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;
    using RalmeNix.LaunchMVVM;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.ViewModel;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 获取课题建议列表响应
    /// </summary>
    [Portal(ProtalName = "getTopicSuggestList")]
    public class GetTopicSuggestListResp : IRespBase
    {
        /// <summary>
        /// The total arrives as a string, not an int, so anything that compares or adds it must
        /// parse it first.
        /// </summary>
        public string totalRecord
        {
            set;
            get;
        }

       
        /// <summary>
        /// 建议列表
        /// </summary>
        public List<SuggestInfo> suggestList { get; set; }

        /// <summary>
        /// Server status object; every response class in these Topic files declares a serverResult
        /// of this type.
        /// </summary>
        public ServerResult serverResult { set; get; }
    }

    /// <summary>
    /// One suggestion row. It is also the element type of GetTopicSuggestRankListRsp.suggestList,
    /// so a change here affects both portals.
    /// </summary>
    [Serializable]
    public class SuggestInfo : ModelBase, IParameter
    {
        /// <summary>
        /// 小组名称
        /// </summary>
        public string groupName { set; get; }

        public string groupNo { set; get; }

        /// <summary>
        /// 建议Id
        /// </summary>
        public string suggestId { set; get; }

        /// <summary>
        /// 建议内容
        /// </summary>
        public string content { set; get; }

        /// <summary>
        /// 建议类型
        /// perfect：完善
        /// good:：点赞
        /// suggest
        /// </summary>
        public string suggestType { set; get; }

        /// <summary>
        /// 建议创建者Id
        /// </summary>
        public string creatorId { set; get; }

        /// <summary>
        /// 建议创建者名称
        /// </summary>
        public string creatorName { set; get; }

        /// <summary>
        /// 建议创建时间
        /// </summary>
        public string createTime { set; get; }

        /// <summary>
        /// 建议是否置顶
        /// </summary>
        public string isTop { 
            // The setter stores into _isTop and then raises "isTop". There is no equality check,
            // so the notification fires even when the same value is assigned again.
            set 
            {
                this._isTop = value;
                this.RaisePropertyChanged("isTop");
            } 
            get 
            {
                return this._isTop; 
            }
        }
        /// <summary>
        /// Backing store for isTop; writing it directly skips the notification.
        /// </summary>
        private string _isTop;

        public string classId { set; get; }

        /// <summary>
        /// 建议置顶时间
        /// </summary>
        public string topTime { set; get; }

        /// <summary>
        /// 建议排行
        /// </summary>
        public string rank { get; set; }

        /// <summary>
        /// 学生建议评语等级ID
        /// </summary>
        public string _selfEvaluateItemId { get; set; }

        /// <summary>
        /// Notifying wrapper over the public _selfEvaluateItemId property declared above. Both
        /// names read and write the same value, but only assignments through this one raise
        /// "selfEvaluateItemId".
        /// </summary>
        public string selfEvaluateItemId
        {
            set
            {
                this._selfEvaluateItemId = value;
                this.RaisePropertyChanged("selfEvaluateItemId");
            }
            get
            {
                return this._selfEvaluateItemId;
            }
        }

        /// <summary>
        /// 后台返回的老师点评的ID
        /// </summary>
        public string evaluateItemId { get; set; }

        /// <summary>
        /// Backing store for tearcherEvaluateItemId. It is separate from evaluateItemId, which is a
        /// plain property with no notification and no link to this one.
        /// </summary>
        private string _tearcherEvaluateItemId;
        /// <summary>
        /// 教师评语Id
        /// </summary>
        public string tearcherEvaluateItemId 
        {
            set {
                this._tearcherEvaluateItemId = value;
                this.RaisePropertyChanged("tearcherEvaluateItemId");
            }
            get {
                return this._tearcherEvaluateItemId;
            }
        }

        /// <summary>
        /// 被互评次数
        /// </summary>
        public string peerEvalCount { get; set; }

        /// <summary>
        /// 学生评语列表
        /// </summary>
        public List<EvaluateSwitchRule> studentEvaluateList { set; get; }

        /// <summary>
        /// 建议的资源列表
        /// </summary>
        public List<FileExt> fileList { set; get; }

        /// <summary>
        /// 建议的投票数
        /// </summary>
        public string voteCount { get; set; }


        /// <summary>
        /// 对建议是否已经评价过
        /// </summary>
        public string hasAppraise { get; set; }


        /// <summary>
        /// JsonIgnore sits on both the field and the property, so reply data is never read from or
        /// written to the suggestion's JSON. It can only arrive through the ReplyList setter, with
        /// GetSuggestReplyList.SuggestReply as the element type.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        private ObservableCollection<GetSuggestReplyList.SuggestReply> replyList;
        /// <summary>
        /// 回复列表
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ObservableCollection<GetSuggestReplyList.SuggestReply> ReplyList
        {
            // Replacing the whole collection raises "ReplyList". Adding to or removing from the
            // existing collection notifies through ObservableCollection itself instead.
            set 
            {
                this.replyList = value;
                this.RaisePropertyChanged("ReplyList");
            }
            get 
            {
                return this.replyList;
            }
        }

        /// <summary>
        /// Target groups as Topic.groupInfo records. ToGroupString below is a separate string, and
        /// nothing in this class builds it from this list.
        /// </summary>
        public List<groupInfo> toGroupList { set; get; }
        /// <summary>
        /// 回复数
        /// </summary>
        private string replyNum { get; set; }

        /// <summary>
        /// Public notifying wrapper over the private auto-property replyNum; only the public name
        /// is reachable from outside the class.
        /// </summary>
        public string ReplyNum {
            set 
            {
                this.replyNum = value;
                this.RaisePropertyChanged("ReplyNum");
            }
            get 
            {
                return this.replyNum;
            }
        }

        private string toGroupString;
        /// <summary>
        /// 组名组成的字符串
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string ToGroupString
        {
            // JSON-ignored, so the value stays null until code assigns it; each assignment raises
            // "ToGroupString".
            set {
                this.toGroupString = value;
                this.RaisePropertyChanged("ToGroupString");
            }
            get {
                return this.toGroupString;
            }
        }

        private string tipGroupString;
        /// <summary>
        /// 可提示的组名数组
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string TipGroupString
        {
            // Same pattern as ToGroupString: excluded from JSON, null until set, and every set
            // raises "TipGroupString".
            set
            {
                this.tipGroupString = value;
                this.RaisePropertyChanged("TipGroupString");
            }
            get
            {
                return this.tipGroupString;
            }
        }
    }

    /// <summary>
    /// FileExt derives from ViewModelBase rather than ModelBase, and none of its own setters raise
    /// notifications.
    /// </summary>
    [Serializable]
    public class FileExt : RalmeNix.LaunchMVVM.ViewModel.ViewModelBase
    {
        /// <summary>
        /// 资源唯一id
        /// </summary>
        public string fileId { set; get; }

        /// <summary>
        /// 资源存放地址
        /// </summary>
        public string fileUrl { set; get; }

        /// <summary>
        /// 资源大小
        /// </summary>
        public string fileSize { set; get; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string fileType { set; get; }

        /// <summary>
        /// 资源序号
        /// </summary>
        public string sequenceNo { set; get; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { set; get; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { set; get; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string lastUpdateTime { set; get; }

        /// <summary>
        /// 内容子类型
        /// </summary>
        public string subContentType { set; get; }

        /// <summary>
        /// 流媒体标志 0：非流媒体 1；流媒体
        /// </summary>
        public string isStreamFile { set; get; }

        public String contentkey { set; get; }
        public String encryptStatus { set; get; }

        /// <summary>
        /// 本地路径
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string localPath { set; get; }

        /// <summary>
        /// 资源Id,用来在服务器获取资源
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string resourceId { set; get; }

        /// <summary>
        /// content, evaluateItemId and suggestId repeat SuggestInfo fields on each file entry;
        /// nothing in this class ties them to the suggestion that owns the file.
        /// </summary>
        public string content { set; get; }
        public string evaluateItemId { set; get; }
        public string suggestId { set; get; }
    }

    /// <summary>
    /// 评语滚动规则
    /// </summary>
    [Serializable]
    public class EvaluateSwitchRule
    {
        /// <summary>
        /// 等级项ID
        /// </summary>
        public string itemId { set; get; }

        /// <summary>
        /// 次数
        /// </summary>
        public string times { set; get; }

        /// <summary>
        /// 0：评语
        /// 1：历史评语
        /// </summary>
        public string isMine { set; get; }
    }
}
