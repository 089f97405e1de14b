namespace AddinService.Enum
{
    /// <summary>
    /// 规定场景类型
    /// </summary>
    public enum ContextType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 1,

        /// <summary>
        /// 备课场景
        /// </summary>
        PrepareCenter = 2,

        /// <summary>
        /// 授课场景
        /// </summary>
        TeacherCenter = 3,
        PersonalLessonPrepare = 4,
        PreviewAndUpload = 5,
    }
}
