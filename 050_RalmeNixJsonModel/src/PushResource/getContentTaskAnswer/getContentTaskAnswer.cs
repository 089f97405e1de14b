/*
 * Models the per-task answer query for a class. The request names classId, subCourseTaskId and a
 * list of student ids. The response returns counts and groups; each group holds students, and each
 * student holds answer entries. Both attributes set IsFilterJsonLog. StudentAnswerInfo derives
 * IsAnswered whenever its answer list is assigned, and the other JsonIgnore properties wrap
 * private fields with change notifications.
 */
namespace RalmeNix.JsonModel.PushResource.getContentTaskAnswer
{
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;

    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.LaunchMVVM.ViewModel;

    using Newtonsoft.Json;

    [Portal(ProtalName = "getContentTaskAnswer", IsFilterJsonLog = true)]
    public class GetContentTaskAnswerReq : IReqBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 子栏目任务ID
        /// </summary>
        public string subCourseTaskId { get; set; }

        /// <summary>
        /// 学生ID
        /// </summary>
        public List<string> studentIdList { get; set; }
    }

    [Portal(ProtalName = "getContentTaskAnswer", IsFilterJsonLog = true)]
    public class GetContentTaskAnswerResp : IRespBase
    {
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 答题人数
        /// </summary>
        public string answerCount { get; set; }

        /// <summary>
        /// 能否重新提交 1：能 别的：不能
        /// </summary>
        public string canResubmit { get; set; }

        /// <summary>
        /// 失败数
        /// </summary>
        public string failedNum { get; set; }

        /// <summary>
        /// 未选择
        /// </summary>
        public string notAnswerCount { get; set; }

        /// <summary>
        /// Groups arrive in an ObservableCollection, but each group's student4GroupList is a plain
        /// List, so adding a student raises no collection notification.
        /// </summary>
        public ObservableCollection<GroupInfo> groupList { get; set; }
    }

    /// <summary>
    /// Derives from ViewModelBase, unlike ContentPutGroupInfo, which uses ModelBase.
    /// </summary>
    public class GroupInfo : ViewModelBase
    {
        /// <summary>
        /// Defaults to false, unlike ContentPutGroupInfo where it starts as true, so a group read
        /// from JSON reports GroupCanVisible false until it is set.
        /// </summary>
        private bool groupCanVisible;
        private bool isSelected;

        /// <summary>
        /// 分组Id
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 分组内的学生列表
        /// </summary>
        public List<StudentAnswerInfo> student4GroupList { get; set; }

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

        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                this.isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public class StudentAnswerInfo : ViewModelBase
    {
        private List<ContentAnswerInfo> _contentAnswerList;
        private bool isChoice;
        /// <summary>
        /// Written both by the IsAnswered setter and by the contentAnswerList setter.
        /// </summary>
        private bool isAnswered;

        /// <summary>
        /// 答题情况
        /// </summary>
        public List<ContentAnswerInfo> contentAnswerList
        {
            get { return _contentAnswerList; }
            set
            {
                _contentAnswerList = value;

                // A null or empty list resets isAnswered to false.
                if (_contentAnswerList == null || _contentAnswerList.Count < 1)
                {
                    this.isAnswered = false;
                }
                else if (_contentAnswerList.FindAll(p => p.isParticipate == "1" || p.submitStatus == "1").Count > 0)
                {
                    // Any entry with isParticipate "1" or submitStatus "1" makes it true; for
                    // example, an entry with isParticipate "0" and submitStatus "1" counts. A
                    // non-empty list with no such entry leaves isAnswered unchanged, so an earlier
                    // true value survives.
                    this.isAnswered = true;
                }

                // Only contentAnswerList is announced. isAnswered was changed through its field,
                // so bindings on IsAnswered are not told of the new value.
                RaisePropertyChanged("contentAnswerList");
            }
        }

        /// <summary>
        /// 学生ID
        /// </summary>
        public string studentId { get; set; }

        /// <summary>
        /// 学生名称
        /// </summary>
        public string studentName { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsChoice
        {
            get
            {
                return this.isChoice;
            }
            set
            {
                this.isChoice = value;
                RaisePropertyChanged("IsChoice");
            }
        }

        /// <summary>
        /// 是否回答过
        /// </summary>
        [JsonIgnore]
        public bool IsAnswered
        {
            get { return this.isAnswered; }
            set
            {
                // An assigned value lasts only until contentAnswerList is next set to a null,
                // empty or matching list, which overwrites it.
                this.isAnswered = value;
                RaisePropertyChanged("IsAnswered");
            }
        }
    }

    /// <summary>
    /// One answer entry whose coded fields are all strings, so checks compare text such as "1", as
    /// StudentAnswerInfo does.
    /// </summary>
    public class ContentAnswerInfo : ViewModelBase
    {
        private bool _isChoice;

        /// <summary>
        /// 回答内容类型 1：选择题 2：答题卡 3：文本 4：图片 5：音频  6：视频  7：截屏
        /// </summary>
        public string answerType { get; set; }

        /// <summary>
        /// 是否已对比
        /// </summary>
        public string everCompared { get; set; }

        /// <summary>
        /// 0：未选择  1：参与   2：不参与；.
        /// </summary>
        public string isParticipate { get; set; }

        /// <summary>
        /// 活动编号
        /// </summary>
        public string putId { get; set; }

        /// <summary>
        /// 完成状态  0：未选择、未提交,1：已选择、已提交,当POST有效
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 是否已试听  0：否   1：是
        /// </summary>
        public string submitStatus { get; set; }

        /// <summary>
        /// 回答的内容
        /// </summary>
        public string userAnswer { get; set; }

        /// <summary>
        /// Local selection state that JSON never carries.
        /// </summary>
        [JsonIgnore]
        public bool IsChoice
        {
            get
            {
                return this._isChoice;
            }
            set
            {
                this._isChoice = value;
                RaisePropertyChanged("IsChoice");
            }
        }

        /// <summary>
        /// A plain JsonIgnore auto-property, so it stays null after deserialization and raises no
        /// notification when set.
        /// </summary>
        [JsonIgnore]
        public string Title { get; set; }
    }
}
