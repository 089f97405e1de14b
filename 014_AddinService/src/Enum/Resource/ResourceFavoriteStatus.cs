using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源收藏状态
    /// </summary>
    public enum ResourceFavoriteStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        None = -1,
        /// <summary>
        /// 已收藏
        /// </summary>
        Favorited = 0,
        /// <summary>
        /// 未收藏
        /// </summary>
        UnFavorited = 1
    }
}
