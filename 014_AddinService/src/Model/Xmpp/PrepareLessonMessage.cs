namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 通过Xmpp socket推送下来的备课，删除备课， 修改备课消息
    /// </summary>
    public class PrepareLessonMessage
    {

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 发布Id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 备课ID
        /// </summary>
        public string prepareLessonId { get; set; }

    }
}
