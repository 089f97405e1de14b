namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    /// <summary>
    /// 试卷来源: who made a paper (its number, ToString("d")); the exam centre sends "1" for the teacher's own.
    /// </summary>
    public enum LaunchModeEnum
    {
        /// <summary>
        /// 教师
        /// </summary>
        teacher = 1
    }
}
