/*
 * Packs a hot type and a show type into one int key, with the hot type in the upper 16 bits; for
 * example, hot 3 and show 2 give 196610.
 */
using AddinService.Enum.Resource;

namespace RalmeNix.ResourceFlow.Component
{
    internal static class HotShowUnionKey
    {
        public static int GetKey(HotType hotType, ResourceShowType showType)
        {
            return (global::MelroRex.LaunchUtils.EnumUtils.GetNumberByEnum(hotType) << 16) |
                   global::MelroRex.LaunchUtils.EnumUtils.GetNumberByEnum(showType);
        }
    }
}
