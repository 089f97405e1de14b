namespace RalmeNix.TeacherCenter.Enum
{
    /// <summary>
    /// State of the classroom timer.
    /// </summary>
    public enum ClockState
    {
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// 开始了
        /// </summary>
        Running,
        /// <summary>
        /// 暂停
        /// </summary>
        Pause
    }
}
