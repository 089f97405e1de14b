namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    /// <summary>
    /// 试卷状态: the status a saved game exercise is sent with (its number, ToString("d")).
    /// </summary>
    public enum PaperStatusEnum
    {
        /// <summary>
        /// 草稿: saved for later editing, as every paper PaperConvert builds ("1")
        /// </summary>
        draft = 1,

        /// <summary>
        /// 预览: saved only to be previewed
        /// </summary>
        preview = 2
    }
}
