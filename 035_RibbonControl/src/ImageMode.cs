namespace RibbonControl
{
    /// <summary>
    /// 图片的大小模式
    /// </summary>
    public enum ImageMode
    {
        /// <summary>
        /// 大图
        /// </summary>
        Large,

        /// <summary>
        /// 小图
        /// </summary>
        Small
    }

    /// <summary>
    /// popup放置位置
    /// </summary>
    public enum PlacementMode
    {
        /// <summary>
        /// On the left of the button.
        /// </summary>
        Left,

        /// <summary>
        /// On the top of the button.
        /// </summary>
        Top,

        /// <summary>
        /// On the right of the button.
        /// </summary>
        Right,

        /// <summary>
        /// Down of the button.
        /// </summary>
        Down,

        /// <summary>
        /// Custom.
        /// </summary>
        Custom,

        /// <summary>
        /// 跟随box
        /// </summary>
        Fllow,
        /// <summary>
        /// RibbonItem 的父，符合条件才有下面的位置
        /// </summary>
        UnderRibbonItem
    }
}
