using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 资源下载状态
    /// </summary>
    public enum ResourceDownEnum
    {
        /// <summary>
        /// 未下载
        /// </summary>
        [EnumDescription("0")]
        NoDown,
        /// <summary>
        /// 已下载
        /// </summary>
        [EnumDescription("1")]
        Downed,
        [EnumDescription("2")]
        OnSelfDisk
    }
}
