/*
 * Models the answer-feedback query for a pushed content item. The request sends a putId and the
 * last request time, and the response returns counts as strings plus answers, either grouped
 * through ContentPutGroupInfo or as a flat list of MessageReport. The group and report types
 * derive from ModelBase. They pair lowercase JSON fields with capitalised JsonIgnore wrappers that
 * call RaisePropertyChanged with their own name, so bindings go through the wrapper while JSON
 * fills the field. Setting a lowercase field directly raises no notification.
 */
namespace RalmeNix.JsonModel.PushResource.GetContentPutAnswer
{
    using global::System.Collections.ObjectModel;

    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.LaunchMVVM.Model;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using global::System.ComponentModel;

    /// <summary>
    /// putId also appears on each ContentPutGroupInfo returned, so groups can be matched back to
    /// the request.
    /// </summary>
    [Portal(ProtalName = "getContentPutAnswer")]
    public class GetContentPutAnswerReq : IReqBase
    {
        /// <summary>
        /// 推送编号
        /// </summary>
        public string putId { get; set; }

        /// <summary>
        /// 上次请求发送的时间
        /// </summary>
        public string lastRequestTime { get; set; }
    }

    /// <summary>
    /// Counts such as failedNum and submitNum arrive as strings, so they must be parsed before any
    /// arithmetic, and a field absent from the JSON stays null.
    /// </summary>
    [Portal(ProtalName = "getContentPutAnswer")]
    public class GetContentPutAnswerResp : IRespBase
    {
        /// <summary>
        /// 失败的人数
        /// </summary>
        public string failedNum { get; set; }

        /// <summary>
        /// 未提交人数
        /// </summary>
        public string nosubmitNum { get; set; }

        /// <summary>
        /// 查看人数
        /// </summary>
        public string receiveNum { get; set; }

        /// <summary>
        /// 收到答案的人数
        /// </summary>
        public string submitNum { get; set; }

        /// <summary>
        /// 没选择参与的人数
        /// </summary>
        public string noParticipate { get; set; }

        /// <summary>
        /// 能否重新提交 1：能 别的：不能
        /// </summary>
        public string canResubmit { get; set; }

        /// <summary>
        /// 服务器当前时间
        /// </summary>
        public string currentTime { get; set; }

        /// <summary>
        /// 反馈比赛
        /// </summary>
        public ObservableCollection<ContentPutGroupInfo> contentPutGroupList { get; set; }

        /// <summary>
        /// 不分组反馈
        /// </summary>
        public ObservableCollection<MessageReport> contentPutClassList { get; set; }

        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// One feedback group, whose answers arrive in studentAnswerList. studentAnswerListView and
    /// GroupCanVisible are local state that JSON never reads or writes.
    /// </summary>
    public class ContentPutGroupInfo : ModelBase
    {
        /// <summary>
        /// Stays null until some code assigns a view; nothing in this type builds it from
        /// studentAnswerList.
        /// </summary>
        private ICollectionView _studentAnswerListView;

        /// <summary>
        /// Starts as true, so a group read from JSON reports GroupCanVisible true until it is set
        /// otherwise.
        /// </summary>
        private bool groupCanVisible = true;

        /// <summary>
        /// 分组编号
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 活动编号
        /// </summary>
        public string putId { get; set; }

        /// <summary>
        /// A plain auto-property, so replacing the whole list raises no notification. The
        /// ObservableCollection itself still reports items being added and removed.
        /// </summary>
        public ObservableCollection<MessageReport> studentAnswerList { get; set; }

        [JsonIgnore]
        public ICollectionView studentAnswerListView
        {
            get
            {
                return this._studentAnswerListView;
            }
            set
            {
                _studentAnswerListView = value;
                RaisePropertyChanged("studentAnswerListView");
            }
        }

        [JsonIgnore]
        public bool GroupCanVisible
        {
            get
            {
                return this.groupCanVisible;
            }
            set
            {
                this.groupCanVisible = value;
                RaisePropertyChanged("GroupCanVisible");
            }
        }
    }

    /// <summary>
    /// One student's answer record. status, submitStatus, isParticipate, answerType and userAnswer
    /// each have a capitalised JsonIgnore twin that reads and writes the same value and also raises
    /// a notification. everCompared has no twin.
    /// </summary>
    public class MessageReport : ModelBase
    {
        /// <summary>
        /// 是否为图片
        /// </summary>
        private bool _isPictrue;

        /// <summary>
        /// 是否为选择
        /// </summary>
        private bool _isChoice;

        /// <summary>
        /// 筛选状态 2：已发答案 1：已完成
        /// </summary>
        private string _filterStatus;
        

        /// <summary>
        /// 学生编号
        /// </summary>
        public string studentId { get; set; }

        public string studentName { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 完成状态 默认2：已完成 无提交答案 1：已完成 存在提交答案
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 是否已试听，0：未试听 1：已试听
        /// </summary>
        public string submitStatus { get; set; }

        /// <summary>
        /// 是否愿意参加比赛，0：未选择 1：参与 2：不参与
        /// </summary>
        public string isParticipate { get; set; }

        /// <summary>
        /// 回答内容类型
        /// </summary>
        public string answerType { get; set; }

        /// <summary>
        /// 提交的答案
        /// </summary>
        public string userAnswer { get; set; }

        /// <summary>
        /// 是否已对比
        /// </summary>
        public string everCompared { get; set; }

        /// <summary>
        /// Never serialized, so it stays null after deserialization unless code sets it.
        /// </summary>
        [JsonIgnore]
        public string groupName { get; set; }

        /// <summary>
        /// 是否为图片
        /// </summary>
        public bool IsPictrue
        {
            get { return _isPictrue; }
            // IsPictrue has no JsonIgnore, so unlike IsChoice it is written to and read from JSON
            // under this name.
            set
            {
                _isPictrue = value;
                RaisePropertyChanged("IsPictrue");
            }
        }

        [JsonIgnore]
        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // Writes the lowercase status field, so JSON serialized afterwards carries the new
                // value.
                this.status = value;
                RaisePropertyChanged("Status");
            }
        }

        [JsonIgnore]
        public string SubmitStatus
        {
            get
            {
                return this.submitStatus;
            }
            set
            {
                this.submitStatus = value;
                RaisePropertyChanged("SubmitStatus");
            }
        }

        [JsonIgnore]
        public string AnswerType
        {
            get
            {
                return this.answerType;
            }
            set
            {
                this.answerType = value;
                RaisePropertyChanged("AnswerType");
            }
        }

        /// <summary>
        /// This setter raises "IsParticipate", so bindings to IsParticipate are
        /// refreshed by it.
        /// </summary>
        [JsonIgnore]
        public string IsParticipate
        {
            get
            {
                return this.isParticipate;
            }
            set
            {
                this.isParticipate = value;
                RaisePropertyChanged("IsParticipate");
            }
        }

        [JsonIgnore]
        public string UserAnswer
        {
            get
            {
                return this.userAnswer;
            }
            set
            {
                this.userAnswer = value;
                RaisePropertyChanged("UserAnswer");
            }
        }

        [JsonIgnore]
        public bool IsChoice
        {
            // Local selection state only; JSON neither fills it nor sends it.
            get { return _isChoice; }
            set
            {
                _isChoice = value;
                RaisePropertyChanged("IsChoice");
            }
        }

        [JsonIgnore]
        public string FilterStatus
        {
            get
            {
                return _filterStatus;
            }

            set
            {
                // Local filter state; nothing in these types sets it from status or submitStatus.
                _filterStatus = value;
                RaisePropertyChanged("FilterStatus");
            }
        }
    }
}
