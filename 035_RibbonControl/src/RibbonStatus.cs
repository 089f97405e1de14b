namespace RibbonControl
{
    /// <summary>
    /// 控件状态
    /// </summary>
    public enum RibbonStatus
    {
        /// <summary>
        /// 正常状态
        /// </summary>
        Normal,
        /// <summary>
        /// Member values follow declaration order: Normal is 0 and Setting is 1.
        /// </summary>
        Setting
    }
}
