namespace AddinService.Enum
{
    /// <summary>
    /// 联网状态
    /// </summary>
    public enum RunType
    {
        /// <summary>
        /// 脱机
        /// </summary>
        Offline = 1,

        /// <summary>
        /// 内网联网
        /// </summary>
        IntranetOnline = 2,

        /// <summary>
        /// 外网联网
        /// </summary>
        ExtranetOnline = 3,
    }
}
