namespace AddinService.Enum.BusinessFramework
{
    /// <summary>
    /// 搜索引擎类型
    /// </summary>
    public enum SearchEngineEnum
    {
        /// <summary>
        /// 百度
        /// </summary>
        Baidu = 0,

        /// <summary>
        /// 谷歌
        /// </summary>
        Google = 1,

        /// <summary>
        /// 必应
        /// </summary>
        Bing = 2,

        /// <summary>
        /// 虾米
        /// </summary>
        XiaMi = 3,
    }
}
