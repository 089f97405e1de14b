namespace AddinService.Enum
{
    /// <summary>
    /// 授课模式。
    /// </summary>
    public enum TeachModel
    {
        /// <summary>
        /// 正常授课。
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 备课预览。
        /// </summary>
        Preview = 2,
        /// <summary>
        /// 离线同屏。
        /// </summary>
        OfflineTeach = 3
    }
}
