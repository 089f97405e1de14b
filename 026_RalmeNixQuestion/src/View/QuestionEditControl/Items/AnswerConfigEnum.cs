namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    /// <summary>
    /// The numbering of an item the short-answer editor makes (ItemModel.Type): its items are
    /// numbered 1, 2, 3 … as the fill-in boxes are (ShortAnswerViewModel writes the same 1).
    /// </summary>
    public enum AnswerConfigEnum
    {
        FILL_INTO_BLANK = 1
    }
}
