/*
 * Male has value 0 and code "1"; Female has value 1 and code "2".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    public enum GenderEnum
    {
        [EnumDescription("1")]
        Male,
        [EnumDescription("2")]
        Female
    }
}
