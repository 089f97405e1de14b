namespace RalmeNix.CustomControls.Args
{
    /// <summary>
    /// 图片查看器状态更改类型
    /// </summary>
    public enum StateChangeTypeEnum
    {
        /// <summary>
        /// 切换图片
        /// </summary>
        Index,

        /// <summary>
        /// 缩放比例
        /// </summary>
        Ratio,

        /// <summary>
        /// 旋转角度
        /// </summary>
        Angle,

        /// <summary>
        /// 原始大小与适应大小之间切换
        /// </summary>
        Toggle
    }
}
