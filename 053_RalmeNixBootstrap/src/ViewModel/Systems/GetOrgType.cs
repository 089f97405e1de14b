namespace RalmeNix.Bootstrap.ViewModel.Systems
{
    /// <summary>
    /// 获取学校的类型
    /// </summary>
    public enum GetOrgType
    {
        /// <summary>
        /// 不需要
        /// </summary>
        NotNeed,
        /// <summary>
        /// 失败
        /// </summary>
        Failed,
        /// <summary>
        /// 仅一家
        /// </summary>
        OnlyOne,
        /// <summary>
        /// 多家
        /// </summary>
        Muti
    }
}
