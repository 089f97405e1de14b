/*
 * Lists picture types whose codes follow no order. Common is 0 with "1", Resource is 4 with "6",
 * and WorksText is 5 with "3". Codes "2", "4" and "8" are not used.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLesson
{
    public enum ResultPicTypeEnum
    {
        [EnumDescription("1")]
        Common,
        [EnumDescription("5")]
        DrawPanel,
        [EnumDescription("7")]
        MindMap,
        [EnumDescription("9")]
        Paper,
        [EnumDescription("6")]
        Resource,
        [EnumDescription("3")]
        WorksText,
        [EnumDescription("10")]
        Classroom,
        [EnumDescription("11")]
        MacroClass,
        [EnumDescription("12")]
        MicroCourse
    }
}
