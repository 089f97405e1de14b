namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 发布任务打开浏览类型
    /// </summary>
    public enum TaskBroweOpenType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 从任务编辑界面查看题目&
        /// </summary>
        FromTaskList = 1,
        /// <summary>
        /// 从任务编辑界面中点击预览按钮
        /// </summary>
        FromEditView = 2,
        /// <summary>
        /// 从运行中任务界面点击预览按钮
        /// </summary>
        FromRuningTask = 3,
        /// <summary>
        /// 从更多任务界面点击预览按钮查看题目
        /// </summary>
        FromMoreTask = 4,
        History = 5,
        Parent = 6,
        PrepareTeach = 7,
        Student = 8,
        TaskFolder = 9,
        WrongTrain = 10,
    }
}
