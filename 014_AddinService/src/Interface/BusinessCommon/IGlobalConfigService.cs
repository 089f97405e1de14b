namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 全局配置
    /// </summary>
    public interface IGlobalConfigService
    {
        /// <summary>
        /// 普通资源范围
        /// </summary>
        int AttachLimitNormalRes { get; set; }
    }
}
