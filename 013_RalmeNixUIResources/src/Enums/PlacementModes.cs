namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 位置
    /// </summary>
    public enum PlacementModes
    {
        /// <summary>
        /// 左边
        /// </summary>
        Left,
        /// <summary>
        /// 上边
        /// </summary>
        Up,
        /// <summary>
        /// 右边
        /// </summary>
        Right,
        /// <summary>
        /// 下边
        /// </summary>
        Down
    }
}
