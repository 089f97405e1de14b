using System;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务使用环境
    /// </summary>
    public enum TeachTaskUsageEnvironment
    {
        /// <summary>
        /// 无
        /// </summary>
        None=1,
        /// <summary>
        /// 所有环境
        /// </summary>
        All = 2,
        /// <summary>
        /// 授课端
        /// </summary>
        TeachCenter = 3,
        /// <summary>
        /// 备课端
        /// </summary>
        PrepareCenter=4,
        Browse = PrepareCenter,
        CreateResource = PrepareCenter,
        ElectronicBook = 7,
        LessonPrepareTeachProcess = TeachCenter,
        MicroCourse = 9,
        PrepareLessonDetail = PrepareCenter,
        Student = PrepareCenter,
    }
}
