using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Question.QuestionManager
{
    /// <summary>
    /// Wire codes run 1 to 7, one above the member index.
    /// </summary>
    public enum QuestionLevelEnum
    {
        //单选
        [EnumDescription("1")]
        SingleChoice,
        //多选
        [EnumDescription("2")]
        MutilChoice,
        //判断
        [EnumDescription("3")]
        TrueFalse,
        //填空
        [EnumDescription("4")]
        FillBlank,
        //简答
        [EnumDescription("5")]
        Brief,
        //听力
        [EnumDescription("6")]
        Listening,
        //阅读理解
        [EnumDescription("7")]
        ReadingComprehension,
        [EnumDescription("9")]
        QuestionCompletion,
        [EnumDescription("11")]
        客观题,
        // The question import's (052) comprehensive question ("F7综合题", named reading
        // comprehension) and its brief-answer question.
        [EnumDescription("7")]
        Compound = ReadingComprehension,
        [EnumDescription("5")]
        Response = Brief
    }
}
