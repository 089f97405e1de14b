namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 后台推送的任务信息
    /// </summary>
    public class PushTaskMessage
    {
        /// <summary>
        /// 课本id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 章Id
        /// </summary>
        public string chapterId { get; set; }

        /// <summary>
        /// 教学任务id
        /// </summary>
        public string courseTaskId { get; set; }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
    }
}
