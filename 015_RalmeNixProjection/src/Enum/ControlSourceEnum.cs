namespace RalmeNix.Projection.Enum
{
    /// <summary>
    /// Explicit values 1 and 2. Zero is not a defined source.
    /// </summary>
    public enum ControlSourceEnum
    {
        /// <summary>
        /// 老师平板的控制
        /// </summary>
        TeacherPad = 1,
        /// <summary>
        /// 中控或者主机投影的控制
        /// </summary>
        TeacherCenter = 2,
    }
}
