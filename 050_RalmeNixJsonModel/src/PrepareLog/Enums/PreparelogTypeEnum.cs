/*
 * Lists preparation package types whose codes are one above their integer values, from epub2 at 0
 * with "1" to Word at 14 with "15".
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLog.Enums
{
    /// <summary>
    /// 预习成果包类型
    /// </summary>
    public enum PreparelogTypeEnum
    {
        /// <summary>
        /// epub2 holds value 0, so a field that is never set reads as epub2.
        /// </summary>
        [EnumDescription("1")]
        epub2,
        [EnumDescription("2")]
        ppt,
        [EnumDescription("3")]
        empty,
        [EnumDescription("4")]
        epub3,
        [EnumDescription("5")]
        COURSEWARE,
        [EnumDescription("6")]
        EducationPackage,
        [EnumDescription("7")]
        Enter,
        [EnumDescription("8")]
        EpubPKG,
        [EnumDescription("9")]
        notice,
        [EnumDescription("10")]
        Practice,
        [EnumDescription("11")]
        PREPARELOG_TYPE_COMBO,
        [EnumDescription("12")]
        PREPARELOG_TYPE_DOC,
        [EnumDescription("13")]
        Teacher,
        [EnumDescription("14")]
        Textbook,
        [EnumDescription("15")]
        Word
    }
}
