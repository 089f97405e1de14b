namespace AddinService.Enum
{
    /// <summary>
    /// 任务操作优先级
    /// </summary>
    public enum JobsPriority
    {
        /// <summary>
        ///最低
        /// </summary>
        Lowest,   

        /// <summary>
        /// 低
        /// </summary>
        Lower,   

        /// <summary>
        /// 中
        /// </summary>
        Normal, 

        /// <summary>
        /// 高
        /// </summary>
        Higher,  

        /// <summary>
        /// 最高
        /// </summary>
        Highest,
        DisName,
        knockoffFinish,
    }
}
