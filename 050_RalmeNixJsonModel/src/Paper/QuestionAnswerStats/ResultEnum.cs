/*
 * Each result's code is one above its integer value: Wrong is 0 with "1", and HalfRight is 2 with
 * "3".
 */
using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.Paper.QuestionAnswerStats
{
    public enum ResultEnum
    {
        [EnumDescription("1")]
        Wrong,
        [EnumDescription("2")]
        Right,
        [EnumDescription("3")]
        HalfRight
    }
}
