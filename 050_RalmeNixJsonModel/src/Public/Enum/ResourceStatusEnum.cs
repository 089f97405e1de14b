using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 资源状态
    /// </summary>
    public enum ResourceStatusEnum
    {
        /// <summary>
        /// 已停用(-2)
        /// </summary>
        [EnumDescription("-2")]
        Disable,
        /// <summary>
        /// 已删除(-1)
        /// </summary>
        [EnumDescription("-1")]
        Delete,
        /// <summary>
        /// 草稿箱中(0)
        /// </summary>
        [EnumDescription("0")]
        Draft,
        /// <summary>
        /// (1)已发布
        /// </summary>
        [EnumDescription("1")]
        Normal,
        /// <summary>
        /// (2)待审核
        /// </summary>
        [EnumDescription("2")]
        AwaitingReview,
    }
}
