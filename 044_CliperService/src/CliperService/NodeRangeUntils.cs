/*
 * Holds the Word paragraph style names that MarkService applies and MarkHelper reads back through
 * NameLocal, so both sides depend on these exact strings. It also holds a test for which node
 * types sit inside a question.
 */
namespace CliperService.CliperService
{
    public class ConstStye
    {
        public const string QueTypeStyle = "F0题型";
        public const string QueChoiceTitleStyle = "F2选择题题干";
        public const string QueChoiceItemStyle = "F3选项";
        public const string QueAnswerStyle = "F4答案";
        public const string QueNoteStyle = "F5解析";
        public const string QueScoreStyle = "F6分数";
        public const string QueComprehensiveStyle = "F7综合题";
        public const string ShortAnswerStyle = "F8简答题";
        public const string JudgeStyle = "F9判断题";
        public const string BlankStyle = "F1填空题";
        public const string DifficultyStyle = "F10难度";
    }

    public class NodeRangeUntils
    {
        /// <summary>
        /// True only for option, answer, note, score and difficulty nodes; every other node type
        /// returns false.
        /// </summary>
        public static bool IsQueChildRange(NodeType type)
        {
            switch (type)
            {
                case NodeType.N_10QueItem:
                case NodeType.N_11CommonAnswer:
                case NodeType.N_12ChoiceAnswer:
                case NodeType.N_13Note:
                case NodeType.N_14Score:
                case NodeType.N_16Difficulty:
                    return true;
                default:
                    return false;
            }
        }

    }
}
