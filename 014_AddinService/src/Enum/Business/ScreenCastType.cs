/*
 * Cast transport choices, Tcp = 0 and Udp = 1, each described by its lowercase name.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Business
{
    /// <summary>
    /// 发布端平台枚举--下发地能力集驱动程序用
    /// </summary>
    public enum ScreenCastType
    {
        [EnumDescription("tcp")]Tcp = 0,
        [EnumDescription("udp")]Udp = 1
    }
}
