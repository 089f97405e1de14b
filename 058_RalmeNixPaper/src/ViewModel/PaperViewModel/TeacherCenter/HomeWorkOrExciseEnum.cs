namespace RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter
{
    /// <summary>
    /// Whether the teacher centre item is an exercise or homework.
    /// </summary>
    public enum HomeWorkOrExciseEnum
    {
        /// <summary>
        /// 练习
        /// </summary>
        Excise,
        /// <summary>
        /// 作业
        /// </summary>
        HomeWork
    }
}
