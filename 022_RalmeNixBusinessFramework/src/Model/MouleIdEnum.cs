using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Model
{
    /// <summary>
    /// The description strings are module ids; TeachingCenter and PrepareCenter share "10001000",
    /// so a lookup from id back to member cannot tell them apart.
    /// </summary>
    public enum MouleIdEnum
    {
        /// <summary>
        /// 题库中心
        /// </summary>
        [EnumDescription("10003000")]
        QuestionCenter,

        /// <summary>
        /// 资源中心
        /// </summary>
        [EnumDescription("10002000")]
        ResourceCenter,

        /// <summary>
        /// 学前中心
        /// </summary>
        [EnumDescription("10001000")]
        TeachingCenter,

        /// <summary>
        /// 微课中心
        /// </summary>
        [EnumDescription("100099999999")]
        DrmCenter,

        /// <summary>
        /// 备课测试
        /// </summary>
        [EnumDescription("10001000")]
        PrepareCenter
    }
}
