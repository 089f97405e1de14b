/*
 * Numbers the resource kinds and gives each one a string code through EnumDescription. The codes
 * run 1 to 3, then 5 to 9, then 16 to 25, so they differ from the implicit integer values, which
 * run 0 to 17 in declaration order. For example, Question has value 0 and code "1".
 */
using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Enum
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceTypeEnum
    {
        //试题信息
        [EnumDescription("1")]
        Question,
        //试卷信息
        [EnumDescription("2")]
        Paper,
        //媒体信息
        [EnumDescription("3")]
        Media,
        //多媒体资料包
        [EnumDescription("5")]
        Design,
        //教学视频
        [EnumDescription("6")]
        JudgeCourseware,
        //试题资料包
        [EnumDescription("7")]
        JudgeTopic,
        //投票
        [EnumDescription("8")]
        Vote,
        //讨论
        [EnumDescription("9")]
        Topic,
        //预习资料所有类型:pdf,ppt,doc
        [EnumDescription("16")]
        PrepareLesson,
        //ppt引用
        [EnumDescription("17")]
        Courseware,
        //公式
        [EnumDescription("18")]
        Formula,
        //游戏习题
        [EnumDescription("19")]
        GameExercise,
        //思维导图
        [EnumDescription("20")]
        Mindmap,
        /// <summary>
        /// ContentType_Note has value 13 and code "21". From here down to QUESTIONLIST, value and
        /// code each rise by one per member.
        /// </summary>
        [EnumDescription("21")]
        ContentType_Note,
        [EnumDescription("22")]
        ContentType_PhotographPaper,
        [EnumDescription("23")]
        CorrectedAnswerHomework,
        [EnumDescription("24")]
        FindFormlObject,
        [EnumDescription("25")]
        QUESTIONLIST
    }
}
