using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 资源操作-资源引用-弹出框-分享级别枚举
    /// </summary>
    public enum ShareRangeEnum
    {
        /// <summary>
        /// 私有（1）
        /// </summary>
        [EnumDescription("1")]
        Private,
        /// <summary>
        /// 公开（9）
        /// </summary>
        [EnumDescription("9")]
        Public
    }
}
