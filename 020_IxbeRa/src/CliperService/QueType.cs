/*
 * Question types, each tagged with an EnumDescription holding its Chinese label; the known types
 * step by ten from zero, and Unkown is -1.
 */
using MelroRex.LaunchUtils;

namespace IxbeRa.CliperService
{
    /// <summary>
    /// 对应数据库的试题类型
    /// </summary>
    public enum QueType
    {
        [EnumDescription("未知")]
        Unkown = -1,
        [EnumDescription("单选")]
        SingleChoice = 0,
        [EnumDescription("多选")]
        MulitChoice = 10,
        [EnumDescription("判断")]
        Judge = 20,
        [EnumDescription("填空")]
        Blank = 30,
        [EnumDescription("简答")]
        ShortAnswer = 40,
        [EnumDescription("综合")]
        Comprehensive = 50,

    }
}
