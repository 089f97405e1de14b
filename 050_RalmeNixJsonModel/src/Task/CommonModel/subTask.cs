/*
 * Sub-task models in two shapes. subTaskBase holds the shared fields, including resources and vote
 * options. subTask adds a save-shape classList of TaskSaveClass, and subTaskQuery adds a
 * read-shape classList of TaskQueryClass, matching CourseTaskInfoSave and CourseTaskInfoQuery.
 * TaskResouce lists a resource's attachment files and the classes it was published to.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class subTaskBase
    {
        
        private string _topicTaskId;

        public string contentId { get; set; }
        public string courseTaskId { get; set; }
        /// <summary>
        /// Uses a plain backing field and raises no notification, unlike the SubTask row in the
        /// task list.
        /// </summary>
        public string TopicTaskId { get { return _topicTaskId; } set { _topicTaskId = value; } }
        public string subCourseTaskId { get; set; }
        public string subTaskTitle { get; set; }
        public string description { get; set; }
        public string subActivityType { get; set; }
        public string secondActivityType { get; set; }
        public int sequenceNo { get; set; }
        public List<TaskResouce> resourceList { get; set; }
        public List<TaskVoteItem> voteItemList { get; set; }

        /**
         * 最大投票数，
         */
        public int maxChoose { get; set; }
        /**
         * 是否多选
         */
        public string multiplechoice { get; set; }
        /// <summary>
        /// voteType and multiplechoice are passed as text, while maxChoose and limitTime are ints
        /// that default to 0 when absent from the JSON.
        /// </summary>
        public string voteType { get; set; }
        /// <summary>
        /// 限时答题时间，单位：分钟
        /// </summary>
        public int limitTime { get; set; }
    }

    public class subTask : subTaskBase
    {
        public List<TaskSaveClass> classList { get; set; }
    }

    public class subTaskQuery : subTaskBase
    {
        public List<TaskQueryClass> classList { get; set; }
    }

    public class TaskResouce
    {
        public string contentId { get; set; }
        public string contentNo { get; set; }
        public string contentName { get; set; }
        public string contentType { get; set; }
        public int sequenceNo { get; set; }
        public string subContentType { get; set; }
        public string fileFormat { get; set; }
        public string encryptStatus { get; set; }
        public string contentKey { get; set; }

        public List<TaskAttachmentFileInfo> fileList { get; set; }
        public List<ResourceClass> classList { get; set; }
    }
    /// <summary>
    /// Attachment record whose size is a string, so any arithmetic on sizes must parse it first.
    /// </summary>
    public class TaskAttachmentFileInfo
    {
        public string fileId { get; set; }
        public string format { get; set; }
        public string fileMd5 { get; set; }
        public string fileName { get; set; }
        public string size { get; set; }
        public string localPath { get; set; }
        public string streamUrl { get; set; }
        public string isStreamFile { get; set; }
        /// <summary>
        /// 说明: 1：活动资料附件，2：作业附件资料，3：观摩分享视频资料
        /// </summary>
        public string type { set; get; }
    }
}
