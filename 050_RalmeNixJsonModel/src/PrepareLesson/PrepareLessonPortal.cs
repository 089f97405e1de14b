/*
 * Defines the JSON request and response shapes for the lesson-preparation calls, plus the nested
 * models those responses carry: discussions, replies, evaluation items, rankings and published
 * results. Each request class and its response class carry a PortalAttribute with the same
 * ProtalName string. Types deriving from ModelBase add view state. Their JsonIgnore properties are
 * skipped by Newtonsoft both when reading and when writing JSON. Their notifying setters raise
 * change events by property-name string. Several serialized setters derive that view state while
 * Newtonsoft assigns JSON values through them, for example status into IsOver, isTop into
 * TopPictureVisibility and rank into RankNum.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;
using static MelroRex.LaunchUtils.StringUtils;
using System.Windows;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLesson
{
#region 添加评论和回复
    /// <summary>
    /// Request that adds a reply under a comment of a discussion. Every field is a string, so
    /// talkType travels as "0" or "1" rather than as a JSON number.
    /// </summary>
    [PortalAttribute(ProtalName = "addTalkReply")]
    public class AddTalkReplyReq : IReqBase
    {
        /// <summary>
        /// 讨论id
        /// </summary>
       public string taskTalkId { get; set; }
        /// <summary>
       /// 评论id
        /// </summary>
       public string talkId { get; set; }
        /// <summary>
        /// 回复内容
        /// </summary>
       public string replyContent { get; set; }
       /// <summary>
       /// 回复或评论类型 0 师生  1 家长
       /// </summary>
       public string talkType { get; set; }
    }

    /// <summary>
    /// Shares its ProtalName string with AddTalkReplyReq. Both attributes must change together to
    /// keep the request and response paired under one name.
    /// </summary>
    [PortalAttribute(ProtalName = "addTalkReply")]
    public class AddTalkReplyResp : IRespBase
    {
        /// <summary>
        /// 添加回复成功时返回该条信息id
        /// </summary>
       public string replyId
       {
           get;
           set;
       }

       public ServerResult serverResult { get; set; }
    }
#endregion

#region 添加讨论
    /// <summary>
    /// Request that posts a new discussion. content, taskTalkId and classId are plain
    /// auto-properties, so nothing checks them before serialization. Under default Newtonsoft
    /// settings an unset value is written as JSON null.
    /// </summary>
    [PortalAttribute(ProtalName = "addTaskTalk")]
    public class AddTaskTalkReq:IReqBase
    {
        /// <summary>
        /// 讨论内容
        /// </summary>
       public string content
       {
           get;
           set;
       }
       public string taskTalkId
       {
           get;
           set;
       }
       public string classId
       {
           get;
           set;
       }
       /// <summary>
       /// 讨论类型 0 师生  1 家长
       /// </summary>
       public string talkType { get; set; }
    }

    /// <summary>
    /// Paired with AddTaskTalkReq. Apart from serverResult, talkId is its only payload.
    /// </summary>
    [PortalAttribute(ProtalName = "addTaskTalk")]
    public class AddTaskTalkResp : IRespBase
    {
        /// <summary>
        /// 添加讨论成功时返回该条记录id
        /// </summary>
       public string talkId
       {
           get;
           set;
       }

       public ServerResult serverResult { get; set; }
    }
#endregion

#region 删除作业结果回复
    /// <summary>
    /// Deletion takes a list of reply ids, so one call can remove several result replies. The list
    /// is serialized exactly as given, including when it is empty.
    /// </summary>
    [PortalAttribute(ProtalName = "deletePrepareLessonResultReply")]
    public class DeletePrepareLessonResultReplyReq : IReqBase
    {
        /// <summary>
        /// 作业结果回复列表
        /// </summary>
        public List<string> replyIdList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Response for the bulk result-reply delete; it carries only serverResult.
    /// </summary>
    [PortalAttribute(ProtalName = "deletePrepareLessonResultReply")]
    public class DeletePrepareLessonResultReplyResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
#endregion

#region 删除回复
    /// <summary>
    /// Unlike the bulk result-reply delete above, this removes one reply, addressed by the full
    /// chain of discussion id, comment id and reply id.
    /// </summary>
    [PortalAttribute(ProtalName = "delTalkReply")]
    public class DelTalkReplyReq : IReqBase
    {
        /// <summary>
        /// 讨论id
        /// </summary>
       public string taskTalkId { get; set; }
       /// <summary>
       /// 评论id
       /// </summary>
       public string talkId { get; set; }
       /// <summary>
       /// 回复id
       /// </summary>
       public string replyId { get; set; }
    }

    [PortalAttribute(ProtalName = "delTalkReply")]
    public class DelTalkReplyResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
#endregion

#region 删除讨论
    /// <summary>
    /// Deletes discussions in bulk through talkList. The ids are sent exactly as given, duplicates
    /// included.
    /// </summary>
    [PortalAttribute(ProtalName = "delTaskTalk")]
    public class DelTaskTalkReq : IReqBase
    {
        /// <summary>
        /// 讨论列表
        /// </summary>
       public List<string> talkList { get; set; }
    }

    [PortalAttribute(ProtalName = "delTaskTalk")]
    public class DelTaskTalkResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
#endregion

#region 获取评价项列表
    /// <summary>
    /// Empty request: the evaluation item list is fetched with no fields of its own.
    /// </summary>
    [PortalAttribute(ProtalName = "getEvaluateItemList")]
    public class GetEvaluateItemListReq : IReqBase
    {
    }

    [PortalAttribute(ProtalName = "getEvaluateItemList")]
    public class GetEvaluateItemListResp : IRespBase
    {
        /// <summary>
        /// The response nests two levels: each EvaluateModule holds its own list of EvaluateItem
        /// entries.
        /// </summary>
        public List<EvaluateModule> evaluateTypeList { get; set; }
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// Plain JSON container with no change notification, unlike EvaluateItem. Replacing its list
    /// after creation raises no property-changed event.
    /// </summary>
    public class EvaluateModule
    {
        /// <summary>
        /// 评价类型
        /// </summary>
       public string evaluateType
       {
           get;
           set;
       }

       /// <summary>
        /// 0,特殊模板（如五指操和计算本中特殊模板，需要显示图片） 1, 通用模板  
       /// </summary>
       public string isUrl
       {
           get;
           set;
       }
       
       /// <summary>
       /// () 评价条目
       /// </summary>
       public List<EvaluateItem> evaluateSectionItemList { get; set; }
    }

    /// <summary>
    /// Evaluation item that can be marked selected. Only itemId, displayUI and lang come from JSON.
    /// </summary>
    public class EvaluateItem : ModelBase
    {
        private bool _evaluateSelected;
        public string itemId { get; set; }
        public string displayUI { get; set; }
        public string lang { get; set; }
        
        /// <summary>
        /// Selection is view state only. JsonIgnore keeps it out of requests and out of
        /// deserialization, so every freshly read item starts unselected (false).
        /// </summary>
        [JsonIgnore]
        public bool EvaluateSelected
        {
            get
            {
                return _evaluateSelected;
            }
            set
            {
                _evaluateSelected = value;
                RaisePropertyChanged("EvaluateSelected");
            }
        }
        
    }
#endregion

#region 获取排行榜成功
    /// <summary>
    /// Ranking query scoped by class, publish and task ids. orderField starts at "0", so a request
    /// built without setting it still sends an ordering value.
    /// </summary>
    [PortalAttribute(ProtalName = "getRankList")]
    public class GetRankListReq : IReqBase
    {
        public string classId
        {
            get;
            set;
        }

        public string publishId
        {
            get;
            set;
        }
        public string taskId
        {
            get;
            set;
        }

        private string _orderField = "0";
        public string orderField
        {
            get
            {
                return _orderField;
            }
            set
            {
                _orderField = value;
            }
        }
       
    }

    /// <summary>
    /// Unlike most responses in this file, it derives from ModelBase, so replacing rankInfoList
    /// raises a change notification.
    /// </summary>
    [PortalAttribute(ProtalName = "getRankList")]
    public class GetRankListResp : ModelBase, IRespBase
    {
        /// <summary>
        /// Starts as an empty collection, so reading rankInfoList before any data arrives yields no
        /// items rather than null. Assigning null through the setter, which JSON null does by
        /// default, removes that guarantee.
        /// </summary>
        private ObservableCollection<RankResultItem> _rankInfoList = new ObservableCollection<RankResultItem>();

        /// <summary>
        /// 排行信息列表
        /// </summary>
       public ObservableCollection<RankResultItem> rankInfoList
       {
           get
           {
               return _rankInfoList;
           }
           set
           {
               _rankInfoList = value;
               RaisePropertyChanged("rankInfoList");
           }
       }

       public ServerResult serverResult { get; set; }
    }
#endregion

#region 修改作业结果回复
    /// <summary>
    /// Edits the text of one result reply, addressed only by replyId.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyPrepareLessonResultReply")]
    public class ModifyPrepareLessonResultReplyReq : IReqBase
    {
        /// <summary>
        /// 作业结果回复id
        /// </summary>
       public string replyId
       {
           get;
           set;
       }

        /// <summary>
       /// 回复内容
        /// </summary>
       public string content
       {
           get;
           set;
       }
     }

    /// <summary>
    /// Response to the result-reply edit; it carries only serverResult.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyPrepareLessonResultReply")]
    public class ModifyPrepareLessonResultReplyResp : IRespBase
    {

       public ServerResult serverResult { get; set; }
    }
#endregion

#region 修改讨论
    /// <summary>
    /// Edits a discussion comment's content. Both talkId and taskTalkId are sent to locate the
    /// comment.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyPrepareLessonTaskTalk")]
    public class ModifyPrepareLessonTaskTalkReq : IReqBase
    {
        /// <summary>
        /// 讨论内容 
        /// </summary>
        public string content
        {
            get;
            set;
       }
         /// <summary>
        /// 评论id
         /// </summary>
       public string talkId
       {
           get;
           set;
       }
         /// <summary>
        /// 讨论id
         /// </summary>
       public string taskTalkId
       {
           get;
           set;
       }
     }

    /// <summary>
    /// Response to the comment edit; it carries only serverResult.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyPrepareLessonTaskTalk")]
    public class ModifyPrepareLessonTaskTalkResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
     }
#endregion

#region 修改回复
    /// <summary>
    /// Edits a reply's content. The reply is located through the same taskTalkId, talkId and
    /// replyId chain that DelTalkReplyReq uses, plus talkType as in AddTalkReplyReq.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyReplyPrepareLessonTaskTalk")]
    public class ModifyReplyPrepareLessonTaskTalkReq : IReqBase
    {
        /// <summary>
        /// 讨论id
        /// </summary>
       public string taskTalkId
       {
           get;
           set;
       }
        /// <summary>
       /// 评论id
        /// </summary>
       public string talkId
       {
           get;
           set;
       }
        /// <summary>
       /// 回复id
        /// </summary>
       public string replyId
       {
           get;
           set;
       }
        /// <summary>
       /// 回复内容
        /// </summary>
       public string replyContent
       {
           get;
           set;
       }
       /// <summary>
       ///回复或评论类型 0 师生  1 家长
       /// </summary>
       public string talkType { get; set; }
     }

    /// <summary>
    /// Response to the reply edit; it carries only serverResult.
    /// </summary>
    [PortalAttribute(ProtalName = "modifyReplyPrepareLessonTaskTalk")]
    public class ModifyReplyPrepareLessonTaskTalkResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
       
     }
#endregion

#region 发布成功的作业列表
    /// <summary>
    /// Paged query for published results. Both this request and its response set IsFilterJsonLog =
    /// true in addition to the shared ProtalName.
    /// </summary>
    [PortalAttribute(ProtalName = "prepareGetLessonResultList", IsFilterJsonLog = true)]
    public class PrepareLessonResultListReq : IReqBase
    {
        /// <summary>
        /// 查询条件列表。1 根据名字搜索 chinese  2 calendar  createTime 3  按创建时间倒序排列  4 按作业名称排列 5 题型
        /// </summary>
        public List<SearchCondition> searchConditionList
        {
            get;
            set;
        }
        public Pagination pagination { get; set; }
        /// <summary>
        /// 排序方式 采用什么排序 等值 0; 汉语拼音升序 1;汉语拼音降序 2;日期升序 3;日期降序
        /// </summary>
        public string orderBySupport
        {
            get;
            set;
        }

        /// <summary>
        /// Optional narrowing of the result list to specific students. Nothing in this class fills
        /// or requires it.
        /// </summary>
        public List<string> studentIdList { get; set; }
    }
    
    /// <summary>
    /// Result list response that turns three string flags into view values inside their setters:
    /// status, isAllowEval and canResubmit. Those setters run when Newtonsoft assigns the JSON
    /// values, so the derived properties are ready once deserialization finishes.
    /// </summary>
    [PortalAttribute(ProtalName = "prepareGetLessonResultList", IsFilterJsonLog = true)]
    public class PrepareLessonResultListResp : ModelBase, IRespBase
    {
        /// <summary>
        /// 书本
        /// </summary>
       public string bookId { get; set; }
        /// <summary>
       /// 章节id
        /// </summary>
       public string catalogId { get; set; }
       /// <summary>
       /// 创建用户id
       /// </summary>
       public string createUserId { get; set; }

       public string createUserName { get; set; }

       public ServerResult serverResult { get; set; }

       /// <summary>
       /// taskList and task are independent: task holds one result task and taskList holds a
       /// collection. Nothing in this class keeps the two in step.
       /// </summary>
       public ObservableCollection<ResultTask> taskList { get; set; }
       /// <summary>
       /// 趣味练习作业
       /// </summary>
        public ResultTask task
       {
           get;
           set;
       }

       /// <summary>
       /// 章节目录标题
       /// </summary>
       public string title { get; set; }

        /// <summary>
       /// 班级总数
        /// </summary>
       public string totalNum
       {
           get;
           set;
       }
       public string finishTime
       {
           get;
           set;
       }

       public string publishTime { get; set; }
       public string limitTime { get; set; }

       public string currentTime { get; set; }
       private string _status;
       /// <summary>
       /// 1 进行中 2已结束
       /// </summary>
       public string status
       {
           get
           {
               return _status;
           }
           set
           {
               _status = value;
               // Maps status to IsOver: exactly "1" gives "1" and any other value gives "0". For
               // example, status "2" makes IsOver "0". Because Equals is called on the value
               // itself, a null status throws NullReferenceException here, so status must be
               // non-null. IsOver raises its own notification before status does.
               IsOver = value.Equals("1") ? "1" : "0";
               RaisePropertyChanged("status");
           }
       }

       private string _isAllowEval;
       /// <summary>
       /// 是否允许修改 0允许 1 不允许
       /// </summary>
       public string isAllowEval
       {
           get { return _isAllowEval; }
           set
           {
               _isAllowEval = value;
               // Writes the backing field rather than CanEval, so CanEval's setter does not run.
               // The explicit CanEval notification two lines below stands in for it. "0" makes
               // CanEval true and "1" makes it false. As with status, a null value throws.
               _canEval = value.Equals("0");
               RaisePropertyChanged("isAllowEval");
               RaisePropertyChanged("CanEval");
           }
       }

       private string _canResubmit;
       /// <summary>
       /// 是否可以重交的标志 0，可以重交，1，不可以重交
       /// </summary>
       public string canResubmit
       {
           get { return _canResubmit; }
           set
           {
               _canResubmit = value;
               // Same pattern as isAllowEval: "0" sets IsResubmit true and anything else sets it
               // false. IsResubmit is announced explicitly because its setter is bypassed.
               _isResubmit = value.Equals("0");
               RaisePropertyChanged("canResubmit");
               RaisePropertyChanged("IsResubmit");
           }
       }


       /// <summary>
       /// Defaults to "1" until status is assigned. Because of JsonIgnore it is never read from
       /// JSON, so it only changes through this default, the status setter or direct assignment.
       /// </summary>
       private string _isOver = "1";
       /// <summary>
       /// 是否结束，0结束，1是未结束
       /// </summary>
       [JsonIgnore]
       public string IsOver
       {
           get { return _isOver; }
           set { _isOver = value; RaisePropertyChanged("IsOver"); }
       }
       /// <summary>
       /// Setting IsResubmit directly leaves canResubmit unchanged; the derivation runs only from
       /// canResubmit to IsResubmit.
       /// </summary>
       private bool _isResubmit;
       /// <summary>
       /// 是否可以重交的标志 0，可以重交，1，不可以重交
       /// </summary>
       [JsonIgnore]
       public bool IsResubmit
       {
           get { return _isResubmit; }
           set { _isResubmit = value; RaisePropertyChanged("IsResubmit"); }
       }

       /// <summary>
       /// Same one-way rule: assigning CanEval does not alter isAllowEval.
       /// </summary>
       private bool _canEval;
       [JsonIgnore]
       public bool CanEval
       {
           get { return _canEval; }
           set { _canEval = value; RaisePropertyChanged("CanEval"); }
       }

    }

   /// <summary>
   /// One result task. Most members are plain JSON auto-properties. content, the two answer counts
   /// and resourceList notify on change. The JsonIgnore members hold display text, selection and
   /// visibility state that is never read from JSON.
   /// </summary>
   public class ResultTask : ModelBase
    {
        #region 修改的JSON
       private ObservableCollection<Resource> _resourceList;
       public string content
       {
           get
           {
               return _content;
           }
           set
           {
               _content = value;
               RaisePropertyChanged("content");
           }
       }

       /// <summary>
       /// 答题人数
       /// </summary>
       public int answerCount
       {
           get
           {
               return _answerCount;
           }
           set
           {
               _answerCount = value;
               RaisePropertyChanged("answerCount");
           }
       }

       /// <summary>
       /// 未答人数
       /// </summary>
       public int notAnswerCount
       {
           get
           {
               return _notAnswerCount;
           }
           set
           {
               _notAnswerCount = value;
               RaisePropertyChanged("notAnswerCount");
           }
       }

        public string isTalk
        {
            get;
            set;
        }

        public int notJoinCount
        {
            get;
            set;
        }

        /// <summary>
        /// 未接收人数
        /// </summary>
        public int notReceiveCount
        {
            get;
            set;
        }

        public string sequence
        {
            get;
            set;
        }

        public string taskId
        {
            get;
            set;
        }
        public string taskTitle
        {
            get;
            set;
        }


        public Paper paper
        {
            get;
            set;
        }
        public ObservableCollection<Resource> resourceList
        {
            // Creates an empty collection on first read, so callers can add to resourceList
            // without a null check even when the JSON omitted it. This lazy creation raises no
            // change notification.
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("resourceList");
            }
        }
        
        /// <summary>
        /// 作业提交结果中全是用的
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> taskGroupList
        {
            get;
            set;
        }

        /// <summary>
        /// SequenceString through PutId are JsonIgnore and carry no notification.
        /// ChartSelectedItemID further down has no JsonIgnore, so it is read and written under its
        /// own name.
        /// </summary>
        [JsonIgnore]
        public string SequenceString
        {
            get;
            set;
        }
        [JsonIgnore]
        public string SequenceName
        {
            get;
            set; // 1，数学口算 2，语文默写 3，视频 4，音频 5,语文响应 6,数学直播 101，自主练习7小学语文括号注音 8词对匹配 9 形近字组词 10 量词搭配 11 一词多义造多个句子 12 读句子选出不恰当的词语 13 段落排序 14 完形填空 15 修改病句 16 小学英语选择题,17 16 小学英语选择题,17小学英语填空题 18 小学英语看图写话',
        }
        [JsonIgnore]
        public string SequenceName2
        {
            get;
            set;
        }
        [JsonIgnore]
        public bool IsSelected
        {
            get;
            set;
        }
        [JsonIgnore]
        public string PutId
        {
            get;
            set;
        }
        /// <summary>
        /// No initializer, so it starts at Visibility.Visible, the enum's zero value. It is
        /// separate from the same-named property on TaskResultGroupInfo.
        /// </summary>
        private Visibility groupButtonVisibility;
        [JsonIgnore]
        public Visibility GroupButtonVisibility
        {
            get { return groupButtonVisibility; }
            set { groupButtonVisibility = value; RaisePropertyChanged("GroupButtonVisibility"); }
        }

        /// <summary>
        /// Display text for the not-received count, held apart from notReceiveCount. Nothing in
        /// this class derives one from the other.
        /// </summary>
        private string _strNotReceive;
        [JsonIgnore]
        public string StrNotReceive
        {
            get
            {
                return _strNotReceive;
            }
            set
            {
                _strNotReceive = value;
                RaisePropertyChanged("StrNotReceive");
            }
        }

        /// <summary>
        /// 统计图表选择中图表的ID
        /// </summary>
       public string ChartSelectedItemID
        {
            get;
            set;
        }

        /// <summary>
        /// _content starts as "", so content reads empty rather than null until assigned. The two
        /// counts start at 0.
        /// </summary>
        private string _content = "";
        private int _answerCount;
    private int _notAnswerCount;
    #endregion
    }

    /// <summary>
    /// Picture attached to a result. Only resultPicPath raises a change notification; the other
    /// members are plain JSON values.
    /// </summary>
    public class ResultPicList : ModelBase
    {
        /// <summary>
        /// 图片ID
        /// </summary>
        public string fileId
        {
            get;
            set;
        }

        /// <summary>
        /// 图片类型 1 教师图片 2学生图片
        /// </summary>
        public string fileType
        {
            get;
            set;
        }

        public string fileUrl
        {
            get;
            set;
        }
        public long filesize
        {
            get;
            set;
        }
        /// <summary>
        /// 图片类型 0普通 1客观题 2 试题
        /// </summary>
        public string subContentType
        {
            get;
            set;
        }

        /// <summary>
        /// 广场教师详情页 使用
        /// </summary>
        public string resultPicName { get; set; }

        private string _resultPicPath;
        /// <summary>
        /// 广场教师详情页 ，学生作业报告详情 使用
        /// </summary>
        public string resultPicPath
        {
            get
            {
                return _resultPicPath;
            }
            set
            {
                _resultPicPath = value;
                RaisePropertyChanged("resultPicPath");
            }
        }

        /// <summary>
        /// 图片类型 1 结果图片  2 截屏图片  3回复图片
        /// </summary>
        public string resultPicType { get; set; }

        /// <summary>
        /// isSnapshot defaults to "0" when the JSON omits it. Its setter raises no change
        /// notification.
        /// </summary>
        private string _isSnapshot="0";
        /// <summary>
        /// 是否是截图 0 不是 1 是
        /// </summary>
        public string isSnapshot
        {
            get { return _isSnapshot; }
            set
            {
                _isSnapshot = value;
            }
        }

        public string snapshotPath { get; set; }
        public string creatUser { get; set; }
        public string publishId { get; set; }
        public string createUserId { get; set; }
        public string createUserName { get; set; }
        public string publishTime { get; set; }

    }

    /// <summary>
    /// One reply. content is stored raw but read back through SpecialSignConvert.SignReplaceBack.
    /// Each assignment also seeds ModifyContent, which can then be changed independently of
    /// content.
    /// </summary>
    public class ReplyInfo : ModelBase
    {
        /// <summary>
        /// 回复id
        /// </summary>
        public string replyId
        {
            get;
            set;
        }

        /// <summary>
        /// 回复创建人id
        /// </summary>
        public string creatorId
        {
            get;
            set;
        }

        /// <summary>
        /// 回复创建人姓名
        /// </summary>
        public string creatorName
        {
            get;
            set;
        }

        /// <summary>
        /// Starts Collapsed, and no code in this class changes it.
        /// </summary>
        private Visibility _editButtonVisibility = Visibility.Collapsed;
        [JsonIgnore]
        public Visibility EditButtonVisibility
        {
            get { return _editButtonVisibility; }
            set
            {
                _editButtonVisibility = value;
                RaisePropertyChanged("EditButtonVisibility");
            }
        }

        /// <summary>
        /// 0：教师，1：学生
        /// </summary>
        public string userType
        {
            get;
            set;
        }

        private string _content;
        /// <summary>
        /// 回复内容
        /// </summary>
        public string content
        {
            get
            {
                // Every read passes the stored text through SignReplaceBack. The getter's result
                // can therefore differ from what was assigned, and serializing a ReplyInfo writes
                // the converted text, not the stored one.
                return SpecialSignConvert.SignReplaceBack(_content);
            }
            set
            {
                _content = value;
                // ModifyContent receives the raw assigned value, not the converted text the getter
                // returns. Setting ModifyContent later does not flow back into content.
                ModifyContent = value;
                RaisePropertyChanged("content");
            }
        }

        private string _modifyContent;
        [JsonIgnore]
        public string ModifyContent
        {
            get
            {
                return _modifyContent;
            }
            set
            {
                _modifyContent = value;
                RaisePropertyChanged("ModifyContent");
            }
        }
        /// <summary>
        /// Backing field for CreatorDisplayName, which is JsonIgnore and separate from creatorName.
        /// Nothing in this class fills it.
        /// </summary>
        private string _creatorDisplayName;

        [JsonIgnore]
        public string CreatorDisplayName
        {
            get
            {
                return _creatorDisplayName;
            }
            set
            {
                _creatorDisplayName = value;
                RaisePropertyChanged("CreatorDisplayName");
            }
        }

        public string createTime { get; set; }
        public string lastModifyTime { get; set; }


        /// <summary>
        /// 创建人头像
        /// </summary>
        public string userImg { get; set; }
    }

   /// <summary>
   /// A student's result for a task: content, pictures, evaluations, rank and replies. The isTop
   /// and rank setters derive the JsonIgnore values TopPictureVisibility and RankNum.
   /// </summary>
   public class TaskResultInfo : ModelBase
   {

       /// <summary>
       /// 创建人Id
       /// </summary>
       public string createUserId
       {
           get;
           set;
       }

       /// <summary>
       /// 创建人姓名
       /// </summary>
       public string createUserName
       {
           get;
           set;
       }



       /// <summary>
       /// 五指操自主评价评价项id
       /// </summary>
       public string evaluateItemId
       {
           get;
           set;
       }

       /// <summary>
       /// Defaults to "0", which matches TopPictureVisibility starting Collapsed. This matters
       /// because the setter that syncs the two does not run for the initializer.
       /// </summary>
       private string _isTop= "0";
       /// <summary>
       /// 是否置顶 0：没有置顶，1：已置顶
       /// </summary>
       public string isTop
       {
           get
           {
               return _isTop;
           }
           set
           {
               _isTop = value;
               // Only the exact string "1" shows the top marker; "0", null or any other value
               // collapses it. It uses "1".Equals(value), so a null isTop is accepted here, unlike
               // status on the list response.
               TopPictureVisibility = "1".Equals(value) ? Visibility.Visible : Visibility.Collapsed;
               RaisePropertyChanged("isTop");
           }
       }

       private string _topTime = "";
       /// <summary>
       /// 置顶时间
       /// </summary>
       public string topTime
       {
           get
           {
               return _topTime;
           }
           set
           {
               _topTime = value;
               RaisePropertyChanged("topTime");
           }
       }

       /// <summary>
       /// 发布时间
       /// </summary>
       public string publishTime
       {
           get;
           set;
       }

       /// <summary>
       /// 作业结果内容
       /// </summary>
       public string resultContent
       {
           get;
           set;
       }

       /// <summary>
       /// 上传图片列表
       /// </summary>
       private ObservableCollection<ResultPicList> _resultPicList;
       public ObservableCollection<ResultPicList> resultPicList
       {
           // Created lazily like ResultTask.resourceList, so resultPicList never reads as null.
           get { return _resultPicList ?? (_resultPicList = new ObservableCollection<ResultPicList>()); }
           set
           {
               _resultPicList = value;
               RaisePropertyChanged("resultPicList");
           }
       }

       /// <summary>
       /// Plain bool with no notification and no JsonIgnore, so it is serialized under this name
       /// and defaults to false.
       /// </summary>
       public bool HasSnapshotPic { get; set; }

       /// <summary>
       /// 已评价的数量
       /// </summary>
       public string peerEvalCount
       {
           get;
           set;
       }

       /// <summary>
       /// 互评列表
       /// </summary>
       private ObservableCollection<StudentEvaluate> _studentEvaluateList;
       public ObservableCollection<StudentEvaluate> studentEvaluateList
       {
           // Not created lazily, unlike resultPicList: reads return null until a list is assigned
           // or deserialized.
           get { return _studentEvaluateList; }
           set
           {
               _studentEvaluateList = value;
               RaisePropertyChanged("studentEvaluateList");
           }
       }

       /// <summary>
       /// 教师评价
       /// </summary>
       public string resultAssess
       {
           get;
           set;
       }

       private string _rank;
       /// <summary>
       /// 排名
       /// </summary>
       public string rank
       {
           get
           {
               return _rank;
           }
           set
           {
               _rank = value;
               int temRankNum;
               // TryParse leaves 0 on failure. So "3" gives RankNum 3, while null, "" or "3rd"
               // give 0, and the parse never throws. RankNum's notification fires before rank's.
               int.TryParse(_rank, out temRankNum);
               RankNum = temRankNum;
               RaisePropertyChanged("rank");
           }
       }


       /// <summary>
       /// Integer copy of rank. Because of JsonIgnore it comes only from the rank setter or direct
       /// assignment, and setting it does not update rank.
       /// </summary>
       private int _rankNum;
       /// <summary>
       /// 排名数字
       /// </summary>
       [JsonIgnore]
       public int RankNum
       {
           get
           {
               return _rankNum;
           }
           set
           {
               _rankNum = value;
               RaisePropertyChanged("RankNum");
           }
       }

       /// <summary>
       /// JsonIgnore text held beside replyList. Nothing in this class links it to the replies.
       /// </summary>
       private string _replyContent;
       /// <summary>
       /// 回复内容
       /// </summary>
       [JsonIgnore]
       public string ReplyContent
       {
           get
           {
               return _replyContent;
           }
           set
           {
               _replyContent = value;
               RaisePropertyChanged("ReplyContent");
           }
       }


       /// <summary>
       /// 总分
       /// </summary>
       public string totalRank
       {
           get;
           set;
       }

       private string _selfEvaluateItemId;
       /// <summary>
       /// 学生自评五指操选择的评价项ID
       /// </summary>
       public string selfEvaluateItemId
       {
           get
           {
               return _selfEvaluateItemId;
           }
           set
           {
               _selfEvaluateItemId = value;
               RaisePropertyChanged("selfEvaluateItemId");
           }
       }

       private string _teacherEvaluateItemId;
       /// <summary>
       /// 教师评价五指操的结果
       /// </summary>
       public string teacherEvaluateItemId
       {
           get { return _teacherEvaluateItemId; }
           set
           {
               _teacherEvaluateItemId = value;
               RaisePropertyChanged("teacherEvaluateItemId");
           }
       }

       private string _parentsignature;
       /// <summary>
       /// 家长签名
       /// </summary>
       public string parentsignature
       {
           get { return _parentsignature; }
           set
           {
               _parentsignature = value;
               RaisePropertyChanged("parentsignature");
           }
       }


       /// <summary>
       /// replyList is not created lazily and may be null. ReplyTop10List below is a separate
       /// collection with no notification, and nothing in this class fills it from replyList.
       /// </summary>
       private ObservableCollection<ReplyInfo> _replyList;
       /// <summary>
       /// 回复列表
       /// </summary>
       public ObservableCollection<ReplyInfo> replyList
       {
           get { return _replyList; }
           set
           {
               _replyList = value;
               RaisePropertyChanged("replyList");
           }
       }

       /// <summary>
       /// 回复列表中最新的10条
       /// </summary>
       [JsonIgnore]
       public ObservableCollection<ReplyInfo> ReplyTop10List {
           get;
            set;
       }
       /// <summary>
       /// 作业结果ID
       /// </summary>
       public string taskResultId
       {
           get;
           set;
       }

       /// <summary>
       /// 支持次数
       /// </summary>
       public int supportTimes
       {
           get;
           set;
       }

       private string _snapShotUrl;
       /// <summary>
       /// 作业快照(HTML源码)
       /// </summary>
       public string snapShotUrl
       {
           get { return _snapShotUrl; }
           set {
               _snapShotUrl = value;
               RaisePropertyChanged("snapShotUrl"); 
           }
       }
       /// <summary>
       /// 是否点赞 0 未点赞 1 已点赞
       /// </summary>
       public string IsSupported { get; set; }

       
       /// <summary>
       /// 作业快照(HTML源码,图片、视频、音频、文档等压缩包路径)
       /// </summary>
       [JsonIgnore]
       public string ZipmmUrl { get; set; }

       /// <summary>
       /// Starts Collapsed to agree with isTop's default of "0". The isTop setter keeps the two in
       /// step afterwards, but setting this property directly leaves isTop unchanged.
       /// </summary>
       private Visibility topPictureVisibility = Visibility.Collapsed;
       /// <summary>
       /// 是否置顶图片隐藏
       /// </summary>
       [JsonIgnore]
       public Visibility TopPictureVisibility
       {
           get { return topPictureVisibility; }
           set { topPictureVisibility = value; RaisePropertyChanged("TopPictureVisibility"); }
       }


       /// <summary>
       /// 教师查看 投票结果
       /// </summary>
        public string VoteShowContent { get; set; }
   }

    /// <summary>
    /// A group of students inside a result task. studentList comes from JSON. studentListView and
    /// the visibility, selection and collapse flags are JsonIgnore state that raises change
    /// notifications.
    /// </summary>
    public class TaskResultGroupInfo : ModelBase
    {
        /// <summary>
        /// 分组id
        /// </summary>
        public string groupId
        {
            get;
            set;
        }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName
        {
            get;
            set;
        }

        /// <summary>
        /// 分组编号
        /// </summary>
        public string groupNo
        {
            get;
            set;
        }


        /// <summary>
        /// studentList raises no notification and is not linked to studentListView. Nothing in this
        /// class copies one into the other.
        /// </summary>
        public ObservableCollection<TaskResultStuInfo> studentList { get; set; }
        
        private List<TaskResultStuInfo> _studentListView;
        [JsonIgnore]
        public List<TaskResultStuInfo> studentListView
        {
            get
            {
                return _studentListView;
            }
           set
            {
                   _studentListView = value;
                   RaisePropertyChanged("studentListView");
            }
        }

        /// <summary>
        /// Starts at Visibility.Visible, the enum's zero value, because there is no initializer.
        /// </summary>
        private Visibility groupButtonVisibility;
        [JsonIgnore]
        public Visibility GroupButtonVisibility
        {
            get { return groupButtonVisibility; }
            set { groupButtonVisibility = value; RaisePropertyChanged("GroupButtonVisibility"); }
        }

        /// <summary>
        /// Defaults to false. Like the other flags here, it is set only by direct assignment.
        /// </summary>
        private bool groupCanVisible;
        [JsonIgnore]
        public bool GroupCanVisible
        {
            get { return groupCanVisible; }
            set { groupCanVisible = value; RaisePropertyChanged("GroupCanVisible"); }
        }

        private bool _isSelected;
        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Groups start collapsed (true) rather than at the bool default of false.
        /// </summary>
        private bool _isStuInfoCollapsed=true;
        [JsonIgnore]
        public bool IsStuInfoCollapsed
        {
            get
            {
                return _isStuInfoCollapsed;
            }
            set
            {
                _isStuInfoCollapsed = value;
                RaisePropertyChanged("IsStuInfoCollapsed");
            }
        }
    }
    /// <summary>
    /// One student in a group, with order number, status and a lazily created TaskResultInfo. The
    /// JsonIgnore members hold choice, snapshot and expansion state.
    /// </summary>
    public class TaskResultStuInfo : ModelBase
    {
        public string orderno
        {
            get;
            set;
        }
        public string studentId
        {
            get;
            set;
        }
        private string _studentName;
        public string studentName
        {
            get
            {
                return _studentName;
            }
           set
            {
                   _studentName = value;
                   RaisePropertyChanged("studentName");
            }
        }
        private string _status;
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                RaisePropertyChanged("status");
            }
        }

        /// <summary>
        /// 是否比对过
        /// </summary>
        public string everCompared
        {
            get;
            set;
        }

        private TaskResultInfo _taskResult;
        public TaskResultInfo taskResult
        {
            // Reading taskResult never yields null: a missing or null value is replaced by an
            // empty TaskResultInfo on the next read, without a change notification.
            get { return _taskResult ?? (_taskResult = new TaskResultInfo()); }
            set
            {
                _taskResult = value;
                RaisePropertyChanged("taskResult");
            }
        }

        private bool _isChoice;
        [JsonIgnore]
        public bool IsChoice
        {
            get { return _isChoice; }
            set { _isChoice = value; RaisePropertyChanged("IsChoice"); }
        }

        [JsonIgnore]
        public string groupName
        {
            get;
            set;
        }

        /// <summary>
        /// Typed as object, so any value can be stored and no conversion happens in this class.
        /// </summary>
        private object resultSnapShot;
        /// <summary>
        /// 截屏
        /// </summary>
        [JsonIgnore]
        public object ResultSnapShot
        {
            get { return resultSnapShot; }
            set { resultSnapShot = value; RaisePropertyChanged("ResultSnapShot"); }
        }
        /// <summary>
        /// Unlike ResultSnapShot, it has no JsonIgnore. Newtonsoft therefore includes it when a
        /// TaskResultStuInfo is serialized and assigns it when the JSON contains the name.
        /// </summary>
        private object _resultAttachmentsView;
        /// <summary>
        /// 附件视图
        /// </summary>
        public object ResultAttachmentsView
        {
            get { return _resultAttachmentsView; }
            set { 
                _resultAttachmentsView = value; 
                RaisePropertyChanged("ResultAttachmentsView");
            }

        }

        /// <summary>
        /// Reply list expansion starts false, the bool default.
        /// </summary>
        private bool _replyListIsExpanded;
        [JsonIgnore]
        public bool ReplyListIsExpanded
        {
            get { return _replyListIsExpanded; }
            set { _replyListIsExpanded = value; RaisePropertyChanged("ReplyListIsExpanded"); }
        }
    }

#endregion

#region 讨论列表
    /// <summary>
    /// Discussion list query. talkType selects the kind of discussion and type identifies the
    /// requesting side; both are string codes.
    /// </summary>
    [PortalAttribute(ProtalName = "prepareLessonTalkList", IsFilterJsonLog = true)]
    public class PrepareLessonTalkListReq : IReqBase
    {
        /// <summary>
        /// 备课任务id
        /// </summary>
       public string prepareLessonId { get; set; }
       /// <summary>
       /// 通知任务Id
       /// </summary>
       public string taskId { get; set; }
        /// <summary>
       /// 班级id
        /// </summary>
       public string classId { get; set; }

       public string publishId { get; set; }

       /// <summary>
       /// Paging for the discussion list. studentIdList, like the same field on the result list
       /// query, is optional narrowing that nothing here fills.
       /// </summary>
       public Pagination pagination { get; set; }
       public List<string> studentIdList { get; set; }

       /// <summary>
       /// 讨论类型 0 师生  1 家长
       /// </summary>
       public string talkType { get; set; }

       /// <summary>
       /// 请求方类型 0 老师 1家长
       /// </summary>
       public string type { get; set; }
    }
    
    /// <summary>
    /// Carries the creator and book context plus one DiscussTask in task. It does not derive from
    /// ModelBase, so its properties raise no change notifications.
    /// </summary>
    [PortalAttribute(ProtalName = "prepareLessonTalkList", IsFilterJsonLog = true)]
    public class PrepareLessonTalkListResp : IRespBase
    {
        /// <summary>
        /// 书本ID
        /// </summary>
       public string bookId { get; set; }
        /// <summary>
       /// 章节ID
        /// </summary>
       public string catalogId { get; set; }
        /// <summary>
       /// 创建用户Id
        /// </summary>
       public string createUserId { get; set; }

       public string createUserName { get; set; }

        /// <summary>
       /// 创建用户头像
        /// </summary>
       public string createUserImage { get; set; }
       public ServerResult serverResult { get; set; }
       public DiscussTask task { get; set; }
        /// <summary>
       /// 任务标题
        /// </summary>
       public string title { get; set; }
    }
#endregion
}
