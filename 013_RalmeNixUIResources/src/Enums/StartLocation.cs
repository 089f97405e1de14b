namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 启动箭头的类型
    /// </summary>
    public enum StartLocation
    {
        /// <summary>
        /// 左边上方
        /// </summary>
        LeftTop,
        /// <summary>
        /// 左边下方
        /// </summary>
        LeftBottom,
        /// <summary>
        /// 右边上方
        /// </summary>
        RightTop,
        /// <summary>
        /// 右边下方
        /// </summary>
        RightBottom
    }
}
