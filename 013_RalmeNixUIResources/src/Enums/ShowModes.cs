namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 课件类型
    /// </summary>
    public enum ShowModes
    {
        /// <summary>
        /// 教学课件
        /// </summary>
        TeachMode,
        /// <summary>
        /// 备课课件
        /// </summary>
        PrepareMode
    }
}
