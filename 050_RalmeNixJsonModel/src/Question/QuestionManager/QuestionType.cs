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
        // A question opened with its detail is edited; one opened without a detail is added.
        Courseware = edit,
        GroupQuestion = 6,
        LibaryManagerKnowledge = edit,
        None = add,
        Normal = 9,
        QuestionPaperAdd = edit,
        TestPaper = edit,
        Wrong = add
    }
}
