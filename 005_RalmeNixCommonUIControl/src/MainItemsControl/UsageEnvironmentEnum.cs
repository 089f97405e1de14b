namespace RalmeNix.CommonUIControl.MainItemsControl
{
    /// <summary>
    /// 使用环境枚举
    /// </summary>
    public enum UsageEnvironmentEnum
    {
        /// <summary>
        /// 作业
        /// </summary>
        HomeWork,
        /// <summary>
        /// 共享作业
        /// </summary>
        ShareHomeWork,
        /// <summary>
        /// 试题
        /// </summary>
        Exam,
        /// <summary>
        /// 我的授课包
        /// </summary>
        MyLessonPackage,
        /// <summary>
        /// 共享授课包
        /// </summary>
        ShareLessonPackage,
        /// <summary>
        /// 我的教学包
        /// </summary>
        MyTeachLessonPackage,
        /// <summary>
        /// 我的授课记录包
        /// </summary>
        MyLessonRecord,
        /// <summary>
        /// 我的导学案
        /// </summary>
        MyGuidanceLearning,
        /// <summary>
        /// 共享导学案
        /// </summary>
        ShareGuidanceLearning,
        /// <summary>
        /// 进行中的任务
        /// </summary>
        TasksInProgress,
        /// <summary>
        /// 我的历史授课包
        /// </summary>
        MyHistoryLessonPackage,
        /// <summary>
        /// Ribbon为空
        /// </summary>
        None
    }
}
