using System;
using System.Runtime.InteropServices;

namespace RalmeNix.Projection.Enum
{
    /// <summary>
    /// 投影验证结果
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Flags]
    public enum VerifyResultEnum
    {
        /// <summary>
        /// 非法请求
        /// </summary>
        Illegal,
        /// <summary>
        /// Under [Flags] with sequential values, Illegal is 0 and All (3) equals Projection |
        /// NosubmitProjection. Testing for Illegal with HasFlag is always true.
        /// </summary>
        Projection,
        /// <summary>
        /// 未提交
        /// </summary>
        NosubmitProjection,
        All
    }
}
