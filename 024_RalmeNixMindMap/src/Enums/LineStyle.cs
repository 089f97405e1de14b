namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// 主题线条样式
    /// </summary>
    public enum LineStyle : int
    {
        /// <summary>
        /// 折线
        /// </summary>
        FilletPolyline = 1,

        /// <summary>
        /// 直角线
        /// </summary>
        BrokenLine = 2,

        /// <summary>
        /// 直线
        /// </summary>
        Line = 3,

        /// <summary>
        /// 虚线
        /// </summary>
        DottedLine = 4,

        /// <summary>
        /// 曲线
        /// </summary>
        Curve = 5
    }
}
