namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 孩子画笔的类型
    /// </summary>
    public enum AiCharBrushes
    {
        /// <summary>
        /// 金属之心
        /// </summary>
        Green,
        /// <summary>
        /// 旅人之心
        /// </summary>
        Gary,
        /// <summary>
        /// 源素之心
        /// </summary>
        Blue,
        /// <summary>
        /// 智能老师
        /// </summary>
        Yellow,

        // Names the callers use.
        DarkGray,
        GripLover,
        LightGray,
        LostLove,
        Orange,
        Purple,
        Red,
        SameColor,
    }
}
