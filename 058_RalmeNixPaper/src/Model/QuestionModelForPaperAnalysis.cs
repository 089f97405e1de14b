namespace RalmeNix.Paper.Model
{
    /// <summary>
    /// One question of the paper as the analysis page's script (initPaperAnalysis) takes it: the
    /// paper view fills it from each question, PaperAnalysis hands the list over as JSON.
    /// </summary>
    public class QuestionModelForPaperAnalysis
    {
        /// <summary>
        /// 试题id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 题型
        /// </summary>
        public string typelevelId { get; set; }

        /// <summary>
        /// 分值
        /// </summary>
        public string fraction { get; set; }

        /// <summary>
        /// 难度
        /// </summary>
        public string degreeId { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public string questionSequence { get; set; }
    }
}
