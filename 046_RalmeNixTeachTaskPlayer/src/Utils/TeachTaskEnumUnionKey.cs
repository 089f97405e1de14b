/*
 * Packs four teach task enum numbers into one long key, so a task implementation can be looked up
 * by type, show type, show model and usage environment together; the attribute overload reads the
 * same four values from a TeachTaskContractAttribute.
 */
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeachTaskPlayer.Utils
{
    /// <summary>
    /// 用于组合教学任务的枚举key
    /// 因为支持第三方开发，枚举key不固定
    /// 同一类型教学任务的key为
    ///     教学任务类型(left 39 bit)
    ///     展示方式(left 26 bit)
    ///     任务模式(left 13 bit)
    ///     任务使用环境(right 13 bit)
    /// </summary>
    public static class TeachTaskEnumUnionKey
    {
        /// <summary>
        /// 按照Int64的排布方式，生成对应教学任务的key
        /// 将教学任务相关属性枚举值编号移位拼接构成唯一key
        /// </summary>
        public static long GetKey(TeachTaskType teachTaskType, TeachTaskShowType teachTaskShowType, 
            TeachTaskShowModel teachTaskShowModel, TeachTaskUsageEnvironment teachTaskUsageEnvironment)
        {
            // Each number gets its own 13-bit field joined by OR, so each must stay below 8192 or
            // it spills into the next field; for example 3, 1, 2, 1 give 3<<39 | 1<<26 | 2<<13 | 1
            // = 1649334566913.
            return (
                ValueLeft(EnumUtils.GetNumberByEnum(teachTaskType), 13 * 3) |
                ValueLeft(EnumUtils.GetNumberByEnum(teachTaskShowType), 13 * 2) |
                ValueLeft(EnumUtils.GetNumberByEnum(teachTaskShowModel), 13 * 1) |
                ValueLeft(EnumUtils.GetNumberByEnum(teachTaskUsageEnvironment), 13 * 0)
            );
        }

        private static long ValueLeft(long value, int leftBits)
        {
            return leftBits == 0 ? value : value << leftBits;
        }

        /// <summary>
        /// 使用类型的属性值拼接key
        /// </summary>
        public static long GetKey(TeachTaskContractAttribute teachTaskContractAttribute)
        {
            return GetKey(teachTaskContractAttribute.TeachTaskType, teachTaskContractAttribute.TeachTaskShowType,
                teachTaskContractAttribute.TeachTaskShowModel, teachTaskContractAttribute.TeachTaskUsageEnvironment);
        }
    }
}
