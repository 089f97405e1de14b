using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachCenter
{
    /// <summary>
    /// 聚光灯形状
    /// </summary>
    public enum SpotlightShapeEnum
    {
        /// <summary>
        /// 矩形
        /// </summary>
        [EnumDescription("0")]
        Square = 0,
        /// <summary>
        /// 椭圆形
        /// </summary>
        [EnumDescription("1")]
        Ellipse = 1
    }
}
