/*
 * Deleted is the default value 0, but its code is "-1". From Exercising on, the codes equal the
 * values 1 to 5.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.TaskRecord
{
    /// <summary>
    /// 过程性评价状态
    /// </summary>
    public enum PapperExerciseStatus
    {
        [EnumDescription("-1")]
        Deleted,
        [EnumDescription("1")]
        Exercising,
        [EnumDescription("2")]
        Ended,
        [EnumDescription("3")]
        Created,
        [EnumDescription("4")]
        Forbiden,
        [EnumDescription("5")]
        PUBLISHED
    }
}
