/*
 * Lists theme ids whose codes are the lower-case member names, for example Night with "night".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Other.PrepareLogin
{
    public enum ThemeIdEnum
    {
        [EnumDescription("default")]
        Default,
        [EnumDescription("spring")]
        Spring,
        [EnumDescription("night")]
        Night,
        [EnumDescription("blue")]
        Blue
    }
}
