namespace RalmeNix.Paper.ViewModel.StudentAnswerComparison
{
    /// <summary>
    /// 方向
    /// </summary>
    public enum TypeEnum
    {
        /// <summary>
        /// 正序
        /// </summary>
        Up,
        /// <summary>
        /// 倒序
        /// </summary>
        Down,
    }
}
