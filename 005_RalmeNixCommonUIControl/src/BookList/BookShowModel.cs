namespace RalmeNix.CommonUIControl.BookList
{
    /// <summary>
    /// 书架显示模式
    /// </summary>
    public enum BookShowModel
    {
        /// <summary>
        /// 图书
        /// </summary>
        Book,
        /// <summary>
        /// 主题
        /// </summary>
        Theme,
        /// <summary>
        /// 学测归档
        /// </summary>
        LearnToTest
    }
}
