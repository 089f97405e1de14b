namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    /// <summary>
    /// The keyword files under WordData that KeyWordUtils loads: words naming a question type, and the
    /// words of a true or a false answer.
    /// </summary>
    public enum DictType
    {
        BlankQuestionDict,
        BriefQuestionDict,
        ChoiceQuestionDict,
        OtherQuestionDict,
        ReadingQuestionDict,
        TrueFalseQuestionDict,
        TrueAnswerDict,
        FalseAnswerDict
    }
}
