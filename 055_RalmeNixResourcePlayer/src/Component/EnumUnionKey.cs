/*
 * Packs five resource-classification enum values into one long, each shifted into its own bit
 * field. The result is a single dictionary key for a player component, built from its hot type,
 * format, usage environment, show type and part type. The attribute overload reads those five
 * properties and forwards them to the main overload.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// 通过枚举的组合，生一个Long值做为某个资源播放元件对象的Key值
    /// 用于快速查找资源播放元件
    /// </summary>
    public static class EnumUnionKey
    {
        #region Public Methods

        /// <summary>
        /// 通过枚举的组合，生成Long值做为某个类型Key值
        /// </summary>
        /// <param name="hotType"></param>
        /// <param name="formatType"></param>
        /// <param name="resourceEnvironment"></param>
        /// <param name="showType"></param>
        /// <param name="composePartType"></param>
        /// <returns></returns>
        public static long GetKey(HotType hotType,
                                  FormatType formatType,
                                  ResourceEnvironment resourceEnvironment,
                                  ResourceShowType showType,
                                  ComposePartType composePartType)
        {
            // [52:Hot][39:Format][26:EDU][13:ShowType][0:PlayerType]
            long result = ValueLeft(EnumUtils.GetNumberByEnum(hotType), 52) |
                          ValueLeft(EnumUtils.GetNumberByEnum(formatType), 39) |
                          ValueLeft(EnumUtils.GetNumberByEnum(resourceEnvironment), 26) |
                          ValueLeft(EnumUtils.GetNumberByEnum(showType), 13) |
                          ValueLeft(EnumUtils.GetNumberByEnum(composePartType), 0);

            // The shifted values are joined with bitwise OR, so each must fit its slot to stay
            // distinct: 13 bits for the four lower fields (0–8191) and bits 52–63 for the hot
            // type. For example, hot 1, format 2, environment 1, show 0 and part 3 give
            // (1<<52)|(2<<39)|(1<<26)|3 = 4504699206107139.
            return result;
        }

        /// <summary>
        /// 值向左移动
        /// </summary>
        /// <param name="value">要左移动的值</param>
        /// <param name="leftBits">左移动的位数</param>
        /// <returns>结果</returns>
        private static long ValueLeft(long value, int leftBits)
        {
            // The part-type field sits at bit 0, so a shift of zero returns the number as it is.
            if (leftBits == 0)
            {
                return value;
            }

            return value << leftBits;
        }

        /// <summary>
        /// 通过资源类型特性来获取资源的Key
        /// </summary>
        /// <param name="resourceContract">资源类型信息</param>
        /// <returns>资源的Key</returns>
        public static long GetKey(ResourceContractAttribute resourceContract)
        {
            // Changing any of these five properties on the attribute afterwards yields a different
            // key, which several callers rely on by setting TypeFile before calling again.
            return GetKey(resourceContract.TypeHot, resourceContract.TypeFile, resourceContract.UsageEnvironment,
                          resourceContract.ShowType, resourceContract.PartType);
        }

        #endregion Public Methods
    }
}
