namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// Note that the comments on pushActivityId and pushId look swapped compared with their names,
    /// and that snapshotPath is described as an MD5 value.
    /// </summary>
    public class MindMapMessage
    {
        /// <summary>
        /// 思维导图ID
        /// </summary>
        public string mindMapId { get; set; }

        /// <summary>
        /// 思维导图名称
        /// </summary>
        public string mindMapName { get; set; }

        /// <summary>
        /// 推送ID
        /// </summary>
        public string pushActivityId { get; set; }

        /// <summary>
        /// 推送活动ID
        /// </summary>
        public string pushId { get; set; }

        /// <summary>
        /// 回合ID
        /// </summary>
        public string scheduleId { get; set; }

        /// <summary>
        /// 思维导图缩略图MD5值
        /// </summary>
        public string snapshotPath { get; set; }

        /// <summary>
        /// 思维导图文件
        /// </summary>
        public string sourceFilePath { get; set; }
    }
}
