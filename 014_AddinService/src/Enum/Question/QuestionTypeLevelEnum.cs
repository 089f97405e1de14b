/*
 * Lists question type levels from 1 to 64. Each EnumDescription holds the member's own number as
 * text, and 28, 39 and 42 have no member of their own. QuestionTypeUtils compares server type
 * strings with EnumUtils.EnumToString of these members, so a member's number and its description
 * must stay in step. Two names are aliases sharing an earlier member's value. Enum.ToString may
 * return any name sharing a value, so code should go by value for those.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Question
{
    public enum QuestionTypeLevelEnum
    {
        /// <summary>
        /// 单选题
        /// </summary>
        [EnumDescription("1")]
        SingQuestion = 1,

        /// <summary>
        /// 多选题
        /// </summary>
        [EnumDescription("2")]
        MultipleQuestion = 2,

        /// <summary>
        /// 判断题
        /// </summary>
        [EnumDescription("3")]
        JudgeQuestion = 3,

        /// <summary>
        /// 填空题
        /// </summary>
        [EnumDescription("4")]
        BlankQuestion = 4,

        /// <summary>
        /// 简答题
        /// </summary>
        [EnumDescription("5")]
        ShortAnswerQuestion = 5,

        /// <summary>
        /// 听力题
        /// </summary>
        [EnumDescription("6")]
        ListeningQuestion = 6,

        /// <summary>
        /// 阅读题
        /// </summary>
        [EnumDescription("7")]
        ReadingQuestion = 7,

        /// <summary>
        /// 连线题
        /// </summary>
        [EnumDescription("8")]
        ConnectionQuestion = 8,

        /// <summary>
        /// 语音题
        /// </summary>
        [EnumDescription("9")]
        VoiceQuestion=9,
        /// <summary>
        /// From here the members have no summaries but keep the same rule: the description text
        /// equals the value, for example AnsweredQuestion = 10 carries "10".
        /// </summary>
        [EnumDescription("10")]
        AnsweredQuestion = 10,
        [EnumDescription("11")]
        Attachment = 11,
        [EnumDescription("12")]
        Cloze = 12,
        [EnumDescription("13")]
        ClozeComposite = 13,
        [EnumDescription("14")]
        ClozeQuestion = 14,
        [EnumDescription("15")]
        COMBINATION = 15,
        [EnumDescription("16")]
        CombinationQuestions = 16,
        [EnumDescription("17")]
        Composite = 17,
        [EnumDescription("18")]
        Composite_Test = 18,
        [EnumDescription("19")]
        CompositeListening = 19,
        [EnumDescription("20")]
        Comprehensive = 20,
        [EnumDescription("21")]
        EnglishComposition = 21,
        [EnumDescription("22")]
        EnTransChineseType = 22,
        [EnumDescription("23")]
        EssayQuestion = 23,
        [EnumDescription("24")]
        group = 24,
        [EnumDescription("25")]
        GroupQuestion = 25,
        [EnumDescription("26")]
        HOTSPOT = 26,
        [EnumDescription("27")]
        listening_under = 27,
        /// <summary>
        /// Alias of ListeningQuestion: its value is 6 and its description "6". It sits where 28
        /// would come in the sequence, so no member has 28.
        /// </summary>
        [EnumDescription("6")]
        ListeningComprehensionComposite = ListeningQuestion,
        [EnumDescription("29")]
        ListeningRepeat = 29,
        [EnumDescription("30")]
        ListeningSelect = 30,
        [EnumDescription("31")]
        ListenPic = 31,
        [EnumDescription("32")]
        Listenskills = 32,
        [EnumDescription("33")]
        Match = 33,
        [EnumDescription("34")]
        MuiltSection = 34,
        [EnumDescription("35")]
        MultiBlank = 35,
        [EnumDescription("36")]
        MultiStageQuestions = 36,
        [EnumDescription("37")]
        NotUsedFillInTheBlanksType = 37,
        [EnumDescription("38")]
        Option = 38,
        /// <summary>
        /// No member has 39; the numbering jumps from Option = 38 to 40.
        /// </summary>
        [EnumDescription("40")]
        QuestionType_ObjectiveQuestion = 40,
        [EnumDescription("41")]
        reading_under = 41,
        /// <summary>
        /// Alias of ReadingQuestion with value and description 7, so 42 is unused, like 28 above.
        /// </summary>
        [EnumDescription("7")]
        ReadingComprehensionComposite = ReadingQuestion,
        [EnumDescription("43")]
        RECOMBINATION = 43,
        [EnumDescription("44")]
        Record = 44,
        [EnumDescription("45")]
        SingleSection = 45,
        [EnumDescription("46")]
        Subject = 46,
        [EnumDescription("47")]
        Subjective = 47,
        [EnumDescription("48")]
        Total = 48,
        [EnumDescription("49")]
        TotalMultilevelQuestions = 49,
        [EnumDescription("50")]
        transform = 50,
        [EnumDescription("51")]
        TYPELEVEL234 = 51,
        [EnumDescription("52")]
        Video = 52,
        /// <summary>
        /// The Chinese-named members are ordinary C# identifiers and continue the same rule from 53
        /// to 64.
        /// </summary>
        [EnumDescription("53")]
        主观大题 = 53,
        [EnumDescription("54")]
        单个客观题 = 54,
        [EnumDescription("55")]
        复合大题 = 55,
        [EnumDescription("56")]
        复合题 = 56,
        [EnumDescription("57")]
        排序题 = 57,
        [EnumDescription("58")]
        文本题 = 58,
        [EnumDescription("59")]
        答题题组 = 59,
        [EnumDescription("60")]
        组合题 = 60,
        [EnumDescription("61")]
        综合题 = 61,
        [EnumDescription("62")]
        连线大节题 = 62,
        [EnumDescription("63")]
        连线小节题 = 63,
        [EnumDescription("64")]
        选词填空题 = 64,
    }
}
