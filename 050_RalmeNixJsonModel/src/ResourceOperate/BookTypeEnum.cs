/*
 * Lists book types whose codes are one above their values; 作业本 has value 3 and code "4".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.ResourceOperate
{
    /// <summary>
    /// 课本类型
    /// </summary>
    public enum BookTypeEnum
    {
        //教材课本
        [EnumDescription("1")]
        TextBook,
        //教辅教材
        [EnumDescription("2")]
        ReferenceBook,
        //课外读物
        [EnumDescription("3")]
        OutsideReading,
        [EnumDescription("4")]
        作业本
    }
}
