/*
 * Distrito has value 2 and code "9". The three members after it have codes "tw", "10" and "11" for
 * values 3 to 5.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Public.Enum
{
    public enum ShareingEnum
    {
        /// <summary>
        /// 私有
        /// </summary>
        [EnumDescription("1")]
        Private,
        /// <summary>
        /// 学校
        /// </summary>
        [EnumDescription("2")]
        School,
        /// <summary>
        /// 行政区
        /// </summary>
        [EnumDescription("9")]
        Distrito,
        [EnumDescription("tw")]
        ValviRa,
        [EnumDescription("10")]
        fullShare,
        [EnumDescription("11")]
        RoomCollaboration
    }
}
