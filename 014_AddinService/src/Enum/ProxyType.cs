namespace AddinService.Enum
{
    /// <summary>
    /// 代理类型
    /// </summary>
    public enum ProxyType
    {
        /// <summary>
        /// 使用默认的代理设置
        /// </summary>
        None = 0,

        /// <summary>
        /// http 类型的代理
        /// </summary>
        Http = 1,

        /// <summary>
        /// 和WindowsNet一样
        /// </summary>
        Default = 2,
        Dns = 3,
    }
}
