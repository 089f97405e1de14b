using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源显示类型
    /// </summary>
    public enum ResourceShowType
    {
        /// <summary>
        /// 编辑
        /// </summary>
        Edit = 0,
        /// <summary>
        /// 浏览
        /// </summary>
        Browse = 1,
        /// <summary>
        /// 结果
        /// </summary>
        Result = 2,
        /// <summary>
        /// 只读
        /// </summary>
        ReadOnly = 3
    }
}
