namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 当前可见页面
    /// </summary>
    public enum BookCurrentPage
    {
        /// <summary>
        /// 左侧纸
        /// </summary>
        LeftSheet,
        /// <summary>
        ///右侧纸 
        /// </summary>
        RightSheet,
    }
    /// <summary>
    /// How the book is displayed.
    /// </summary>
    public enum BookDisplayMode
    {
        Normal,       // 普通大小
        ZoomOnPage,   // 页面放大
    }
}
