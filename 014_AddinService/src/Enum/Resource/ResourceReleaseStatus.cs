using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源发布状态
    /// </summary>
    public enum ResourceReleaseStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        None = -1,
        /// <summary>
        /// 已发布
        /// </summary>
        Release = 0,
        /// <summary>
        /// 未发布
        /// </summary>
        UnRelease = 1
    }
}
