namespace RalmeNix.CommonUIControl.Task
{
    /// <summary>
    /// 排序模式
    /// </summary>
    public enum RankingModeEnum
    {
        /// <summary>
        /// 备课
        /// </summary>
        PrepareLesson,
        /// <summary>
        /// 主题
        /// </summary>
        Topic,
        /// <summary>
        /// 题目
        /// </summary>
        Question
    }
}
