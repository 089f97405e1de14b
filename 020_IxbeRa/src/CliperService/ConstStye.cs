/*
 * Holds the fixed style names, as string constants, that mark each part of a question: type,
 * choice stem, choice option, answer, analysis, score, comprehensive item, short answer,
 * true/false, blank underline and difficulty.
 */
namespace IxbeRa.CliperService
{
    public class ConstStye
    {
        public const string QueTypeStyle = "F0题型";
        public const string QueChoiceTitleStyle = "F2选择题题干"; //选择题题干
        public const string QueChoiceItemStyle = "F3选项";//选择题选项
        public const string QueAnswerStyle = "F4答案";
        public const string QueNoteStyle = "F5解析";
        public const string QueScoreStyle = "F6分数";//选择题分数
        public const string QueComprehensiveStyle = "F7综合题";//综合题的题目及选项
        public const string ShortAnswerStyle = "F8简答题";//简答题的题目
        public const string JudgeStyle = "F9判断题";//判断题的题目
        public const string BlankStyle = "F1填空题";//填空题的划线
        public const string DifficultyStyle = "F10难度";
    }
}
