using System.Collections.Generic;

namespace RalmeNix.Paper.Model
{
    /// <summary>
    /// A paper a smart game template takes in: the ids of its questions in their order, against which
    /// the questions shown for a custom assembly are checked (GameExerciseValidate.ValidateSelectPaper).
    /// </summary>
    public class GameTemplateIncludePaper
    {
        /// <summary>
        /// 试卷所含试题的id，按顺序
        /// </summary>
        public List<string> QuestionIdList { get; set; }
    }
}
