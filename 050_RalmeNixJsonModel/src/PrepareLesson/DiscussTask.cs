/*
 * Models for a pre-lesson task's discussion: DiscussTask holds the task text, its resources and a
 * list of TaskTalk posts, and each TaskTalk holds its own Reply list. Every assignment to
 * TaskTalk's or Reply's content is mirrored into a separate Modify property that raises change
 * notification, while the content properties themselves raise none. Both also carry editing state
 * such as IsReplying, isReadOnly and IsModify, and CurrentReply and ReplyNames are excluded from
 * JSON.
 */
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.LaunchMVVM.Model;
using static MelroRex.LaunchUtils.StringUtils;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicInterface;
using System.Xml.Serialization;
using Newtonsoft.Json;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.PublishTopic;


namespace RalmeNix.JsonModel.PrepareLesson
{
    /// <summary>
    /// 预习任务
    /// </summary>
   public class DiscussTask
   {
       /// <summary>
       /// 题干
       /// </summary>
       public string content { get; set; }
       /// <summary>
       /// 是否可讨论
       /// </summary>
       public string isTalk { get; set; }
       /// <summary>
       /// 任务序号
       /// </summary>
       public string sequence { get; set; }
       /// <summary>
       /// 任务讨论
       /// </summary>
       public ObservableCollection<TaskTalk> taskTalkList { get; set; }
       /// <summary>
       /// 任务标题
       /// </summary>
       public string taskTitle { get; set; }
       /// <summary>
       /// 预习资源
       /// </summary>
       public ObservableCollection<Resource> resourceList { get; set; }
       public string totalnum { get; set; }
       public string taskTalkId { get; set; }
   }

   public class TaskTalk : ModelBase
   {
       /// <summary>
       /// Starts as an empty collection, so replyList is non-null unless null is later assigned
       /// through the setter.
       /// </summary>
       private ObservableCollection<Reply> _replyList = new ObservableCollection<Reply>();
       private string _talkContent;
       public string createUserId { get; set; }
       public string createUserName { get; set; }
       public string createUserImage { get; set; }
       public string isTop { get; set; }
       public string publishTime { get; set; }
       public string lastModifyTime { get; set; }
       public string talkContent
       {
           // The getter runs the stored text through SignReplaceBack on every read, while the
           // setter stores the raw value. TalkContentModify receives that raw value unconverted.
           get { return StringUtils.SpecialSignConvert.SignReplaceBack(_talkContent); }
           set
           {
               _talkContent = value;
               // Keeps TalkContentModify in step with every assignment, including values set
               // during JSON deserialization, so its change event fires whenever talkContent is
               // set.
               TalkContentModify = value;
           }
       }
       private string talkContentModify;
       /// <summary>
       /// 讨论内容修改后发生变化用此属性
       /// </summary>
       [JsonIgnore]
       public string TalkContentModify
       {
           get { return talkContentModify; }
           set { talkContentModify = value; RaisePropertyChanged("TalkContentModify"); }
       }
       public string talkId { get; set; }
       public string groupName { get; set; }
       public string toGroupNames { get; set; }
       /// <summary>
       /// The setter swaps the collection without raising a change, so views bound to replyList are
       /// not told about a replacement.
       /// </summary>
       public ObservableCollection<Reply> replyList { get { return _replyList; } set { _replyList = value; } }
       public bool isReadOnly { get; set; }
       /// <summary>
       /// New talks start read-only and not replying; JSON values for isReadOnly or IsReplying,
       /// when present, overwrite these defaults after construction.
       /// </summary>
       public TaskTalk()
       {
           IsReplying = false;
           isReadOnly = true;
       }
       /// <summary>
       /// 是否在回复中
       /// </summary>
       public bool IsReplying { get; set; }
       /// <summary>
       /// 当前正在回复的内容
       /// </summary>
       [JsonIgnore]
       public string CurrentReply { get; set; }
       /// <summary>
       /// 任务对应的学生名称
       /// </summary>
       [JsonIgnore]
       public string ReplyNames { get; set; }
   }

   /// <summary>
   /// One reply under a TaskTalk, linked through talkId.
   /// </summary>
   public class Reply : ModelBase
   {
       private string _replyContent;
       /// <summary>
       /// 回复ID
       /// </summary>
       public string replyId { get; set; }
       /// <summary>
       /// 回复发表人ID
       /// </summary>
       public string replyCreateUserId { get; set; }
       /// <summary>
       /// 回复发表人姓名
       /// </summary>
       public string replyCreateUserName { get; set; }
       /// <summary>
       /// 回复发表人头像
       /// </summary>
       public string replyCreateUserImage { get; set; }
       /// <summary>
       /// 回复发表时间
       /// </summary>
       public string replyPublishTime { get; set; }
       /// <summary>
       /// 回复修改时间
       /// </summary>
       public string replyLastModifyTime { get; set; }
       /// <summary>
       /// 回复内容
       /// </summary>
       public string replyContent
       {
           // Unlike TaskTalk.talkContent, the stored text is returned as set, with no conversion.
           get { return _replyContent; }
           set
           {
               _replyContent = value;
               // Mirrors every assignment into ReplyContentModify so that its change notification
               // fires.
               ReplyContentModify = value;
           }
       }
       private string replyContentModify;
       /// <summary>
       /// 内容被修改后用此属性
       /// </summary>
       public string ReplyContentModify
       {
           get { return replyContentModify; }
           set { replyContentModify = value; RaisePropertyChanged("ReplyContentModify"); }
       }
       /// <summary>
       /// 回复对应的任务讨论主题ID
       /// </summary>
       public string talkId { get; set; }
       /// <summary>
       /// 是否是修改reply
       /// </summary>
       public bool IsModify { get; set; }
       public Reply()
       {
           // Replies start out as not being modified.
           IsModify = false;
       }
   }
}
