namespace RalmeNix.DBCommon.CacheManager
{
    /// <summary>
    /// 时间段
    /// </summary>
    enum DurationEnum
    {
        /// <summary>
        /// 最近一周内
        /// </summary>
        Lately,

        /// <summary>
        /// 最近一个月内
        /// </summary>
        LastMonth,
        /// <summary>
        /// 最近三个月内
        /// </summary>
        LastThreeMonth
    }
}
