namespace RalmeNix.JsonModel.Question.QuestionManager
{
    public enum QuestionType
    {
        /// <summary>
        /// Starts at -1, so edit is 0 and paperEdit is 4.
        /// </summary>
        add = -1,
        edit,
        firstconfirm,
        lastconfirm,
        import,
        paperEdit,
        Courseware,
        GroupQuestion,
        LibaryManagerKnowledge,
        None,
        Normal,
        QuestionPaperAdd,
        TestPaper,
        Wrong
    }
}
