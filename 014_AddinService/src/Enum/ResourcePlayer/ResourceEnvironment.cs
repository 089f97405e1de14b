using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.ResourcePlayer
{
    /// <summary>
    /// 资源运行环境
    /// 
    /// 用于字体大小
    /// </summary>
    public enum ResourceEnvironment
    {
        /// <summary>
        /// 不区分
        /// </summary>
        None = 0,
        /// <summary>
        /// 不区分,在标记记录时使用的
        /// </summary>
        All = 1,
        /// <summary>
        /// 授课中心
        /// </summary>
        TeachCenter = 2,
        /// <summary>
        /// 准备授课
        /// </summary>
        PrepareCenter = 3,
    }
}
