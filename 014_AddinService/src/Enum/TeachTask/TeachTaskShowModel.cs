namespace AddinService.Enum.TeachTask
{
    using System;

    /// <summary>
    /// 任务显示模式
    /// </summary>
    public enum TeachTaskShowModel
    {
        /// <summary>
        /// 普通模式
        /// </summary>
        Normal=0,

        /// <summary>
        /// 答题模式
        /// </summary>
        AnswerModel=1,
        OnlyShowResource = 2,
        Single = 3,
    }
}
