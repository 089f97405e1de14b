namespace RalmeNix.UIResources.Validation
{
    /// <summary>
    /// Kinds of listening question whose file can be played a set number of times.
    /// </summary>
    public enum QuestionType
    {
        Listening,
        ListenAnswer,
        ListenAndResponse,
    }
}
