using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 通过Socket接收到消息解析的信息
    /// </summary>
    public class ReceiveMessageInfo
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public string messageType { get; set; }

        /// <summary>
        /// 通过socket推送下来的文件信息
        /// </summary>
        public OpenFileMessage openFileMessage { get; set; }

        /// <summary>
        /// messageType picks the payload; usually only the matching child object is filled in and
        /// the rest stay null, so check for null before use.
        /// </summary>
        public string forceLoginOutMessage { get; set; }

        /// <summary>
        /// 是否需要回复，0——不需要，1——需要回复
        /// </summary>
        public string needReceipt { get; set; }

        /// <summary>
        /// 消息发送时间
        /// </summary>
        public long messageTime { get; set; }

        /// <summary>
        /// messageTime is a long here, while Root in VoteMessage.cs uses an int for the same key.
        /// </summary>
        public List<string> imageUrlList { get; set; }

        /// <summary>
        /// 课堂消息
        /// </summary>
        public string content { get; set; }

        /// <summary>
        /// 屏幕监控
        /// </summary>
        public UserScreenMessage userScreenMessage { get; set; }

        /// <summary>
        /// zanMessage is a ClassCommentMessage, not a CommentMessage.
        /// </summary>
        public ClassCommentMessage zanMessage { get; set; }

        /// <summary>
        /// pushResourceMessage has no description. Pushed tasks come in under the key messageInfo
        /// and not under a name of their own.
        /// </summary>
        public PushResourceMessage pushResourceMessage { get; set; }
        /// <summary>
        /// 推送任务
        /// </summary>
        public PushTaskMessage messageInfo { get; set; }

        /// <summary>
        /// 通过Xmpp socket推送下来的备课，删除备课， 修改备课消息
        /// </summary>
        public PrepareLessonMessage prepareLessonMessage { get; set; }

        /// <summary>
        /// 推送的思维导图
        /// </summary>
        public MindMapMessage mindMapMessage { get; set; }

        /// <summary>
        /// 查看本班试卷统计结果
        /// </summary>
        public GetComparedQuestionResultReq comparedQuestionResultReq { get; set; }

        /// <summary>
        /// 发布的试卷
        /// </summary>
        public PaperMessage publishMessage { get; set; }

        /// <summary>
        /// 消息提示
        /// </summary>
        public VoteMessage voteMessage { get; set; }

        /// <summary>
        /// 举手信息
        /// </summary>
        public RaiseHandMessage raiseHandMessage { get; set; }
    }
}
