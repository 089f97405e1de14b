/*
 * Lists content types whose codes skip numbers. The integer values run 0 to 8 in order, while the
 * codes are "1", "2", "5", "6" and "11" to "14". For example, Vote has value 2 and code "5".
 */
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ContentTypeEnum
    {
        // 文件资源 1
        [EnumDescription("1")]
        Resource,
        // 习题上传 2
        [EnumDescription("2")]
        TestPaper,
        // 投票提交 5
        [EnumDescription("5")]
        Vote,
        // 习题 6
        [EnumDescription("6")]
        Questions,
        // 话题提交 11
        [EnumDescription("11")]
        Discuss,
        // 话题组提交 12
        [EnumDescription("12")]
        TopicGroup,
        // 思维导图 13
        [EnumDescription("13")]
        MindMap,
        // 游戏习题 14
        [EnumDescription("14")]
        GameExercise,
        /// <summary>
        /// Other has value 8 and is the only member without a numeric code.
        /// </summary>
        [EnumDescription("")]
        Other

    }
}
