/*
 * Teaching system work modes whose EnumDescription text is one more than the numeric value. For
 * example, SchoolProxy = 0 carries "1" and Cloud = 3 carries "4", so a member's integer and its
 * described string differ by one.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Enum.BusinessFramework
{
    /// <summary>
    ///     授课系统工作模式
    /// </summary>
    public enum CCESystemModeEnum
    {
        /// <summary>
        /// 校级代理
        /// </summary>
        [EnumDescription("1")]
        SchoolProxy = 0,

        /// <summary>
        /// 单个学校
        /// </summary>
        [EnumDescription("2")]
        SingleSchool = 1,

        /// <summary>
        /// 区县级学校
        /// </summary>
        [EnumDescription("3")]
        DistrictLevel = 2,

        /// <summary>
        /// 云课堂
        /// </summary>
        [EnumDescription("4")]
        Cloud = 3,
        /// <summary>
        /// The undocumented members keep the offset: YearPlatform = 9 carries "10".
        /// </summary>
        [EnumDescription("5")]
        Client = 4,
        [EnumDescription("6")]
        LEC = 5,
        [EnumDescription("7")]
        OffLine = 6,
        [EnumDescription("8")]
        SchoolPlatform = 7,
        [EnumDescription("9")]
        Server = 8,
        [EnumDescription("10")]
        YearPlatform = 9,
    }
}
