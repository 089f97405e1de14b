namespace AddinService.Enum.Business
{
    /// <summary>
    /// 推送支持
    /// </summary>
    public enum PushSupport
    {
        /// <summary>
        /// 推送支持
        /// </summary>
        Ok = 0,

        /// <summary>
        /// 尺寸超出推送
        /// </summary>
        SizeExceed,

        /// <summary>
        /// 格式不支持
        /// </summary>
        FormatNotSupport,
        None = 3,
    }
}
