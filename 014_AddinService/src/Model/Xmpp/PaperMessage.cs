namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 发布试卷消息
    /// </summary>
    public class PaperMessage
    {
        /// <summary>
        /// 发布id
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// 试卷id
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        /// 如果是模版公式试卷, 模版文件的路径
        /// </summary>
        public string templatePath { get; set; }

        /// <summary>
        ///  如果是游戏试卷. 对应的游戏ID
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 发布班级
        /// </summary>
        public string classId { get; set; }
    }
}
