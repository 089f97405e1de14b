namespace RalmeNix.PrepareCenter.Enums
{
    /// <summary>
    /// Names the first kind of textbook list that is not empty.
    /// </summary>
    public enum FirstUnEmptyListEnum
    {
        /// <summary>
        /// 近期课本列表
        /// </summary>
        RecentList,
        /// <summary>
        /// 仅授课列表
        /// </summary>
        TeachList,
        /// <summary>
        /// 其他列表
        /// </summary>
        OtherList,
        /// <summary>
        /// 没有内容的课本列表
        /// </summary>
        NoneList,
    }
}
