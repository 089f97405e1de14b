namespace RalmeNix.TeacherCenter.Enum
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum TeachState
    {
        NotSpecified = 0,
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 上课
        /// </summary>
        OnDesk = 2,
    }
}
