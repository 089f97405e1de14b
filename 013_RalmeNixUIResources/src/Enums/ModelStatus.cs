namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 窗体模式常用的
    /// </summary>
    public enum ModelStatus
    {
        /// <summary>
        /// 模式对话窗体
        /// </summary>
        Model,
        /// <summary>
        /// 非模式对话窗体
        /// </summary>
        Modeless
        
    }
}
