namespace RalmeNix.QuestionImport.ViewModel.TextAnalyse
{
    /// <summary>
    /// Where UnHeaderLineJudge puts a numbered node found inside a line: under its adjacent node,
    /// beside an ancestor of it, beside it, into its text, or nowhere (no adjacent node).
    /// </summary>
    public enum UnHeaderLineResult
    {
        ChildNode,
        ProgenitorNode,
        BrotherNode,
        AsContent,
        GiveUp
    }
}
