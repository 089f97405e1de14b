namespace AddinService.Enum
{
    /// <summary>
    /// Addin类型
    /// </summary>
    public enum AddInType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default=1,

        /// <summary>
        /// 通用
        /// </summary>
        Normal=2,
    }
}
